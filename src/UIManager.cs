/*
 * Tracks open UI panels on a static stack, where each UIClass pairs a UIType with its instantiated
 * panel. CreateUI loads the prefab for a type from Resources/UIPanels, adds it under
 * GameValues.UIRoot and pushes it. PopUI destroys the top panel and PopAll empties the stack.
 * showLoading keeps at most one loading panel in loadObject, apart from the stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIClass {
	public UIType type;
	public GameObject obj;
}

public class UIManager : MonoBehaviour {

	public static GameObject loadObject;
	public static Stack<UIClass> m_stack = new Stack<UIClass>();

	public static void CreateUI (UIType _type) {
		switch (_type) {
		case UIType.UI_Start:
				// check refuses a type that already sits on top, so a repeated request adds no
				// duplicate; the same type lower in the stack is still allowed.
				if (!check (_type)) {
					return ;
				}
				if (Singleton<GameValues>.Instance.moveJoy) {
					Singleton<GameValues>.Instance.moveJoy.SetActive(false);
				}
				if (Singleton<GameValues>.Instance.arrowJoy) {
					Singleton<GameValues>.Instance.arrowJoy.SetActive(false);
				}
				Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Start;
				GameObject loginPanel = NGUITools.AddChild (Singleton<GameValues>.Instance.UIRoot, Resources.Load ("UIPanels/LoginPanel") as GameObject);
				UIClass loginClass = new UIClass ();
				loginClass.type = _type;
				loginClass.obj = loginPanel;
				m_stack.Push (loginClass);
				break;
		// UI_Reconnecting creates and pushes nothing.
		case UIType.UI_Reconnecting:
				break;
		case UIType.UI_SkillList:
				if (!check (_type)) {
					return ;
				}
				GameObject skillPanel = NGUITools.AddChild (Singleton<GameValues>.Instance.UIRoot, Resources.Load ("UIPanels/SkillListPanel") as GameObject);
				UIClass skillListClass = new UIClass ();
				skillListClass.type = _type;
				skillListClass.obj = skillPanel;
				m_stack.Push (skillListClass);
				break;
		case UIType.UI_ChooseSkinPanel:
				if (!check (_type)) {
					return ;
				}
				Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Start;
				GameObject skinPanel = NGUITools.AddChild (Singleton<GameValues>.Instance.UIRoot, Resources.Load ("UIPanels/ChooseSkinPanel") as GameObject);
				UIClass skinClass = new UIClass ();
				skinClass.type = _type;
				skinClass.obj = skinPanel;
				m_stack.Push (skinClass);
				break;
		case UIType.UI_SettingPanel:
				if (!check (_type)) {
					return ;
				}
				Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Start;
				GameObject settingPanel = NGUITools.AddChild (Singleton<GameValues>.Instance.UIRoot, Resources.Load ("UIPanels/SetingPanel") as GameObject);
				UIClass settingClass = new UIClass();
				settingClass.type = _type;
				settingClass.obj = settingPanel;
				m_stack.Push (settingClass);
				break;
		case UIType.UI_GameOver:
				if (!check (_type)) {
					return ;
				}
				GameObject gameOverPanel = NGUITools.AddChild (Singleton<GameValues>.Instance.UIRoot, Resources.Load ("UIPanels/GameOverPanel") as GameObject);
				UIClass gameOverClass = new UIClass();
				gameOverClass.type = _type;
				gameOverClass.obj = gameOverPanel;
				m_stack.Push (gameOverClass);
				break;
		}
	}

	private static bool check (UIType type) {
		if (m_stack.Count > 0) {
			UIClass t_uiClass = m_stack.Peek ();
			if (t_uiClass.type == type) {
				return false;
			}
		}
		return true;
	}

	public static GameObject GetUI (UIType type) {
		// Stack.ToArray lists items from top to bottom, so the most recently pushed panel of the
		// type is found first; the result is null when none matches.
		UIClass[] uiClassArray = m_stack.ToArray ();
		foreach (UIClass uiClass in uiClassArray) {
			if (uiClass != null && uiClass.type == type) {
				return uiClass.obj;
			}
		}
		return null;
	}

	public static void PopUI () {
		if (m_stack.Count > 0) {
			UIClass top = m_stack.Pop ();
			GameObject.Destroy (top.obj);
		}
	}

	public static void PopAll () {
		// PopUI removes exactly one entry while any remain, so this loop ends with an empty stack.
		while (m_stack.Count > 0) {
			PopUI ();
		}
	}

	public static void showLoading (bool show) {
		if (show) {
			// A show request while a loading panel exists does nothing, and so does a hide request
			// when none exists.
			if (loadObject) {
				return ;
			}
			loadObject = NGUITools.AddChild (Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/LoadingPanel") as GameObject);
		} else {
			if (!loadObject) {
				return ;
			}
			GameObject.Destroy(loadObject);
			loadObject = null;
		}
	}
}
