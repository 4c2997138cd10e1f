/*
 * Fills one tip banner, either a skill description or a defeat message, and sizes its background
 * sprite to the label width plus 220. onFinish raises the skill or defeat tip event according to
 * the last setter called, which is how TipsManager moves on to the next tip. The setters call
 * onFinish themselves when they have nothing to show.
 */
using UnityEngine;

public class TipsController : MonoBehaviour {

	public UILabel label;
	public UILabel label1;
	public UISprite sprite;
	private int type; // 1:skill 2:defeat
	private float destroyTime = 5;
	private float fadeOutTime = 0.5f;
	private int addwidth = 220;

	// Use this for initialization
	void Start () {
	}

	public void setDefeated(string name1, string name2) {
		type = 2;
		// With no player object the tip ends at once and the label is made fully transparent.
		if (!Singleton<GameValues>.Instance.player) {
			onFinish();
			label.color = new Color(0,0,0,0);
			return;
		}
		if (name1 == Singleton<GameValues>.Instance.player.transform.name) {
			label.text = "you defeat [1abcf1]" + name2 + "[-]";
		} else {
			label.text = "[1abcf1]" + name2 + "[-] defeat you";
		}
		sprite.width = label.width + addwidth;
	}

	public void setSkill(int skillId) {
		type = 1;
		int contentId = Singleton<SkillManager>.Instance.m_SkillList[skillId].ContentID;
		if (!Singleton<SkillManager>.Instance.m_skillContent.ContainsKey(contentId)) {
			onFinish();
			return;
		}
		string con = Singleton<SkillManager>.Instance.m_skillContent[contentId].content;
		label.text = con;
		// Text wider than 60% of the screen is split across two labels, at a character index in
		// proportion to the overflow. For example, a label 900 wide on a 1000-wide screen gives
		// scale 1.5, so a 30-character text splits at character 20.
		if (label.width > Screen.width * 0.6f) {
			float scale = label.width / (Screen.width * 0.6f);
			int index = (int)(con.Length / scale);
			label1 = transform.Find("Label").GetComponent<UILabel>();
			label1.gameObject.SetActive(true);

			string firstPart = con.Substring(0, index);
			string secondPart = con.Substring(index);

			label.text = "[1abcf1]" + Singleton<SkillManager>.Instance.m_skillContent[contentId].name + "[-]:" + firstPart;
			label1.text = secondPart;

			sprite.width = label.width + addwidth;
			sprite.height = 59;
		} else {
			label.text = "[1abcf1]" + Singleton<SkillManager>.Instance.m_skillContent[contentId].name + "[-]:" + con;
			sprite.width = label.width + addwidth;
		}
	}

	public void onFinish() {
		if (type == 1) {
			EventDispatcher.instance.InvokeEvent (EventNameList.eEventTipsSkill, null);
		} else {
			EventDispatcher.instance.InvokeEvent (EventNameList.eEventTipsDefeat, null);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
