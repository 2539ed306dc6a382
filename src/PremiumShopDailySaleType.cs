/// <summary>
/// How the daily sale picks its calendar entry: advanced on each new day, or by the day of the month.
/// </summary>
public enum PremiumShopDailySaleType
{
    Manual,
    ByDate
}
