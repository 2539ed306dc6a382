using UnityEngine;

/// <summary>
/// Aiming overlay of the player's armed ship, shown while the player fights.
/// </summary>
public class GamePlayArmedShipAiming : MonoBehaviour
{
    private static GamePlayArmedShipAiming sInstance;

    [SerializeField]
    private GameObject mContent;

    public static GamePlayArmedShipAiming Instance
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

    public void Show()
    {
        mContent.SetActive(true);
    }

    public void Hide()
    {
        mContent.SetActive(false);
    }

    public void ManualUpdate()
    {
    }
}
