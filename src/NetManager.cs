/*
 * Drives the native network layer each frame and routes its results to the game. onStart allocates
 * the receive buffers and creates the HTTP and WebSocket task loops, and onUpdate then drains both
 * receive queues. HTTP replies are matched by GUID to one-shot callbacks registered through
 * postHttpTask. WebSocket events change the connection state, start pairing or reconnection
 * through BattleManager and NetReConnection, or hand raw message bytes to TempNetData. Pause and
 * resume halt and restart the loops and set TempNetData.closeType, which decides whether a later
 * socket close triggers a reconnect.
 */
using System;
using System.Collections.Generic;
using System.Text;  
using UnityEngine;

public class NetManager:Singleton<NetManager>
{
	/**
	 * 缓存池
	 */
	//请求网络
	private byte[] httpBuffer;
    //数据缓存
    private byte[] socketBuffer;

	//确保初始化完毕
	private bool isInit;

    //连接标识
    public bool isConnectSocket;

	/// <summary>
	/// A single NetData instance is reused for every WebSocket data message and shared through
	/// TempNetData, so at the end of a frame it holds the last message received.
	/// </summary>
	private NetData netData = new NetData();

    //注册形式
	public delegate void EventHandler(NetData data);
	//callbackStrList
	private Dictionary<string, Dictionary<string,EventHandler>> typeList = new Dictionary<string,Dictionary<string,EventHandler>>();

    public NetState netState = NetState.E_Connent_None;
    /// <summary>
    /// httpLen is 1024 × 1024 bytes, the limit for any HTTP body or error text read back; socket
    /// reads are limited to 10000 bytes.
    /// </summary>
    private static int httpLen = 1048576;
    private static int socketLen = 10000;
	//网络启动   第一步
	public void onStart()
	{
		//若已经初始化，则不执行
		if (isInit)
			return;

        // The buffers are allocated once and reused; the native calls write into them and return
        // how many bytes they filled.
        httpBuffer = new byte[httpLen];
        socketBuffer = new byte[socketLen];

        isConnectSocket = false;
		this.startConnectNet();
		//初始化完毕
		isInit = true;
	}
	/// <summary>
	/// bInit holds back onUpdate and pause handling until the native library and loops have been
	/// set up.
	/// </summary>
	private bool bInit = false;
	public void startConnectNet()
    {
		//初始化
		int initResult = NetDll.u2_init("arrowio");

		////////////////////////
		//创建http线程
		NetDll.u2_createTaskLoop(NetConfig.HttpTastType, NetConfig.HttpName);
		// The HTTP loop starts at once, but the WebSocket loop is only created here; it is run by
		// onConnectSocket after its URL is set.
		NetDll.u2_runTaskLoop (NetConfig.HttpName);

		//创建websocket线程
		NetDll.u2_createTaskLoop (NetConfig.SocketTastType, NetConfig.SocketName);

		bInit = true;

	}


	/**
	 * 网络
	 */
	public void postHttpTask(string taskLoopName, int httpType, string url, 
		string content,	EventHandler handler)
	{   
		// The native call writes the new task's GUID into httpBuffer and returns its length, and
		// that GUID becomes the callback key later matched in HandleHttps. If a handler is already
		// registered under the same key, the new one is ignored.
		int guidLength = NetDll.u2_postHttpTask(taskLoopName, httpType, url, content, httpBuffer, httpLen);

		string key = Encoding.UTF8.GetString (this.httpBuffer, 0, guidLength);
		RegisterNetCallBack (taskLoopName,key,handler);
		
	}

