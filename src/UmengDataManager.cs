using UnityEngine;

/// <summary>
/// Umeng data manager,use for current time report.
/// </summary>
public class UmengDataManager : Singleton<UmengDataManager>
{
	private float currentTime;
    
    public void startNewGame()
    {
        currentTime = Time.time;
    }

    public int getCurrentGameTime()
    {
         // Whole seconds since startNewGame, truncated: 12.9 seconds reports 12.
         return (int)(Time.time - currentTime);
    }

}
