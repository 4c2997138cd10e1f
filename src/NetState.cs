/// <summary>
/// Connection states; E_Connent_None, value 0, is the default of an unset field.
/// </summary>
public enum NetState
{
	E_Connent_None,
	E_Connent_Success,
	E_Connent_Error,
	E_Connent_Close,
}
