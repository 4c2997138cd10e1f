/// <summary>
/// Six UI kinds, numbered 0 (UI_Start) to 5 (UI_GameOver) in order.
/// </summary>
public enum UIType
{
	UI_Start,
	UI_Reconnecting,
	UI_SkillList,
	UI_ChooseSkinPanel,
	UI_SettingPanel,
	UI_GameOver,
}
