/// <summary>
/// The session phase; the default is the start screen.
/// </summary>
public enum GameState
{
	E_Game_In_Start,
	E_Game_Paring,
	E_Game_In_Game,
	E_Game_Reconnecting,
}
