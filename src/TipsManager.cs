/*
 * Queues tip banners so that one is on screen at a time, with skill tips and defeat tips in
 * separate queues. The head of a queue is the tip being shown, and obj holds its banner. showTips
 * creates a banner only when both queues are empty, and otherwise only enqueues. On a
 * TipsController finish event, the matching handler dequeues and destroys the head, then shows the
 * next tip, taking pending skill tips before defeat tips. OnStart must be called to register the
 * handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// skillId is used by skill tips and name1/name2 by defeat tips; obj is set only once the tip is
/// displayed.
/// </summary>
public class TipData {
	public TipType type;
	public int skillId;
	public string name1;
	public string name2;
	public GameObject obj;
}

public class TipsManager : Singleton<TipsManager> {
	public Vector3 tipPosition;
	public Queue<TipData> tipsSkill = new Queue<TipData>();
	public Queue<TipData> tipsDefeat = new Queue<TipData>();

	public void OnStart () {
		EventDispatcher.instance.AddEventListener (EventNameList.eEventTipsSkill, EventHandlerSkill);
		EventDispatcher.instance.AddEventListener (EventNameList.eEventTipsDefeat, EventHandlerDefeat);
	}

	void OnDestroy () {
		EventDispatcher.instance.RemoveEventListener (EventNameList.eEventTipsSkill, EventHandlerSkill);
		EventDispatcher.instance.RemoveEventListener (EventNameList.eEventTipsDefeat, EventHandlerDefeat);
	}

	private void EventHandlerSkill (object data) {
		if (tipsSkill.Count > 0) {

			// The next tip is peeked, not dequeued, so it stays at the head while shown and is
			// removed by its own finish event.
			TipData tip = tipsSkill.Dequeue ();
			GameObject.Destroy (tip.obj);
			if (tipsSkill.Count > 0) {
				// Each banner is parented to UITipsPanel at tipPosition, the same placement
				// showTips uses.
				GameObject prefab = (GameObject)GameObject.Instantiate (Resources.Load ("prefab/Tips/tips"));
				prefab.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
				prefab.transform.localPosition = tipPosition;
				TipData next = tipsSkill.Peek ();
				next.obj = prefab;
				prefab.GetComponent<TipsController>().setSkill(next.skillId);
			} else if (tipsDefeat.Count > 0) {
				GameObject prefab = (GameObject)GameObject.Instantiate (Resources.Load ("prefab/Tips/tips"));
				prefab.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
				prefab.transform.localPosition = tipPosition;
				TipData next = tipsDefeat.Peek ();
				next.obj = prefab;
				prefab.GetComponent<TipsController>().setDefeated(next.name1, next.name2);
			}
		}
	}

	/// <summary>
	/// Mirrors EventHandlerSkill for the defeat queue, and it also checks skill tips first when
	/// picking the next banner.
	/// </summary>
	private void EventHandlerDefeat (object data) {
		if (tipsDefeat.Count > 0) {
			TipData tip = tipsDefeat.Dequeue();
			GameObject.Destroy (tip.obj);
			if (tipsSkill.Count > 0) {
				GameObject prefab = (GameObject)GameObject.Instantiate (Resources.Load ("prefab/Tips/tips"));
				prefab.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
				prefab.transform.localPosition = tipPosition;
				TipData next = tipsSkill.Peek ();
				next.obj = prefab;
				prefab.GetComponent<TipsController>().setSkill(next.skillId);
			} else if (tipsDefeat.Count > 0) {
				GameObject prefab = (GameObject)GameObject.Instantiate (Resources.Load ("prefab/Tips/tips"));
				prefab.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
				prefab.transform.localPosition = tipPosition;
				TipData next = tipsDefeat.Peek ();
				next.obj = prefab;
				prefab.GetComponent<TipsController>().setDefeated(next.name1, next.name2);
			}
		}
	}

	/// <summary>
	/// For example, a skill tip arriving while a defeat banner is showing is only enqueued, and it
	/// appears after that banner finishes.
	/// </summary>
	public void showTips(int skillId) {
		if (tipsSkill.Count == 0 && tipsDefeat.Count == 0) {
			GameObject prefab = (GameObject)GameObject.Instantiate (Resources.Load ("prefab/Tips/tips"));
			prefab.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
			prefab.transform.localPosition = tipPosition;
			prefab.GetComponent<TipsController>().setSkill(skillId);
			TipData tip = new TipData();
			tip.type = TipType.ETip_Skill;
			tip.skillId = skillId;
			tip.obj = prefab;
			tipsSkill.Enqueue(tip);
		} else {
			TipData tip = new TipData();
			tip.type = TipType.ETip_Skill;
			tip.skillId = skillId;
			tipsSkill.Enqueue(tip);
		}
	}

	public void showTips(string name1, string name2) {
		if (tipsSkill.Count == 0 && tipsDefeat.Count == 0) {
			GameObject prefab = (GameObject)GameObject.Instantiate (Resources.Load ("prefab/Tips/tips"));
			prefab.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
			prefab.transform.localPosition = tipPosition;
			prefab.GetComponent<TipsController>().setDefeated(name1, name2);
			TipData tip = new TipData();
			tip.type = TipType.ETip_Defeat;
			tip.name1 = name1;
			tip.name2 = name2;
			tip.obj = prefab;
			tipsDefeat.Enqueue(tip);
		} else {
			TipData tip = new TipData();
			tip.type = TipType.ETip_Defeat;
			tip.name1 = name1;
			tip.name2 = name2;
			tipsDefeat.Enqueue(tip);
		}
	}

	/// <summary>
	/// Spawns a TitleUp animation under parent, rotated 90 degrees about X, with its text from
	/// Utils.getTitle(index).
	/// </summary>
	public void showTitle(GameObject parent, int index) {
		GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load("prefab/Animator/TitleUp"), Vector3.zero, Quaternion.identity);
		prefab.transform.parent = parent.transform;
		prefab.transform.localScale = Vector3.one;
		prefab.transform.name = "skillup";
		prefab.transform.localRotation = Quaternion.Euler(90, 0, 0);
		prefab.transform.GetComponent<TextMesh> ().text = Utils.getTitle (index);
	}

	/// <summary>
	/// A one-off tip from the tips1 prefab that is not queued; its "bg" child is widened to the
	/// label width plus 200.
	/// </summary>
	public void showTipOnce(string text, Vector3 pos) {
		GameObject tipObj = (GameObject)GameObject.Instantiate(Resources.Load("prefab/Tips/tips1"));
		tipObj.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
		tipObj.transform.localPosition = pos;
		UILabel label = tipObj.GetComponent<UILabel>();
		label.text = text;
		UISprite bg = tipObj.transform.Find("bg").GetComponent<UISprite>();
		bg.width = label.width + 200;
	}
}
