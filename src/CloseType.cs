/// <summary>
/// Why the socket was closed; None (the default) means an unexpected close.
/// </summary>
public enum CloseType
{
	E_Type_None,
	E_Type_Pause,
	E_Type_Exit_Game,
	E_Type_ReCon_Fail,
}
