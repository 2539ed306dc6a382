using UnityEngine;

/// <summary>
/// Spawn points of a map: child i holds team i's spots (ShipTeam order), one child transform per ship.
/// </summary>
public class MapSpots : MonoBehaviour
{
    public int SpotsCount(ShipTeam team)
    {
        return transform.GetChild((int)team).childCount;
    }

    public Transform GetSpot(ShipTeam team, int index)
    {
        return transform.GetChild((int)team).GetChild(index);
    }
}
