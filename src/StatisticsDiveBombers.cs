/// <summary>One battle's kills, damage and hits by the local player's dive bombers.</summary>
public class StatisticsDiveBombers
{
    public int mKills;
    public int mDamage;
    public int mHits;
}
