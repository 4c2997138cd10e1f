/// <summary>
/// Whether a tracking arrow has a target; by default it has none.
/// </summary>
public enum ETrackState
{
	No,
	Yes,
}
