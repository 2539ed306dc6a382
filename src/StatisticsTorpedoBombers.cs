/// <summary>One battle's kills, damage and hits by the local player's torpedo bombers.</summary>
public class StatisticsTorpedoBombers
{
    public int mKills;
    public int mDamage;
    public int mHits;
}
