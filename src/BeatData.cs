/// <summary>
/// If you beat some one,save the score and  the percentage you defeat him
/// </summary>
public class BeatData
{
    public int score;
    /// <summary>
    /// The defeat percentage is kept as text, not as a number.
    /// </summary>
    public string ratio;
}
