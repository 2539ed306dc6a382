/*
 * Keeps a minimap UI in step with the match. Start shows the current map's thumbnail.
 * OnShipSpawned adds one GamePlayMinimapShip marker per ship under the mShips container, and
 * OnShipDie passes the death to the matching marker, which then fades out on its own.
 * StartSpectating moves the panel to the bottom-right corner and turns on a camera marker, which
 * Update then moves each frame from the world camera's position and yaw.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayMinimap : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Instance is null until this component has woken, and afterwards it points
    /// at the last one to wake.
    /// </summary>
    private static GamePlayMinimap sInstance;

    [SerializeField]
    private RawImage mMapThumbnail;

    [SerializeField]
    private RectTransform mShips;

    [SerializeField]
    private GamePlayMinimapShip mGamePlayMinimapShipPrefab;

    [SerializeField]
    private RectTransform mCameraIcon;

    private bool mSpectating = false;

    public static GamePlayMinimap Instance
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

    void Start()
    {

        MapsManager mapsManager = MapsManager.Instance;
        mMapThumbnail.texture = mapsManager.GetMapThumbnail(mapsManager.GetCurrentMap());
        mCameraIcon.gameObject.SetActive(false);
    }

    void Update()
    {
        if (mSpectating)
        {
            float mapSize = MapsManager.Instance.GetCurrentMapInstance().GetMapData().GetSize();
            float minimapSize = mShips.rect.width;

            Camera cam = GamePlayGlobalData.Instance.GetWorldCamera();
            Vector3 cameraPos = cam.transform.position;
            Vector3 angles = cam.transform.eulerAngles;

            // World x and z map linearly onto minimap pixels around the centre. With a 2000-unit
            // map and a 200-pixel minimap, a camera at x = 500 lands 50 pixels right of centre.
            // Unlike the ship markers, no clamp is applied here.
            float newX = (cameraPos.x / mapSize) * minimapSize;
            float newY =  (cameraPos.z / mapSize) * minimapSize;

            mCameraIcon.anchoredPosition = new Vector2(newX, newY);
            // The yaw is negated because world yaw turns clockwise seen from above, while a UI z
            // rotation turns counterclockwise.
            mCameraIcon.localRotation = Quaternion.Euler(0, 0, -angles.y);
        }
    }

    public void OnShipSpawned(Ship ship)
    {
        GamePlayMinimapShip minimapShip = Instantiate(mGamePlayMinimapShipPrefab);
        minimapShip.transform.SetParent(mShips, false);

        minimapShip.SetShip(ship);
        // The marker scales positions by this width, so it must be passed in before the marker's
        // first Update.
        minimapShip.SetMinimapSize(mShips.rect.width);

        // Later siblings draw on top in a UI hierarchy. The local player's marker therefore sits
        // above all others, and every other ship goes beneath the existing markers.
        if (ship.GetShipGamePlayData().IsLocalPlayer())
        {
            minimapShip.transform.SetAsLastSibling();
        }
        else
        {
            minimapShip.transform.SetAsFirstSibling();
        }
    }

    public void OnShipDie(Ship ship)
    {
        // Only the first marker bound to this ship is notified, because the loop returns at once.
        foreach (Transform shipTransform in mShips)
        {
            GamePlayMinimapShip minimapShip = shipTransform.GetComponent<GamePlayMinimapShip>();
            if (minimapShip.GetShip() == ship)
            {
                minimapShip.OnShipDie();
                return;
            }
        }
    }

    public void StartSpectating()
    {
        RectTransform rect = this.GetComponent<RectTransform>();
        // Putting the pivot and both anchors at the bottom-right corner pins the panel there, 5
        // pixels in from each edge.
        rect.pivot = new Vector2(1, 0);
        rect.anchorMax = new Vector2(1, 0);
        rect.anchorMin = new Vector2(1, 0);
        rect.anchoredPosition = new Vector2(-5, 5);

        mCameraIcon.gameObject.SetActive(true);

        mSpectating = true;
    }
}
