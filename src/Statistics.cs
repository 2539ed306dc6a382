/*
 * Adds one battle's nine statistics records into saved running totals: each public field of each
 * record is read by reflection and added to the int stored under a key made from the record's
 * class name and the field name.
 */
using System.Reflection;

/// <summary>Saved statistics totals: each battle's records are added field by field to SavedData.</summary>
public class Statistics
{
    public void OnLevelExit(StatisticsSkill skill, StatisticsTeamPlay teamPlay, StatisticsMainGuns mainGuns, StatisticsAntiShipGuns antiShipGuns,
        StatisticsAntiAircraftGuns antiAircraftGuns, StatisticsTorpedoes torpedoes, StatisticsInterceptors interceptors,
        StatisticsTorpedoBombers torpedoBombers, StatisticsDiveBombers diveBombers)
    {
        object[] records = { skill, teamPlay, mainGuns, antiShipGuns, antiAircraftGuns, torpedoes, interceptors, torpedoBombers, diveBombers };
        foreach (object record in records)
        {
            foreach (FieldInfo field in record.GetType().GetFields())
            {
                string key = SaveKeys.GetStatistics(record.GetType().Name, field.Name);
                // The int cast throws unless every public field of these records holds an int; a
                // key not yet saved starts from 0.
                SavedData.Instance.SetInt(key, SavedData.Instance.GetInt(key, 0) + (int)field.GetValue(record));
            }
        }
    }
}
