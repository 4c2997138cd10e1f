using UnityEngine;

/// <summary>
/// The start: runs each manager's init once, in an order where each finds what it needs, then
/// opens the start menu; each frame it drives the network queues, the reconnect timer and the
/// offline leaderboard.
/// </summary>
public class GameManager : MonoBehaviour {

	// The offline leaderboard is refreshed as often as the online one is polled (BattleNet).
	private float rankInterval = 1f;
	private float rankTime;

	void Start () {
		// Arena data first: AgeManager and the start menu read it.
		Singleton<UserDataManager>.Instance.OnStart();
		Singleton<AgeManager>.Instance.OnStart();
		// The names are loaded here, before anything asks for a random name.
		Singleton<GameValues>.Instance.onStart();
		Singleton<GameValues>.Instance.m_beatList = LoadSkill.getBeatList();
		// Needs GameValues.camera for the music source.
		Singleton<SoundManager>.Instance.OnStart();
		// The skill tables as LoginPanelManager.initCSV loads them: the codex and the tips read
		// them before any match.
		SkillManager skillManager = Singleton<SkillManager>.Instance;
		skillManager.m_SkillList = LoadSkill.getSkillDictionary("CSV/skill");
		skillManager.m_SkillMask = LoadSkill.getSkillMask("CSV/skillmask");
		skillManager.m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
		skillManager.m_skillContent = LoadSkill.getSkillContentt("CSV/skillcontent");
		skillManager.onStart();
		Singleton<LevelManager>.Instance.onStart();
		// FoodsManager is left to the first match (resetAndPause runs its onStart): once it exists
		// its Update tops up food on the tile map, which only a match start reads.
		Singleton<MapRandomer>.Instance.onStart();
		Singleton<GuideManager>.Instance.onStart();
		Singleton<TipsManager>.Instance.OnStart();
		Singleton<ArrowManager>.Instance.OnStart();
		Singleton<ScoreManager>.Instance.onStart();
		UIManager.CreateUI(UIType.UI_Start);
		// Last, so that without the native network library the offline game still starts.
		Singleton<NetManager>.Instance.onStart();
	}

	void Update () {
		Singleton<NetManager>.Instance.onUpdate();
		Singleton<NetReConnection>.Instance.OnUpdate();
		if (!Singleton<GameValues>.Instance.OnNet && Time.time - rankTime >= rankInterval) {
			rankTime = Time.time;
			Singleton<GameValues>.Instance.updateScoresOffline(null);
		}
	}
}
