/*
 * Scene data carrying a leaderboard short code and score key, built through the base constructor
 * with no arguments.
 */
using SS.Scene;

public class LeaderBoardData : Data
{
    public LeaderBoardData(string shortCode, string scoreKey) : base()
    {
        this.shortCode = shortCode;
        this.scoreKey = scoreKey;
    }

    public string shortCode { get; set; }
    public string scoreKey { get; set; }
}
