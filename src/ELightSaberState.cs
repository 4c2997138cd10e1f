/// <summary>
/// The light saber swing starts idle (None, the default).
/// </summary>
public enum ELightSaberState
{
	None,
	Forward,
	Backward,
}
