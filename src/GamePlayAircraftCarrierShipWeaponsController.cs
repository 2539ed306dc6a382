using UnityEngine;

/// <summary>
/// Carrier weapon controls; hidden when the player's ship dies.
/// </summary>
public class GamePlayAircraftCarrierShipWeaponsController : MonoBehaviour
{
    private static GamePlayAircraftCarrierShipWeaponsController sInstance;

    [SerializeField]
    private GameObject mContent;

    public static GamePlayAircraftCarrierShipWeaponsController Instance
    {
        get
        {
            return sInstance;
        }
    }

    void Awake()
    {
        sInstance = this;
    }

    public void OnPlayerShipDie()
    {
        mContent.SetActive(false);
    }
}
