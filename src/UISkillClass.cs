/*
 * Groups one icon sprite and four labels; it has no behaviour.
 */
using UnityEngine;

public class UISkillClass {
	public UISprite icon;
	public UILabel id;
	public UILabel name;
	public UILabel content;
	public UILabel tips;
}
