/*
 * Runs the first-game tutorial inside GuideUI in two steps. beginGuide hides the game UI, and
 * guide1 builds a guide player bound to the move joystick, plus an exp orb and hint text. eatExp
 * moves on to the shooting step, guide2, after 0.8 s; guide2 spawns an AI opponent and adds it to
 * AIManager's list. missHand removes the pointer hint, and shootOver ends the guide 1.5 s later.
 * overGuide marks the first game as done and starts a real match: online by registering, offline
 * through playAgain.
 */
using UnityEngine;
/// <summary>
/// 2016/1/25
/// 引导类
/// </summary>
public class GuideManager : Singleton<GuideManager>
{
    /// <summary>
    /// Current hint text object, replaced in each step. Its child "gou" is shown when the step is
    /// completed.
    /// </summary>
    private GameObject label;

    /// <summary>
    /// The guide opponent, which is also registered in AIManager.m_AIList.
    /// </summary>
    private GameObject npc;

    /// <summary>
    /// Pointer hint object, destroyed when its step is completed or when missHand is called.
    /// </summary>
    private GameObject hand;

    public void onStart()
    {
    }

    /// <summary>
    /// Shows the skill-choice prompt (panel1 and label3 under UIRoot, with the localized text
    /// "chooseskill") and hides both joysticks. removeChooseSkillLabel hides the prompt but does
    /// not show the joysticks again.
    /// </summary>
    public void addChooseSkillLabel()
    {
        Singleton<GameValues>.Instance.UIRoot.transform.Find("panel1").gameObject.SetActive(true);
	    Singleton<GameValues>.Instance.UIRoot.transform.Find("label3").gameObject.SetActive(true);
        Singleton<GameValues>.Instance.UIRoot.transform.Find("label3").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("chooseskill");
        Singleton<GameValues>.Instance.moveJoy.SetActive(false);
        Singleton<GameValues>.Instance.arrowJoy.SetActive(false);      
    }

