using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the name of the last player the local player killed.
/// </summary>
public class GamePlayKillIndicator : MonoBehaviour
{
    private static GamePlayKillIndicator sInstance;

    [SerializeField]
    private GameObject mContent;
    [SerializeField]
    private Text mName;

    public static GamePlayKillIndicator Instance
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

    public void OnKilled(ShipDieReason reason, Ship ship)
    {
        mName.text = ship.GetShipGamePlayData().GetPlayerName();
        mContent.SetActive(true);
    }
}
