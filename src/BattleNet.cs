using LitJson;
using UnityEngine;

/// <summary>
/// In-match messages: the up message with the hero's state, and the leaderboard polled from the
/// server while the match runs.
/// </summary>
public class BattleNet : Singleton<BattleNet>
{
	private int roomId;
	private bool isRanking;
	private float rankingTime;
	//seconds between two ranking requests
	private float rankingInterval = 1f;

	public void setRoomId(int id)
	{
		roomId = id;
	}

	public void startRankingList()
	{
		isRanking = true;
		rankingTime = 0f;
	}

	public void cancleRankingList()
	{
		isRanking = false;
	}

	void Update()
	{
		if (!isRanking)
			return;
		rankingTime -= Time.deltaTime;
		if (rankingTime > 0f)
			return;
		rankingTime = rankingInterval;
		JsonData json = BattleStartNet.newRequest(NetConfig.RankingKey);
		json["roomId"] = roomId;
		BattleStartNet.post(json, onRankingList);
	}

	private void onRankingList(NetData data)
	{
		// A reply that arrives after the match ended is dropped.
		if (!isRanking || !data._isSuccess)
			return;
		Singleton<GameValues>.Instance.updateScoresOnline(JsonMapper.ToObject(data._data)["data"]);
	}

	/// <summary>
	/// Sends the position (x100) and what was gathered since the last send, then clears the
	/// one-time parts.
	/// </summary>
	public void requestUpMove(long entityId, float x, float z)
	{
		TempNetData net = Singleton<TempNetData>.Instance;
		JsonData json = new JsonData();
		json["type"] = NetConfig.UpMoveDataKey;
		json["eid"] = entityId;
		json["x"] = (int)(x * 100f);
		json["y"] = (int)(z * 100f);
		json["move"] = Singleton<EnemyManager>.Instance.getIsMoving() ? 1 : 0;
		json["mx"] = net.moveX;
		json["my"] = net.moveY;
		json["time"] = net.skillTime;
		json["learn"] = net.learnSkillId;
		json["myHurt"] = net.myHurt;
		json["enemyHurt"] = net.enemyHurt;
		json["enemyId"] = net.enemyId;
		json["eatId"] = net.eatObjId;
		json["eatType"] = net.eatObjType;
		JsonData babies = Singleton<BabyManager>.Instance.getMyBabiesJsonData();
		if (babies != null)
			json["babies"] = babies;
		JsonData spikes = Singleton<ArrowManager>.Instance.getJsonData();
		if (spikes != null && spikes.IsArray)
			json["spikes"] = spikes;
		NetDll.u2_postWebSocketTask(NetConfig.SocketName, json.ToJson(), false);

		net.skillTime = 0;
		net.learnSkillId = 0;
		net.myHurt = 0;
		net.enemyHurt = 0;
		net.enemyId = 0;
		// eatObjX/eatObjY stay: EatController compares them to skip a repeat of the same food.
		net.eatObjId = 0;
		net.eatObjType = 0;
		Singleton<ArrowManager>.Instance.clear();
	}
}
