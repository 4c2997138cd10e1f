/*
 * Holds Text fields for the current and best score; onStart and setScore do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager: Singleton<ScoreManager>
{
	public Text currentScore;
	public Text bestScore;
	public void onStart()
	{
	}
	public void setScore(int score)
	{
	}
}
