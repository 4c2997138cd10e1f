/// <summary>
/// Arenas; the value indexes every per-arena array (AgeManager) and the saved arena list.
/// </summary>
public enum EArenaType
{
	eALL = 0,
	eLow = 1,
	eHeigh = 2,
	eHot = 3,
	eDark = 4,
}
