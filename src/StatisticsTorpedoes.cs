/// <summary>One battle's kills, damage and hits by the local player's torpedoes.</summary>
public class StatisticsTorpedoes
{
    public int mKills;
    public int mDamage;
    public int mHits;
}
