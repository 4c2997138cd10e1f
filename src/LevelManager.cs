/*
 * Keeps the local player's level and experience and drives the level label and the experience bar.
 * onStart loads the per-level thresholds and must run before addExp. addExp spends experience
 * across as many levels as it covers, applies level-up effects and pushes the total and level to
 * the shared SkillController. updateExp instead overwrites level and experience from given values,
 * and reset returns to level 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager :Singleton<LevelManager>
{
	public UISlider ExpBar = null;
	public UILabel LabelLevel = null;
    private int currentLevel = 1;
	private UISprite labelParent;
	private float currentExp = 0;   
	private float nextExp;
	private int maxLevel;
	public Dictionary<int, float> m_expList = new Dictionary<int, float>();
    public int totalCount = 0;
	public void onStart()
	{
		m_expList = LoadSkill.getExpDictionary();
		// Levels run from 1 to 25, so m_expList needs a threshold for each level reached below
		// that.
		maxLevel = 25;
		labelParent = LabelLevel.transform.parent.GetComponent<UISprite>();
	}

	public int getLevel()
	{
		return currentLevel;
	}

	public void addExp(float exp)	
	{
		// Counts tenths of experience, truncated, so 1.55 adds 15. The tally grows even at the
		// maximum level.
		totalCount += (int)(exp * 10);
		if (currentLevel >= maxLevel)
		{
			Singleton<GameValues>.Instance.m_skillController.totalCount = totalCount;
			return;
		}
		currentExp = currentExp + exp;							    //添加经验
		// Each pass spends the current level's threshold. With thresholds of 10 and 20, 35
		// experience at level 1 reaches level 3 with 5 left over.
		while(currentExp>=m_expList[currentLevel]){			//等级提升了
			currentExp = currentExp - m_expList[currentLevel];      //经验余量
			currentLevel = currentLevel + 1;					//当前等级++	
			// Reaching level 10 switches the badge sprite and moves the label by half the badge's
			// new width.
			if (currentLevel == 10)
			{
				labelParent.spriteName = "lv2";
				labelParent.MakePixelPerfect();
				LabelLevel.transform.localPosition = new Vector3(-labelParent.width/2f, 0, 0);
			}
			LabelLevel.text = "LV " + currentLevel.ToString();		
			// At the cap the bar is set full, and the method returns before Play, so the bar is
			// not animated.
			if(currentLevel>=maxLevel){								//当前最高等级了
				LabelLevel.text = "MAX";	
				ExpBar.value = 1;
				levelup();
				nextExp = 1;
				Singleton<GameValues>.Instance.m_skillController.totalCount = totalCount;
				Singleton<GameValues>.Instance.m_skillController.level = currentLevel;
				return;
			}
			levelup();
		}		
		// The bar target is the share of the new level's threshold already earned: 5 of 20 gives
		// 0.25.
		nextExp = currentExp/m_expList[currentLevel];		
		Play ();	
		Singleton<GameValues>.Instance.m_skillController.totalCount = totalCount;
		Singleton<GameValues>.Instance.m_skillController.level = currentLevel;
	}
	
	/// <summary>
	/// A rise in level rescales the player, updates skill attributes and plays the effect once,
	/// however many levels were gained. The bar shows exp against level times 10, so 15 at level 3
	/// fills half.
	/// </summary>
	public void updateExp(int level, float exp){
		if (currentExp == exp && currentLevel == level)
		{
			return;
		}
		int offset = level - currentLevel;
		if (offset > 0)
		{
			// Size grows 5% per level above 1 and is capped at 1.7 from level 15 onward.
			float scale = (level - 1) * 0.05f + 1.0f;
			if (scale > 1.7f)
			{
				scale = 1.7f;
			}
			Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().setPlayerScale(scale);
			Singleton<GameValues>.Instance.m_skillController.level = level;
			Singleton<GameValues>.Instance.m_skillController.updateBaseAttributes();
			PlayerEffect.LevelUp(Singleton<GameValues>.Instance.player.transform);
		}
		currentExp = exp;
		currentLevel = level;
		if (currentLevel >= maxLevel)
			LabelLevel.text = "MAX";		
		else
		{
			LabelLevel.text = "LV " + currentLevel.ToString();	
		}
		ExpBar.value = exp/(level*10);
	}
	public void Play() {	
		// Steps the bar every 0.05 s. Below the target it climbs 0.01 per step and stops on
		// reaching it. Above the target, after a level-up, it keeps climbing, wraps to 0 at 1,
		// then climbs to the new target.
		InvokeRepeating("OnSecondFunction",0,0.05f);
	}	
	private void OnSecondFunction() {
		if (ExpBar.value < nextExp) {
			ExpBar.value += 0.01f;
			if(ExpBar.value >= nextExp){
				ExpBar.value = nextExp;
				CancelInvoke ("OnSecondFunction");
			}
		}
		if (ExpBar.value > nextExp) {
			ExpBar.value += 0.005f;
			if (ExpBar.value >= 1.0f) {
				ExpBar.value = 0.0f;
			}
		}
	}
	/// <summary>
	/// Opens the skill choice, grows the player by the same scale rule as updateExp, slows it and
	/// plays the effect. With leveluphpmax set, the 1000 HP heal fills health because addHP clamps
	/// to the maximum.
	/// </summary>
	private void levelup(){
		Singleton<SkillManager>.Instance.showSkill();		
		float scale = (currentLevel-1)*0.05f+1;
		if(scale>1.7f){
			scale = 1.7f;
		}
		Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().setPlayerScale(scale);
		Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().slowCurrentSpeed();
		PlayerEffect.LevelUp(Singleton<GameValues>.Instance.player.transform);
		if(Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().leveluphpmax){
			Singleton<GameValues>.Instance.player.GetComponent<HPController>().addHP(1000);
		}
	}


	/// <summary>
	/// Returns to level 1 with an empty bar and a zero tally; the thresholds loaded by onStart are
	/// kept.
	/// </summary>
	public void reset()
	{
		currentExp = 0;
		currentLevel = 1;
		nextExp = 0;
		LabelLevel.text = "LV " + currentLevel.ToString();
		ExpBar.value = 0;
        totalCount = 0;
	}
}
