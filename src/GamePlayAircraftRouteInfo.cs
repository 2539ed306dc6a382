using UnityEngine;

/// <summary>
/// Aircraft route info, shown while the camera places a carrier route.
/// </summary>
public class GamePlayAircraftRouteInfo : MonoBehaviour
{
    private static GamePlayAircraftRouteInfo sInstance;

    [SerializeField]
    private GameObject mContent;

    public static GamePlayAircraftRouteInfo Instance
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

    public void ManualUpdate()
    {
        mContent.SetActive(GamePlayCameraLook.Instance.GetCurrentZoom() == CameraZoom.CARRIER_ROUTE_PLACING);
    }
}
