using UnityEngine;

/// <summary>
/// Speed (units per second), range (units) and damage of a launcher's torpedoes.
/// </summary>
[System.Serializable]
public class TorpedoInstanceLevel {

    [SerializeField] private float mSpeed;
    [SerializeField] private float mRange;
    [SerializeField] private int mDamage;

    public float GetSpeed() {
        return mSpeed;
    }

    public float GetRange() {
        return mRange;
    }

    public int GetDamage() {
        return mDamage;
    }

}
