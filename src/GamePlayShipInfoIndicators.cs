using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ship info indicators, shown while the player fights: a marker over every other ship with its
/// player name and HP, hidden while the ship is behind the camera or dead.
/// </summary>
public class GamePlayShipInfoIndicators : MonoBehaviour
{
    private static GamePlayShipInfoIndicators sInstance;

    [SerializeField]
    private GameObject mContent;

    // Its first child is the name Text, its second the HP Text.
    [SerializeField]
    private RectTransform mIndicatorPrefab;

    private Dictionary<Ship, RectTransform> mIndicators = new Dictionary<Ship, RectTransform>();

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
        GamePlayShipsManager shipsManager = GamePlayShipsManager.Instance;
        Camera worldCamera = GamePlayGlobalData.Instance.GetWorldCamera();
        Rect rect = ((RectTransform)mContent.transform).rect;
        for (int i = 0; i < shipsManager.ShipsCount(); i++)
        {
            Ship ship = shipsManager.GetShip(i);
            if (ship.GetShipGamePlayData().IsLocalPlayer())
            {
                continue;
            }
            RectTransform indicator;
            if (!mIndicators.TryGetValue(ship, out indicator))
            {
                indicator = Instantiate(mIndicatorPrefab);
                indicator.SetParent(mContent.transform, false);
                indicator.GetChild(0).GetComponent<Text>().text = ship.GetShipGamePlayData().GetPlayerName();
                mIndicators[ship] = indicator;
            }
            Vector3 viewportPosition = worldCamera.WorldToViewportPoint(ship.transform.position);
            indicator.gameObject.SetActive(viewportPosition.z > 0.0f && ship.GetState() == ShipState.Fighting);
            // Viewport coordinates scaled by the content size, as the damage floating points do.
            indicator.anchoredPosition = new Vector2(viewportPosition.x * rect.width, viewportPosition.y * rect.height);
            indicator.GetChild(1).GetComponent<Text>().text = ship.GetCurrentHP() + " / " + ship.GetTotalHP();
        }
    }
}
