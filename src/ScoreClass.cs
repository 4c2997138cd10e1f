using UnityEngine;

/// <summary>
/// One offline leaderboard entry: the character and its score.
/// </summary>
public class ScoreClass
{
	public GameObject obj;
	public string name;
	public int score;
}
