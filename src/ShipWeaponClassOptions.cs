using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One weapon class of a ship (its type and spots); the index counts classes of the same type.
/// </summary>
[System.Serializable]
public class ShipWeaponClassOptions
{
    [SerializeField] private ShipWeaponType mWeaponType;
    [SerializeField] private List<ShipWeaponSpot> mSpots = new List<ShipWeaponSpot>();

    private ShipData mShipData;
    private int mIndex;

    public void Init(ShipData shipData, int index)
    {
        mShipData = shipData;
        mIndex = index;

        for (int i = 0; i < mSpots.Count; i++)
        {
            mSpots[i].Init(this, i);
        }
    }

    public ShipData GetShipData()
    {
        return mShipData;
    }

    public ShipWeaponType GetShipWeaponType()
    {
        return mWeaponType;
    }

    public int GetIndex()
    {
        return mIndex;
    }

    public int SpotsCount()
    {
        return mSpots.Count;
    }

    public ShipWeaponSpot GetSpot(int index)
    {
        return mSpots[index];
    }
}
