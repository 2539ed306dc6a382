/// <summary>
/// Kind of premium offer; the sale panels pick their offers by it.
/// </summary>
public enum PremiumShopSaleType
{
    Bundle,
    Currency,
    Ship
}
