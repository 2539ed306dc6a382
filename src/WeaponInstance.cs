using UnityEngine;

/// <summary>
/// Base of a mounted weapon: sits on the GameObject of its ShipWeaponSpot and knows its ship and weapon type through it.
/// </summary>
public class WeaponInstance : MonoBehaviour
{
    public ShipWeaponSpot GetSpot()
    {
        return GetComponent<ShipWeaponSpot>();
    }

    public Ship GetShip()
    {
        return GetSpot().GetShipWeaponClassOptions().GetShipData().GetShip();
    }

    public ShipWeaponType GetWeaponType()
    {
        return GetSpot().GetShipWeaponClassOptions().GetShipWeaponType();
    }
}
