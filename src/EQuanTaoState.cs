/// <summary>
/// Two states; None, value 0, is the default of an unset field.
/// </summary>
public enum EQuanTaoState
{
	None,
	Forward,
}
