/// <summary>One battle's overall results of the local player.</summary>
public class StatisticsSkill
{
    public int mKills;
    public int mDamage;
    public int mTime;
    public int mDeaths;
}
