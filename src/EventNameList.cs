/// <summary>
/// Keys of the EventDispatcher events.
/// </summary>
public enum EventNameList
{
	eEventUIHideLoginView,
	eEventUIWarningEnd,
	eEventTipsSkill,
	eEventTipsDefeat,
	eEventUpdateDelayTime,
}
