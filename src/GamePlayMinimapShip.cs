/*
 * Draws one minimap marker for a single ship. SetShip picks its icon and a colour by local player
 * or team, SetMinimapSize gives the scale, and Update places and turns the marker from the ship's
 * world transform. After OnShipDie the marker keeps the dead colour for 3 seconds, fades out over
 * the next second and then destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayMinimapShip : MonoBehaviour
{
    [SerializeField]
    private Color mPlayerColor;

    [SerializeField]
    private Color mPlayerTeamColor;

    [SerializeField]
    private Color mEnemyTeamColor;

    [SerializeField]
    private Color mDeadColor;

    private Ship mShip;
    private RectTransform mRectTransform;
    private Image mImage;
    private bool mIsDead = false;
    private float mDieTime;

    private float mMinimapSize;
    private float mMapSize;

    /// <summary>
    /// Starting ten seconds in the past makes the first Update reposition the marker at once
    /// instead of waiting a second.
    /// </summary>
    private float mLastUpdate = -10f;

    void Awake()
    {
        mRectTransform = this.GetComponent<RectTransform>();
        mImage = this.GetComponent<Image>();
    }

    void Start()
    {
        mMapSize = MapsManager.Instance.GetCurrentMapInstance().GetMapData().GetSize();
    }

    void Update()
    { 
        float time = Time.time;

        // Death timeline: with death at t = 10, nothing changes until 13. From 13 to 14
        // diffTimeNorm runs from 0 to 1, and the dead colour's alpha is scaled by one minus the
        // eased value. At 14 the object is destroyed.
        if (mIsDead && time - mDieTime > 3)
        {
            float diffTimeNorm = (time - mDieTime - 3) / 1;

            if (diffTimeNorm >= 1)
            {
                Destroy(this.gameObject);
                return;
            }

            mImage.color = new Color(mDeadColor.r, mDeadColor.g, mDeadColor.b, mDeadColor.a * (1 - Easing.Cubic.InOut(diffTimeNorm)));
        }

        // Position and rotation refresh at most once a second, so the marker moves in steps. This
        // also goes on while a dead marker fades.
        if (time - mLastUpdate > 1)
        {
            mLastUpdate = time;
            Vector3 shipPos = mShip.transform.position;
            Vector3 angles = mShip.transform.eulerAngles;

            float newX = (shipPos.x / mMapSize) * mMinimapSize;
            float newY = (shipPos.z / mMapSize) * mMinimapSize;

            // Keeps the whole icon inside the minimap: on a 200-pixel minimap the centre stays
            // within ±93 pixels, 7 pixels short of each edge.
            newX = Mathf.Clamp(newX, -mMinimapSize * 0.5f + 7, mMinimapSize * 0.5f - 7);
            newY = Mathf.Clamp(newY, -mMinimapSize * 0.5f + 7, mMinimapSize * 0.5f - 7);


            mRectTransform.anchoredPosition = new Vector2(newX, newY);
            // The yaw is negated for the UI z axis, and a fixed 90 degrees is added for every ship
            // icon.
            mRectTransform.localRotation = Quaternion.Euler(0, 0, -angles.y + 90);
        }
    }

    public void SetShip(Ship ship)
    {
        mShip = ship;
        ShipData shipData = mShip.GetShipData();

        mImage.sprite = ShipTypeMethods.GetIcon(shipData.GetShipType());

        // The local player check comes first, so the player's own ship gets mPlayerColor even
        // though it also has a team. A ship on neither team goes to CSLog.ThrowException.
        if (mShip.GetShipGamePlayData().IsLocalPlayer())
        {
            mImage.color = mPlayerColor;
        }
        else if (mShip.GetShipGamePlayData().GetTeam() == ShipTeam.PlayerTeam)
        {
            mImage.color = mPlayerTeamColor;
        }
        else if (mShip.GetShipGamePlayData().GetTeam() == ShipTeam.EnemyTeam)
        {
            mImage.color = mEnemyTeamColor;
        }
        else
        {
            CSLog.ThrowException("Wrong ship");
        }
    }

    public void SetMinimapSize(float size)
    {
        mMinimapSize = size;
    }

    public Ship GetShip()
    {
        return mShip;
    }

    // Called from GamePlayMinimap.cs
    public void OnShipDie()
    {
        mImage.color = mDeadColor;
        mIsDead = true;
        mDieTime = Time.time;
    }
}
