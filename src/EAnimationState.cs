/// <summary>
/// Three animation states; eStand, value 0, is the default of an unset field.
/// </summary>
public enum EAnimationState
{
	eStand,
	eRun,
	eShoot,
}
