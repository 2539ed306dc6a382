/*
 * Holds a ship prefab's fixed stats and its list of weapon classes; Awake numbers each class among
 * the classes of its own weapon type, and each class then numbers its spots. Lookups filter the
 * whole list by type on every call, so an index is a position within one type, not within
 * mWeaponClasses; e.g. with classes [MainGun, SecondGun, MainGun], MainGun index 1 is the third
 * entry.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// A ship prefab's fixed data: name, type, HP, unlock level, camera box and zoom, and its weapon classes with their spots.
/// </summary>
public class ShipData : MonoBehaviour
{
    [SerializeField] private string mName;
    [SerializeField] private ShipType mShipType;
    [SerializeField] private int mHP;
    [SerializeField] private int mMinimumLevelToUnlock;
    [SerializeField] private Vector3 mCameraBox;
    [SerializeField] private float mCameraZoom;
    [SerializeField] private List<ShipWeaponClassOptions> mWeaponClasses = new List<ShipWeaponClassOptions>();

    private void Awake()
    {
        // Indices restart at 0 for each weapon type, matching the filtered lookups below.
        foreach (ShipWeaponType type in System.Enum.GetValues(typeof(ShipWeaponType)))
        {
            for (int i = 0; i < WeaponClassOptionsCount(type); i++)
            {
                GetWeaponClassOptions(type, i).Init(this, i);
            }
        }
    }

    public Ship GetShip()
    {
        return GetComponent<Ship>();
    }

    public ShipType GetShipType()
    {
        return mShipType;
    }

    public int GetHP()
    {
        return mHP;
    }

    public int GetMinimumLevelToUnlock()
    {
        return mMinimumLevelToUnlock;
    }

    public string GetTranslatedFullName()
    {
        // The localization key is "Ship_" plus the name, e.g. "Ship_Cruiser".
        return LanguageManager.Instance.GetTextValue("Ship_" + mName);
    }

    public Vector3 GetCameraBox()
    {
        return mCameraBox;
    }

    public float GetCameraZoom()
    {
        return mCameraZoom;
    }

    public int WeaponClassOptionsCount(ShipWeaponType type)
    {
        return mWeaponClasses.FindAll(c => c.GetShipWeaponType() == type).Count;
    }

    public ShipWeaponClassOptions GetWeaponClassOptions(ShipWeaponType type, int index)
    {
        // An index not below WeaponClassOptionsCount(type) throws ArgumentOutOfRangeException.
        return mWeaponClasses.FindAll(c => c.GetShipWeaponType() == type)[index];
    }

    /// <summary>
    /// The current weapon of every spot of every class of the type.
    /// </summary>
    public List<T> GetWeapons<T>(ShipWeaponType type) where T : WeaponInstance
    {
        List<T> weapons = new List<T>();
        for (int i = 0; i < WeaponClassOptionsCount(type); i++)
        {
            ShipWeaponClassOptions classOptions = GetWeaponClassOptions(type, i);
            for (int j = 0; j < classOptions.SpotsCount(); j++)
            {
                // The cast throws InvalidCastException when a spot's weapon is not a T.
                weapons.Add((T)classOptions.GetSpot(j).GetCurretWeapon());
            }
        }
        return weapons;
    }
}
