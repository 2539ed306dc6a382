using UnityEngine;

/// <summary>
/// A torpedo in flight, moved by GamePlayTorpedoesManager.
/// </summary>
public class Torpedo {

    public Ship mOwnerShip;
    public Vector3 mPosition;
    public Vector3 mDirection;
    public float mSpeed;
    public float mRange;
    public int mDamage;
    public float mDistanceTraveled;

}