    public void removeChooseSkillLabel()
    {
        Singleton<GameValues>.Instance.UIRoot.transform.Find("panel1").gameObject.SetActive(false);
		Singleton<GameValues>.Instance.UIRoot.transform.Find("label3").gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns false and does nothing once the first game is done. Otherwise it swaps to GuideUI,
    /// hiding GameUI and UIRoot.
    /// </summary>
    public bool beginGuide()
    {
        if (!Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            return false;
        }
        Singleton<GameValues>.Instance.GameUI.SetActive(false);
        Singleton<GameValues>.Instance.GuideUI.SetActive(true);
        Singleton<GameValues>.Instance.UIRoot.SetActive(false);
        guide1();
        return true;
    }

    /// <summary>
    /// 引导1
    /// </summary>
    private void guide1()
    {
        // Step one allows movement only, so the shoot joystick stays hidden.
        Singleton<GameValues>.Instance.moveJoy.SetActive(true);
        Singleton<GameValues>.Instance.arrowJoy.SetActive(false);
        Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().enabled = true;
        // Any existing player is destroyed, and the guide player becomes GameValues.player, so
        // GameValues code acts on it.
        if (Singleton<GameValues>.Instance.player)
        {
            GameObject.Destroy(Singleton<GameValues>.Instance.player);
        }
        GameObject guidePlayer = Instantiate(Resources.Load("player/player0")) as GameObject;
        // The guide always uses skin 1.
        int skinId = 1;
        string path = "player/skin/pp" + skinId;
        GameObject uiobj = Instantiate(Resources.Load(path)) as GameObject;
        uiobj.transform.parent = guidePlayer.transform;
        uiobj.transform.localPosition = new Vector3(0, -1, 0);
        uiobj.transform.name = "pp";
        PlayerEvent playerEvent = guidePlayer.GetComponent<PlayerEvent>();
        playerEvent.initBody();
        playerEvent.playerType = EPlayerType.ePlayer;
        playerEvent.setName(Singleton<TempNetData>.Instance.nickName);
        playerEvent.skinId = skinId;
        guidePlayer.GetComponent<CheckController>().check();
        // Placed at local x -3 under GuideUI, opposite the exp orb at x 3.
        guidePlayer.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
        guidePlayer.transform.localPosition = new Vector3(-3f, guidePlayer.transform.localPosition.y, 0);
        Singleton<GameValues>.Instance.player = guidePlayer;
        Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().XAxisTransform = Singleton<GameValues>.Instance.player.transform;
        Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().YAxisTransform = Singleton<GameValues>.Instance.player.transform;


        GameObject prefab = Instantiate(Singleton<GameValues>.Instance.ExpObj, Vector3.zero, Quaternion.identity) as GameObject;
        prefab.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
        prefab.transform.localRotation = Quaternion.Euler(0, 0, 0);
        prefab.transform.localPosition = new Vector3(3f, 0.75f, 0);





        label = Instantiate(Resources.Load("prefab/Guide/label1"), Vector3.zero, Quaternion.identity) as GameObject;
        label.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
        label.transform.localPosition = new Vector3(0, 0, 3.7f);
        label.transform.localRotation = Quaternion.Euler(60f, 0, 0);
        label.GetComponent<TextMesh>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_eatexp");


        hand = Instantiate(Resources.Load("prefab/Guide/guide1"), Vector3.zero, Quaternion.identity) as GameObject;
        hand.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
        hand.transform.localPosition = new Vector3(1.1f, 0f, -2.84f);
        hand.transform.localRotation = Quaternion.Euler(60f,0f, 0);
        hand.GetComponent<TextMesh>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_usemove");
    }

    /// <summary>
    /// Requires guide1 to have run, because label and hand must exist. Invoke looks up guide2 by
    /// its name, so renaming that method breaks this step.
    /// </summary>
    public void eatExp()
    {
        label.transform.Find("gou").gameObject.SetActive(true);
        GameObject.Destroy(hand);
        Invoke("guide2",0.8f);
    }

    /// <summary>
    /// 引导2
    /// </summary>
    private void guide2()
    {
        // Step two swaps the controls: the move joystick is hidden, the shoot joystick is shown
        // and enabled, and the player is put back at x -3.
        Singleton<GameValues>.Instance.moveJoy.SetActive(false);
        Singleton<GameValues>.Instance.arrowJoy.SetActive(true);
        GameObject.Destroy(label);
        Singleton<GameValues>.Instance.player.transform.localPosition = new Vector3(-3f, Singleton<GameValues>.Instance.player.transform.localPosition.y, 0);
        Singleton<GameValues>.Instance.arrowJoy.GetComponent<EasyJoystick>().enabled = true;
        GameObject opponent = Instantiate(Resources.Load("player/player0")) as GameObject;
        int skinId = 1;
        string path = "player/skin/pp" + skinId;
        GameObject uiobj = Instantiate(Resources.Load(path)) as GameObject;
        uiobj.transform.parent = opponent.transform;
        uiobj.transform.localPosition = new Vector3(0, -1, 0);
        uiobj.transform.name = "pp";
        PlayerEvent playerEvent = opponent.transform.GetComponent<PlayerEvent>();
        playerEvent.initBody();
        playerEvent.playerType = EPlayerType.eAI;
        playerEvent.skinId = skinId;
        // The opponent's name comes from the GameValues pool, which needs GameValues.onStart to
        // have filled it.
        playerEvent.setName(Singleton<GameValues>.Instance.getRandomName());
        opponent.GetComponent<CheckController>().check();
        opponent.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
        opponent.transform.localPosition = new Vector3(3f, 1.14f, 0);
        opponent.transform.GetComponent<HPController>().guideHP();
        // GuideController turns the opponent's "pp" skin child by 180 degrees on Start.
        opponent.AddComponent<GuideController>();
        npc = opponent;
        // Added to AIManager.m_AIList, the same list that match AIs use.
        Singleton<AIManager>.Instance.m_AIList.Add(npc);


        label = Instantiate(Resources.Load("prefab/Guide/label2"), Vector3.zero, Quaternion.identity) as GameObject;
        label.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
        label.transform.localPosition = new Vector3(0, 0, 4.4f);
        label.transform.localRotation = Quaternion.Euler(60f, 0, 0);
        label.GetComponent<TextMesh>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_shoot");


        hand = Instantiate(Resources.Load("prefab/Guide/guide2"), Vector3.zero, Quaternion.identity) as GameObject;
        hand.transform.parent = Singleton<GameValues>.Instance.GuideUI.transform;
        hand.transform.localPosition = new Vector3(2.4f, 1f, -1.5f);
        hand.transform.localRotation = Quaternion.Euler(60f, 0, 0);
        hand.GetComponent<TextMesh>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("guide_arrow");
    }

    public void missHand()
    {
        GameObject.Destroy(hand);
    }

    /// <summary>
    /// Marks the shooting step as done and ends the guide 1.5 s later, through Invoke by method
    /// name.
    /// </summary>
    public void shootOver()
    {
        label.transform.Find("gou").gameObject.SetActive(true);
        Invoke("overGuide",1.5f);
    }

    private void overGuide()
    {
        Singleton<GameValues>.Instance.moveJoy.gameObject.SetActive(true);
        // All guide objects are destroyed with GuideUI's children before the UI is swapped back.
        Singleton<GameValues>.Instance.GuideUI.transform.DestroyChildren();
        Singleton<GameValues>.Instance.GuideUI.SetActive(false);
        Singleton<GameValues>.Instance.UIRoot.SetActive(true);
        // The first-game flag must be cleared before playAgain runs; otherwise playAgain would
        // start the guide again.
        Singleton<UserDataManager>.Instance.setIsFirstGame();
        if (Singleton<GameValues>.Instance.OnNet)
        {
            Singleton<BattleStartNet>.Instance.requestRegister(Singleton<TempNetData>.Instance.nickName);
        }
        else
        {
            // Offline, a map id is picked before playAgain and the map is built after it.
            Singleton<MapRandomer>.Instance.randomMapId();
            Singleton<GameValues>.Instance.playAgain();
            Singleton<MapRandomer>.Instance.randomMap();
        }
    }
    
}
