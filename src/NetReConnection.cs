/*
 * Handles reconnecting after the WebSocket closes unexpectedly. startReconnet reconnects the
 * socket and arms a 10-second countdown. OnUpdate subtracts the frame time and, when the countdown
 * runs out, gives up and returns to the start screen. onReconnectSuccess, called by NetManager
 * when the socket opens, ends the attempt.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using URandom = System.Random;

/**
 * 重连管理类
 */
public class NetReConnection : Singleton<NetReConnection>
{
    private float outTime = 10f;
	
    private float _currentTime = 0f;
	public bool isReconneting = false;
	/**
	 *开始重连
	 */	
	public void startReconnet ()
	{

		Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Reconnecting;
        Debugger.Log("-----startReconnet-------");
        Singleton<NetManager>.Instance.onConnectSocket();
		// Every call reconnects, but only the first call of an attempt resets the countdown, so
		// repeated closes do not extend the 10 seconds.
		if (isReconneting)
			return;

		isReconneting = true;
		_currentTime = outTime;
        UIManager.showLoading(true);
	}

	public void stopReconnet()
	{
		isReconneting = false;
	}
		
	public void OnUpdate()
	{
		if(isReconneting)
		{
			_currentTime -= Time.deltaTime ;
            Debugger.Log("_currentTime ====" + _currentTime);
            if (_currentTime < 0f)
            {
                Debugger.Log("quit  重连失败");
                Singleton<GameValues>.Instance.resetAndPause();
                Singleton<TipsManager>.Instance.showTipOnce("desligar,ligue novamente", new Vector3(0f, Screen.height / 10f * 2f, 0f));
                UIManager.CreateUI(UIType.UI_Start);
                isReconneting = false;
                // E_Type_ReCon_Fail keeps later socket closes from starting another reconnect.
                Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_ReCon_Fail;
                UIManager.showLoading(false);
                Debugger.Log("--------E_Type_ReCon_Fail");
            }
			
			 
		}
	}

	public void onReconnectSuccess()
	{
		Debugger.Log("--------onReconnectSuccess");
		isReconneting = false;
		// closeType is reset so that a future close can trigger reconnection again.
		Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_None;
        Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Game;
		EventDispatcher.instance.InvokeEvent (EventNameList.eEventUIWarningEnd, null);
        UIManager.showLoading(false);
	}
	
}
