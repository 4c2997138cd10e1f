/*
 * Builds a row of skin cards from the skin config and lets the player switch the active skin.
 * Start makes one card per config entry under the grid, fills its labels, trims its HP and skill
 * icon cells to the entry's values, and puts it in one of three states: the current skin
 * (highlighted, button hidden), an unlocked skin (button wired to selectSkinItemButtonCallback and
 * kept in ChooseSkinItems), or a locked skin (button hidden). The callback moves the highlight
 * from currentSkinObj to the pressed card and saves the new id through UserDataManager. Cards are
 * matched by GameObject name, which Start sets to the skin id.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChooseSkinPanelManager : MonoBehaviour {

	public GameObject closeButton;
	public GameObject titleLabel;
	public UIGrid grid;
	public UIAtlas startAtlas;
	/// <summary>
	/// Loaded in Start from ConditionManager only if nothing set it beforehand; its order fixes the
	/// card order in the grid.
	/// </summary>
	private List<SkinItemConfig> skinListCoinfigData;
	/// <summary>
	/// Card of the skin now in use; the callback moves it back into ChooseSkinItems when another
	/// card is picked.
	/// </summary>
	GameObject currentSkinObj;
	/// <summary>
	/// Cards of unlocked skins that are not in use; created on first use, so it stays null when
	/// there are none, which the callback checks before looping.
	/// </summary>
	List<GameObject> ChooseSkinItems;
	List<GameObject> NotChooseSkinItems;
	// Use this for initialization
	void Start () {
		// Skill table keyed by skill id, used below to turn each entry's skillIds into icon sprite
		// names.
		Dictionary<int,SkillData> dicSkill = LoadSkill.getSkillDictionary("CSV/skill");
		if (skinListCoinfigData == null) {
			skinListCoinfigData = Singleton<ConditionManager>.Instance.getSkinConfigItem();
		}
		titleLabel.GetComponent<UILabel> ().text = Singleton<LanguageManager>.Instance.getLanguageByTID ("role");
		UIEventListener.Get (closeButton.gameObject).onClick = ButtonClose;
		if (grid != null) {
			for (int i = 0; i < skinListCoinfigData.Count; i++) {
				
				SkinItemConfig data = skinListCoinfigData [i];
				GameObject item = NGUITools.AddChild (grid.gameObject, Resources.Load ("prefab/Skins/item_skin") as GameObject);
				// The id becomes the card's name so the callback can match the pressed button's
				// parent against ChooseSkinItems and parse the id back with int.Parse.
				item.name = "" + data.id;
				UILabel name = item.transform.FindChild ("name").gameObject.GetComponent<UILabel> ();
				if (name != null) {
					name.text = data.name;
				}
				UILabel des = item.transform.FindChild ("des").gameObject.GetComponent<UILabel> ();
				if (des != null) {
					des.text = data.skinDes;
				}
				UISprite herosprite = item.transform.FindChild ("herosprite").gameObject.GetComponent<UISprite> ();
				if (herosprite != null) {
					herosprite.spriteName = data.skinId;
				}
				Transform hps = item.transform.FindChild ("hps");
				if (hps) {
					// The prefab holds seven HP cells, and cells are removed from the top down
					// until hp remain; e.g. hp 5 runs j = 0 and 1 and destroys cell7 and cell6,
					// while hp 7 or more destroys none.
					for(int j = 0;j<(7-data.hp);j++){
						Transform cell = hps.FindChild("cell"+(7-j));
						NGUITools.Destroy(cell.gameObject);
					}
				}

				Transform skills = item.transform.FindChild ("skills");
				//技能标题
				Transform skill_title = skills.FindChild("skill_title");
				if(skill_title){
					skill_title.gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("skill");
				}
				//技能图标
				if(dicSkill != null){
					// skillIds is a comma-separated list; empty pieces from doubled or trailing
					// commas are skipped below.
					string[] skillIds = data.skillIds.Split (',');
					if (skills) {
						int skillCount =0;
						// skillCount counts every non-empty id, even ones missing from the table, so
						// slot numbers follow the id list order.
						foreach (string str in skillIds) {
							if(str == string.Empty){
								continue;
							}
							
							if (dicSkill.ContainsKey (int.Parse (str))) {
								UISprite skillIcon = skills.FindChild("skillicon"+(skillCount+1)).gameObject.GetComponent<UISprite>();
								if(skillIcon != null){
									skillIcon.spriteName = dicSkill [int.Parse (str)].icon;
								}						
							}
							skillCount++;
						}
						//补充技能空
						
						for(int j = 0;j<(3-skillCount);j++){
							Transform cell = skills.FindChild("skillicon"+(3-j));
							NGUITools.Destroy(cell.gameObject);
						}	
						// A card with no skills shifts the hero art 40 units right to fill the
						// empty space; the hp row also moves, 35 units, but only for skin id 1.
						if(skillCount == 0){
							//向右移动偏移
							if(herosprite !=null){
								herosprite.transform.localPosition = new Vector3(herosprite.transform.localPosition.x+40,herosprite.transform.localPosition.y,herosprite.transform.localPosition.z);
							}
							UISprite heroshow = item.transform.FindChild ("heroshow").gameObject.GetComponent<UISprite> ();
							if (heroshow != null) {
								heroshow.transform.localPosition = new Vector3(heroshow.transform.localPosition.x+40,heroshow.transform.localPosition.y,heroshow.transform.localPosition.z);								
							}
							if(hps && data.id == 1)
								hps.localPosition = new Vector3(hps.transform.localPosition.x+35,hps.transform.localPosition.y,hps.transform.localPosition.z);
						}
					}
					
				}
				     
                Transform chooseButton = item.transform.FindChild("chooseButton");
                if (chooseButton)
                {
					// Three cases: the saved skin, an unlocked skin that can be chosen, or a
					// locked skin whose button stays hidden.
					if(data.id == Singleton<UserDataManager>.Instance.getSkinId()){
						//选中
						if(startAtlas){
							// A checkWhite sprite at depth 100 takes the hidden button's place;
							// the callback later finds it by this name and destroys it.
							UISprite checkWhite = NGUITools.AddSprite(item,startAtlas,"checkWhite",100);
							checkWhite.name = "checkWhite";
							checkWhite.transform.localPosition = chooseButton.transform.localPosition;
						}
						chooseButton.gameObject.SetActive(false);
						currentSkinObj = item;
						if(des != null){
							des.gameObject.SetActive(false);
						}
						UISprite itembg = item.transform.FindChild("bg").gameObject.GetComponent<UISprite>();
						if(itembg){
							itembg.spriteName = "chooseSkinPanel_yellowbg";
						}
					}else if(Singleton<UserDataManager>.Instance.getIsUnlockSkinId(data.id)){
						if(ChooseSkinItems == null){
							ChooseSkinItems = new List<GameObject>();
						}
						ChooseSkinItems.Add(item);
						UIEventListener.Get(chooseButton.gameObject).onClick = selectSkinItemButtonCallback;
						if(des != null){
							des.gameObject.SetActive(false);
						}
					}else{
						if(NotChooseSkinItems == null){
							NotChooseSkinItems = new List<GameObject>();
						}
						NotChooseSkinItems.Add(item);
	                	chooseButton.gameObject.SetActive(false);
					}
                }
			}
			grid.repositionNow = true;
			grid.Reposition ();	
			BoxCollider  bbxcollider = grid.gameObject.GetComponent<BoxCollider>();
			// Cards are sized at 290 units each, so the collider spans the whole row and its
			// centre is offset by 492; e.g. 4 skins give width 1160 and centre 580 - 492 = 88.
			bbxcollider.size = new Vector3 (290*skinListCoinfigData.Count,bbxcollider.size.y,bbxcollider.size.z);
			bbxcollider.center = new Vector3 (290*skinListCoinfigData.Count/2-492,bbxcollider.center.y,bbxcollider.center.z);
		}else {
			Debug.Log("grid is null");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	public void selectSkinItemButtonCallback(GameObject obj)
	{
		Singleton<AudioManager>.Instance.playButton();
		Debug.Log("button Press: "+obj.transform.parent.gameObject.name);
		if (ChooseSkinItems != null ) {
			if(ChooseSkinItems.Count > 0 ){
				for(int i = 0;i<ChooseSkinItems.Count;i++){
					// The pressed button's parent is the card, whose name is the skin id set in
					// Start.
					if(ChooseSkinItems[i].name == obj.transform.parent.gameObject.name){
                        if (obj)
                        {
							obj.gameObject.SetActive(false);
                        }
						if(startAtlas){
							UISprite checkWhite = NGUITools.AddSprite(obj.transform.parent.gameObject,startAtlas,"checkWhite",100);
							checkWhite.name = "checkWhite";
							checkWhite.transform.localPosition = obj.transform.localPosition;

							UISprite itembg = obj.transform.parent.gameObject.transform.FindChild("bg").gameObject.GetComponent<UISprite>();
							if(itembg){
								itembg.spriteName = "chooseSkinPanel_yellowbg";
							}
						}

						// Restores the previous card: its button reappears and is wired to this
						// callback, its check mark is removed and its background goes back to
						// blue.
						if(currentSkinObj != null){
							//将原来的确定按钮设置为显示
							Transform chooseButton1 = currentSkinObj.transform.FindChild("chooseButton");
							if(chooseButton1){
								chooseButton1.gameObject.SetActive(true);
							}
							UIEventListener.Get(chooseButton1.gameObject).onClick = selectSkinItemButtonCallback;
							Transform checkWhite = currentSkinObj.transform.FindChild("checkWhite");
							if(checkWhite){
								NGUITools.Destroy(checkWhite.gameObject);
								
							}
							UISprite itembg1 = currentSkinObj.transform.FindChild("bg").gameObject.GetComponent<UISprite>();
							if(itembg1){
								itembg1.spriteName = "chooseSkinPanel_bluebg";
							}
						}
						// Adding to the end before RemoveAt keeps index i pointing at the pressed
						// card, so the old card joins the choosable list and the pressed one
						// leaves it.
						ChooseSkinItems.Add(currentSkinObj);
						currentSkinObj = ChooseSkinItems[i];
						ChooseSkinItems.RemoveAt(i);

						// Saves the choice, parsing the id back out of the card name.
						Singleton<UserDataManager>.Instance.setSkinId(int.Parse(obj.transform.parent.gameObject.name));
						break;
					}
				}
			}

		}
	}

	/// <summary>
	/// Close handler wired in Start: plays the button sound, then calls UIManager.PopUI.
	/// </summary>
	public void ButtonClose(GameObject obj){
		Singleton<AudioManager>.Instance.playButton();
		UIManager.PopUI ();
	}


}
