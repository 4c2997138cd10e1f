/*
 * Pages through the SkillManager.m_skillContent entries, showing one entry per slot object in
 * m_list. Start works out the page count, init caches each slot's widgets in m_skillClass in
 * m_list order, and showCurrentPage fills the slots for currentNumber. ButtonLeft and ButtonRight
 * keep currentNumber within 1..pageNumber, refresh the title and toggle the arrow objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SkillPanelManager : MonoBehaviour {

	public GameObject left;
	public GameObject right;
	public List<GameObject> m_list = new List<GameObject> ();
	private List<UISkillClass> m_skillClass = new List<UISkillClass>();
	public UILabel title;
	public UIPanel panel;

	private int pageNumber;
	private int perPageNumber;
	private int currentNumber = 1;

	// Use this for initialization
	void Start () {

		// The page size is the slot count, so m_list must be non-empty before Start runs, or the
		// modulo below divides by zero.
		perPageNumber = m_list.Count;

		// Ceiling division: 7 entries with 3 slots gives 7/3 = 2, plus 1, so 3 pages; 6 entries
		// gives exactly 2.
		if (Singleton<SkillManager>.Instance.m_skillContent.Count % perPageNumber == 0) {
			pageNumber = Singleton<SkillManager>.Instance.m_skillContent.Count / perPageNumber;
		} else {
			pageNumber = Singleton<SkillManager>.Instance.m_skillContent.Count / perPageNumber + 1;
		}
		title.text = getTitle (currentNumber);

		// init must run before showCurrentPage, which indexes m_skillClass by slot position.
		init ();
		showCurrentPage ();
		// The first page has nothing before it, so the left arrow starts hidden, and the right one
		// too when it is also the last page.
		left.SetActive (false);
		right.SetActive (pageNumber > 1);
		panel.depth = 102;

		UmengUtils.m_builder.SendMessageByID (GAEventType.SKILLOPEN);
	}

	void init () {
		for (int i = 0; i < m_list.Count; i++) {
			UISkillClass skillClass = new UISkillClass();

			UISprite icon = m_list[i].transform.Find ("icon").GetComponent<UISprite>();
			UILabel id = m_list[i].transform.Find ("Label_ID").GetComponent<UILabel>();
			UILabel name = m_list[i].transform.Find ("Label_Name").GetComponent<UILabel>();
			UILabel content = m_list[i].transform.Find ("Label_Content").GetComponent<UILabel>();
			UILabel tips = m_list[i].transform.Find ("Label_Tips").GetComponent<UILabel>();

			skillClass.icon = icon;
			skillClass.id = id;
			skillClass.name = name;
			skillClass.content = content;
			skillClass.tips = tips;

			m_skillClass.Add (skillClass);
		}
	}

	public void ButtonLeft () {
		if (currentNumber <= 1) {
			return;
		}
		currentNumber--;
		title.text = getTitle (currentNumber);
		showCurrentPage ();
		left.SetActive (currentNumber == 1 ? false : true);
		right.SetActive (true);
	}

	public void ButtonRight () {
		if (currentNumber >= pageNumber) {
			return;
		}
		currentNumber++;
		title.text = getTitle (currentNumber);
		showCurrentPage ();
		left.SetActive (true);
		right.SetActive (currentNumber == pageNumber ? false : true);
	}

	public void ButtonClose () {
		UIManager.PopUI ();
	}

	private string getTitle (int page) {
		return "Habilidades (" + page.ToString () + "/" + pageNumber.ToString () + ")";
	}

	private void showCurrentPage () {
		// Entries are looked up by keys starting at 1: page 2 with 3 slots starts at key 4 and
		// covers keys 4 to 6, and any slot past the entry count is hidden.
		int startIndex = ((currentNumber - 1) * perPageNumber) + 1;
		for (int i = 0; i < perPageNumber; i++) {
			int index = i + startIndex;
			if (index > Singleton<SkillManager>.Instance.m_skillContent.Count) {
				m_list[i].SetActive (false);
				continue;
			}
			m_list[i].SetActive (true);
			m_skillClass [i].id.text = Singleton<SkillManager>.Instance.m_skillContent [index].id.ToString ();
			// Entries that getIsCollect reports as not collected still show their ID, but a
			// placeholder sprite and text replace the rest.
			if (Singleton<UserDataManager>.Instance.getIsCollect (index)) {
				m_skillClass [i].icon.spriteName = Singleton<SkillManager>.Instance.m_skillContent [index].path;
				m_skillClass [i].name.text = Singleton<SkillManager>.Instance.m_skillContent [index].name;
				m_skillClass [i].content.text = Singleton<SkillManager>.Instance.m_skillContent [index].content;
				m_skillClass [i].tips.text = Singleton<SkillManager>.Instance.m_skillContent [index].tips;
			} else {
				m_skillClass [i].icon.spriteName = "wenhao";
				m_skillClass [i].name.text = "desconhecido";
				m_skillClass [i].content.text = "você não usar esta habilidade ainda";
				m_skillClass [i].tips.text = string.Empty;
			}
		}
	}
}