	/**
	 * 检查线程
	 * 这个是线程管理中心
	 */
	public void onUpdate()
    {
        if ( !bInit )
            return;

		//处理http消息
        HandleHttps();

		//处理websocket消息
        HandleSocket();
	}
	/**
	 * 处理http队列
	 */
	private void HandleHttps()
    {
        // The count is read once, so tasks that arrive during the loop wait for the next frame.
        int taskCount = NetDll.u2_getRecvTaskCount (NetConfig.HttpName);
		for (int i = 0; i < taskCount; i++) 
		{
            int guidLength = NetDll.u2_frontHttpRecvTask (NetConfig.HttpName, httpBuffer, httpLen);
			//copy到byte 里面
            byte[] bt = new byte[guidLength+1];
            System.Buffer.BlockCopy(httpBuffer, 0, bt, 0, guidLength);
            NetData data = new NetData();
            //找到guid
            data._key = Encoding.UTF8.GetString (bt, 0, guidLength);
            if (NetDll.u2_frontHttpRecvTask_success(NetConfig.HttpName,bt))
            {
                int httpBodySize = NetDll.u2_frontHttpRecvTask_content(NetConfig.HttpName, bt, httpBuffer, httpLen);
                data._isSuccess = true;
                data._errorCode = NetDll.u2_frontHttpRecvTask_resultCode(NetConfig.HttpName,bt);
                // flow adds up received body bytes from both HTTP and WebSocket traffic.
                Singleton<TempNetData>.Instance.flow += httpBodySize;
                data._data = Encoding.UTF8.GetString (httpBuffer, 0, httpBodySize);
            }
            else
            {
                data._isSuccess = false;
                data._errorCode = NetDll.u2_frontHttpRecvTask_resultCode(NetConfig.HttpName, bt);
                int httpBodySize = NetDll.u2_frontHttpRecvTask_error(NetConfig.HttpName,bt, httpBuffer, httpLen);
                data._data = Encoding.UTF8.GetString(httpBuffer, 0, httpBodySize);
                Singleton<TipsManager>.Instance.showTipOnce("desligar,ligue novamente", new Vector3(0f, Screen.height / 10f * 2f, 0f));
            }

            // Popping before dispatch removes the task from the native queue even if the handler
            // throws.
            NetDll.u2_popRecvTask (NetConfig.HttpName);
            //注销
            InvokeNetMsg(NetConfig.HttpName,data);
		}
	}
	/**
	 * 处理websocket队列
	 */
	private void HandleSocket()
    {
		int taskCount = NetDll.u2_getRecvTaskCount (NetConfig.SocketName);
		for (int i = 0; i < taskCount; i++) 
		{
			int guidLength = NetDll.u2_frontWebSocketRecvTask (NetConfig.SocketName, socketBuffer, socketLen);
            byte[] bt = new byte[guidLength + 1];
            System.Buffer.BlockCopy(socketBuffer, 0, bt, 0, guidLength);

            int _headSize = NetDll.u2_frontWebSocketRecvTask_type(NetConfig.SocketName, bt, socketBuffer, socketLen);
            string strType = Encoding.UTF8.GetString(socketBuffer, 0, _headSize);
            // Each front task carries a type string. Open, connect-error and close events are
            // handled here, and anything else is treated as a data message.
            if (strType == "OT_WsOpenRST")
            {
                UpCheckProcess(true);

                // A successful open either creates heroes for a fresh match or completes a
                // reconnect, depending on the game state; in any other state only netState
                // changes.
                if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_Paring)
                {
                    Singleton<BattleManager>.Instance.onCreateHeros();
                }
                else if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_Reconnecting)
                {
                    Singleton<NetReConnection>.Instance.onReconnectSuccess();
                }
                netState = NetState.E_Connent_Success;
                if(Debugger.ifLog)
                Singleton<TipsManager>.Instance.showTipOnce("连接服务器成功", new Vector3(0f, Screen.height / 10f * 2f, 0f));

            }
            else if(strType == "OT_WsConnectErrorRST")
            {
                //启动上报 连接socket到健康启动模块
                UpCheckProcess(false);
                
                netState = NetState.E_Connent_Error;
                // A failed connect sends the player back to the start screen instead of retrying.
                outPlayer();
             
            }
            else if (strType == "OT_WsCloseRST")
            {
                int contentSize = NetDll.u2_frontWebSocketRecvTask_content(NetConfig.SocketName, bt, socketBuffer, socketLen);
                string strContent = Encoding.UTF8.GetString(socketBuffer, 0, contentSize);
                //如果在结算 再请求数据
                Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
                netState = NetState.E_Connent_Close;
                // Reconnection starts only when closeType is E_Type_None, so a close that follows
                // a pause or a failed reconnect only records the state.
                if (Singleton<TempNetData>.Instance.closeType == CloseType.E_Type_None)
                {
                    Singleton<NetReConnection>.Instance.startReconnet();
                }
            }
            else
            {
                netData._isSuccess = true;
                netData._errorCode = 200;
                int contentSize = NetDll.u2_frontWebSocketRecvTask_content(NetConfig.SocketName, bt, socketBuffer, socketLen);
                Singleton<TempNetData>.Instance.flow += contentSize;
                netData._byte = null;
                // The whole 10000-byte buffer is cloned so the message survives the next native
                // write; only the first _byteLen bytes are valid.
                netData._byte = (byte[])socketBuffer.Clone();
                netData._byteLen = contentSize;
                Singleton<TempNetData>.Instance.netData = netData;

                // With the debug GUI on, the arrival time is recorded and a delay-time event is
                // raised.
                if (Debugger.ifShowGUI)
                {
                    Singleton<TempNetData>.Instance.receiveTime = NetUtil.GetTimeStamp();
                    EventDispatcher.instance.InvokeEvent(EventNameList.eEventUpdateDelayTime, null);
                    Singleton<TempNetData>.Instance.isCanSendTime = true;
                }
            }

