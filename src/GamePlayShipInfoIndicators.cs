using UnityEngine;

/// <summary>
/// Ship info indicators, shown while the player fights.
/// </summary>
public class GamePlayShipInfoIndicators : MonoBehaviour
{
    private static GamePlayShipInfoIndicators sInstance;

    [SerializeField]
    private GameObject mContent;

    public static GamePlayShipInfoIndicators Instance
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
