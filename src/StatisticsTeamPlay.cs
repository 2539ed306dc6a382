/// <summary>One battle's result for the player's team.</summary>
public class StatisticsTeamPlay
{
    public int mVictories;
    public int mDefeats;
}
