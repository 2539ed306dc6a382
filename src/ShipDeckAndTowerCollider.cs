using UnityEngine;

/// <summary>
/// The deck and tower collider (layer ShipDeckAndTowerCollider) of a ship; forwards shell hits to it.
/// </summary>
public class ShipDeckAndTowerCollider : MonoBehaviour
{
    [SerializeField] private Ship mShip;

    public Ship GetShip()
    {
        return mShip;
    }

    public void OnProjectileHit(Ship owner, ShellType shellType, float damageMultiplier, ShipWeaponType weaponType, int classIndex, int turretIndex, Vector3 hitPoint)
    {
        mShip.OnProjectileHit(owner, shellType, damageMultiplier, weaponType, classIndex, turretIndex, hitPoint);
    }
}
