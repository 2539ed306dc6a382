/// <summary>
/// Orders ships best first: more damage done, then more kills; equal ships compare as 0.
/// </summary>
public static class ShipsComparator
{
    public static int Compare(Ship a, Ship b)
    {
        ShipGamePlayData dataA = a.GetShipGamePlayData();
        ShipGamePlayData dataB = b.GetShipGamePlayData();

        if (dataA.GetDamageDone() != dataB.GetDamageDone())
        {
            return dataB.GetDamageDone().CompareTo(dataA.GetDamageDone());
        }

        return dataB.KilledShips().CompareTo(dataA.KilledShips());
    }
}
