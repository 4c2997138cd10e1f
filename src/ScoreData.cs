/// <summary>
/// One leaderboard row.
/// </summary>
public class ScoreData
{
	public long eid;
	public int rank;
	public string name;
	public int score;
}