			NetDll.u2_popRecvTask (NetConfig.SocketName);
		}
		//执行每帧的协议解析
		Singleton<BattleManager>.Instance.onUpdate ();
		Singleton<BattleManager>.Instance.onEnemysMove();
	}

    /**
     * 启动上报 连接socket到健康启动模块
     */
    private void UpCheckProcess(bool isSuccess)
    {
        // Reported only while pairing; the event path is connect_socket__success or
        // connect_socket__fail.
        if (Singleton<TempNetData>.Instance.gameState != GameState.E_Game_Paring)
        {
            return;
        }
        string path = "connect_socket__";
        if (isSuccess)
        {
            path += "success";
        }
        else
        {
            path += "fail";
        }
        Debugger.Log("ChHECKPROCESS----------  " + path);
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, path);
    }
	public void RegisterNetCallBack(string typeName,string keyName,EventHandler handler)
    {
        
		// The first registration wins, so an existing key keeps its original handler.
		if (typeList.ContainsKey (typeName)) 
		{
            Dictionary<string, EventHandler> list = typeList[typeName];
			if (!list.ContainsKey(keyName))
			{
				list.Add(keyName,handler);
			}

		} 
		else
		{
            Dictionary<string, EventHandler> list = new Dictionary<string, EventHandler>();
			list.Add(keyName,handler);
			typeList.Add (typeName, list);
		}

	}
    public void RemoveRegisterNet(string typeName, string keyName)
    {
        if (typeList.ContainsKey(typeName))
        {
            Dictionary<string, EventHandler> list = typeList[typeName];
            if (list.ContainsKey(keyName))
            {
                list.Remove(keyName);
            }

        }
    }
	/**
	 * 调用
	 */
	bool InvokeNetMsg(string typeName, NetData netData)
    {
		// Returns true whenever the loop name has a table, even if no handler matched the key;
		// replies with unknown GUIDs are dropped silently.
		if (typeList.ContainsKey (typeName)) 
		{
            Dictionary<string, EventHandler> list = typeList[typeName];
			if(list.ContainsKey(netData._key))
			{
				list[netData._key](netData);
                // Removing the handler after the call makes each callback one-shot.
                RemoveRegisterNet(typeName, netData._key);
			}

            return true; 
		}else
        {
            return false;
        }
	}

    void OnApplicationQuit()
    {
        NetDll.u2_destroy();
    }

    void OnApplicationPause(bool isPause)
    {
        if (!bInit)
            return;
        onPause(isPause);
    }
    void onPause(bool isPause)
    {
        if (isPause)
        {
            // Marking the close as caused by a pause stops HandleSocket from starting a reconnect
            // if the socket closes while paused.
            Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_Pause;
            NetDll.u2_pauseTaskLoop(NetConfig.HttpName);
            NetDll.u2_pauseTaskLoop(NetConfig.SocketName);
        }
        else
        {
            NetDll.u2_resumeTaskLoop(NetConfig.HttpName);
            //重连时会再发起 第二个websocket
            Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_None;
            // The socket loop stays paused while the game state is E_Game_In_Start.
            if (Singleton<TempNetData>.Instance.gameState != GameState.E_Game_In_Start)
            {
                NetDll.u2_resumeTaskLoop(NetConfig.SocketName);
            }
        }
    }

	/**
	 * 连接websocket接口
	 */
    public void onConnectSocket()
    {
        ////初始化数据
        Singleton<BattleManager>.Instance.initData();
        //连接websocket
        string url = NetConfig.SocketUrl + "/" + Singleton<TempNetData>.Instance.roomId.ToString() + "/" + Singleton<TempNetData>.Instance.entityId.ToString();
        Debugger.Log("onConnectSocket url = " + url);
        // The URL is set before the loop runs. For room 42 and entity 7 it is SocketUrl followed
        // by /42/7.
        NetDll.u2_setWebSocketUrl(NetConfig.SocketName, url);
        NetDll.u2_runTaskLoop(NetConfig.SocketName);
    }

    public void getHttpSize()
	{
		int queueSize = 0;
		NetDll.u2_getTaskLoopQueueSize(NetConfig.HttpName,out queueSize);
		// Logs only when more than three HTTP tasks are queued.
		if(queueSize>3)
		Singleton<TestManager>.Instance.showLog("queueSize :" + queueSize);
	}

    //掉线了 返回到启动界面
    public void outPlayer()
    {
        Singleton<TipsManager>.Instance.showTipOnce("desligar,ligue novamente", new Vector3(0f, Screen.height / 10f * 2f, 0f));
        // Resets the game, returns to the start UI, stops any reconnect countdown, hides the
        // loading view and allows sending again.
        Singleton<GameValues>.Instance.resetAndPause();
        //如果匹配成功 界面是Uistart
        UIManager.CreateUI(UIType.UI_Start);
        Singleton<NetReConnection>.Instance.stopReconnet();
        UIManager.showLoading(false);
        Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
    }
		
}
