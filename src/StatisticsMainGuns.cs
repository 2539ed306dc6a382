/// <summary>One battle's kills, damage and hits by the local player's main guns.</summary>
public class StatisticsMainGuns
{
    public int mKills;
    public int mDamage;
    public int mHits;
}
