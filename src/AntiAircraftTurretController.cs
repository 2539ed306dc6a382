using UnityEngine;

/// <summary>
/// Points an anti-aircraft gun at the first enemy warplane its ship's radar has in range.
/// </summary>
public class AntiAircraftTurretController : MonoBehaviour {

    [SerializeField] private AirSpaceRadar mRadar;

    public void ManualUpdate() {
        transform.rotation = Quaternion.LookRotation(mRadar.GetEnemyInRange(0).transform.position - transform.position, Vector3.up);
    }

}
