/// <summary>One battle's kills, damage and hits by the local player's anti-ship guns.</summary>
public class StatisticsAntiShipGuns
{
    public int mKills;
    public int mDamage;
    public int mHits;
}
