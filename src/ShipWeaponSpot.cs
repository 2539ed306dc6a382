using UnityEngine;

/// <summary>
/// A weapon mount of a ship's weapon class, holding the weapon mounted there.
/// </summary>
public class ShipWeaponSpot : MonoBehaviour
{
    [SerializeField] private WeaponInstance mWeapon;

    private ShipWeaponClassOptions mClassOptions;
    private int mIndex;

    public void Init(ShipWeaponClassOptions classOptions, int index)
    {
        mClassOptions = classOptions;
        mIndex = index;
    }

    public WeaponInstance GetCurretWeapon()
    {
        return mWeapon;
    }

    public ShipWeaponClassOptions GetShipWeaponClassOptions()
    {
        return mClassOptions;
    }

    public int GetIndex()
    {
        return mIndex;
    }
}
