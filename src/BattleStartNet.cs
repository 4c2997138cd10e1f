using LitJson;

/// <summary>
/// Starts an online match: registers the nickname, pairs into a room, then opens the room's
/// socket; BattleManager builds the match when the socket opens.
/// </summary>
public class BattleStartNet : Singleton<BattleStartNet>
{
	/// <summary>
	/// False while a start is under way; set back when the match starts, the socket closes or the
	/// player is sent out.
	/// </summary>
	public bool isCanSendMsg = true;

	/// <summary>
	/// The fields every HTTP request carries.
	/// </summary>
	public static JsonData newRequest(string type)
	{
		JsonData json = new JsonData();
		json["pv"] = NetConfig.ProtocolVer;
		json["checkout"] = NetConfig.checkout;
		json["type"] = type;
		return json;
	}

	public static void post(JsonData json, NetManager.EventHandler handler)
	{
		Singleton<NetManager>.Instance.postHttpTask(NetConfig.HttpName, NetDll.HTTP_POST, NetConfig.HttpUrl, json.ToJson(), handler);
	}

	public void requestRegister(string nickName)
	{
		if (!isCanSendMsg)
			return;
		isCanSendMsg = false;
		Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring;
		UIManager.showLoading(true);
		JsonData json = newRequest(NetConfig.RegisterKey);
		json["nick"] = nickName;
		post(json, onRegister);
	}

	private void onRegister(NetData data)
	{
		if (!data._isSuccess)
		{
			onFail();
			return;
		}
		Singleton<TempNetData>.Instance.userId = (int)JsonMapper.ToObject(data._data)["data"]["uid"];
		post(newRequest(NetConfig.CheckTimeKey), onCheckTime);
		JsonData json = newRequest(NetConfig.PairKey);
		json["uid"] = Singleton<TempNetData>.Instance.userId;
		json["nick"] = Singleton<TempNetData>.Instance.nickName;
		json["skin"] = Singleton<UserDataManager>.Instance.getSkinId();
		json["arena"] = (int)Singleton<AgeManager>.Instance.arenaType;
		post(json, onPair);
	}

	private void onCheckTime(NetData data)
	{
		if (data._isSuccess)
		{
			Singleton<TempNetData>.Instance.serverTime = long.Parse(JsonMapper.ToObject(data._data)["data"]["time"].ToString());
		}
	}

	private void onPair(NetData data)
	{
		if (!data._isSuccess)
		{
			onFail();
			return;
		}
		Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(data._data);
		Singleton<TempNetData>.Instance.isSendCheckProcess = true;
		Singleton<NetManager>.Instance.onConnectSocket();
		EventDispatcher.instance.InvokeEvent(EventNameList.eEventUIHideLoginView, null);
	}

	private void onFail()
	{
		isCanSendMsg = true;
		UIManager.showLoading(false);
	}
}
