/*
 * Shows one kill-feed line, either a kill with killer, victim and weapon icon, or a ship leaving
 * the battle. The line fades out between ten and eleven seconds after it appears. The indicator
 * instantiates it, parents it, and then calls OnShipKilled or OnShipLeaveBattle. Each of those
 * ends with CommonInit, which snaps the line into place and records its birth time. Update slides
 * the line toward a slot given by its sibling index, so lines move up as older siblings are
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayFragMessage : MonoBehaviour
{
    [SerializeField]
    private Text mKiller;
    [SerializeField]
    private Text mKilled;
    [SerializeField]
    private GameObject mWeaponIconObject;
    [SerializeField]
    private GameObject mLeaveIconObject;
	[SerializeField]
	private Image mWeaponIconShadow;
    [SerializeField]
    private Image mWeaponIcon;
    [SerializeField]
    private Sprite mMainGunWeaponSprite;
    [SerializeField]
    private Sprite mAntiShipSecondGunSprite;
    [SerializeField]
    private Sprite mTorpedoSprite;
    [SerializeField]
    private Sprite mBombSprite;
    [SerializeField]
    private Sprite mFireSprite;
    [SerializeField]
    private Sprite mFloodSprite;
    [SerializeField]
    private Color mPlayerColor;
    [SerializeField]
    private Color mPlayerTeamColor;
    [SerializeField]
    private Color mEnemyTeamColor;

    private RectTransform mRectTransform;
	private RectTransform mIconRectTransform;
	private RectTransform mIconShadowRectTransform;
    private CanvasGroup mCanvasGroup;
    private float mBirthTime;

    private void Awake()
    {
        mRectTransform = GetComponent<RectTransform>();
        mCanvasGroup = GetComponent<CanvasGroup>();
        mIconRectTransform = mWeaponIcon.GetComponent<RectTransform>();
        mIconShadowRectTransform = mWeaponIconShadow.GetComponent<RectTransform>();
    }

    private void Update()
    {
        // Lines stack downward with negative y, so y is negated into a positive offset, lerped
        // toward index times sMessageHeight, and negated back. For example, index 2 targets -40.
        float currentY = mRectTransform.anchoredPosition.y;
        float predictedY = GamePlayFragsIndicator.sMessageHeight * transform.GetSiblingIndex();

        mRectTransform.anchoredPosition = new Vector2(0.0f, -Mathf.Lerp(-currentY,
                                                                         predictedY,
                                                                         Time.deltaTime * 4.0f));

        // Lines stay fully opaque for ten seconds and then fade over one. At 10.5 seconds the
        // value is 0.5 and alpha is 0.5, and at 11 seconds the line is destroyed.
        float elapsedTimePercent = Mathf.Clamp01((Time.time - mBirthTime - 10.0f) / 1.0f);

        if (elapsedTimePercent >= 1.0f)
        {
            Destroy(gameObject);
            return;
        }

        mCanvasGroup.alpha = 1.0f - elapsedTimePercent;
    }

    public void OnShipLeaveBattle(Ship ship)
    {
        mLeaveIconObject.SetActive(true);
        // A leave line has no killer, so only the victim name and the leave icon are shown.
        mKiller.gameObject.SetActive(false);
        mKilled.text = ship.GetShipGamePlayData().GetPlayerName();
        mKilled.color = GetShipColor(ship);

        CommonInit();
    }

    public void OnShipKilled(Ship killer, Ship killed, GamePlayFragWeapon weapon)
    {
        mWeaponIconObject.SetActive(true);
        mKiller.text = killer.GetShipGamePlayData().GetPlayerName();
        mKiller.color = GetShipColor(killer);

        mKilled.text = killed.GetShipGamePlayData().GetPlayerName();
        mKilled.color = GetShipColor(killed);

		// Gun, torpedo and bomb icons are turned by -90 degrees, while fire and flood icons keep
		// angle zero.
		Sprite icon = null;
		float angle = 0.0f;

		if (weapon == GamePlayFragWeapon.MainGuns)
        {
            icon = mMainGunWeaponSprite;
			angle = -90.0f;
        }
		else if (weapon == GamePlayFragWeapon.AntiShipSecondGuns)
        {
			icon = mAntiShipSecondGunSprite;
			angle = -90.0f;
        }
		else if (weapon == GamePlayFragWeapon.Torpedo)
        {
			icon = mTorpedoSprite;
			angle = -90.0f;
        }
		else if (weapon == GamePlayFragWeapon.Bomb)
        {
			icon = mBombSprite;
			angle = -90.0f;
        }
		else if (weapon == GamePlayFragWeapon.Fire)
        {
			icon = mFireSprite;
        }
		else if (weapon == GamePlayFragWeapon.Flood)
        {
			icon = mFloodSprite;
        }
        else
        {
            CSLog.ThrowException("Unknown weapon:" + weapon);
        }

        mWeaponIcon.sprite = mWeaponIconShadow.sprite = icon;
		mIconRectTransform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);
		mIconShadowRectTransform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);

		CommonInit();
    }

    private void CommonInit()
    {
		// Snapping to the slot at once keeps a new line from sliding in from its prefab position.
		// The sibling index is only right because the parent was set before this call.
		float predictedY = GamePlayFragsIndicator.sMessageHeight * transform.GetSiblingIndex();
		mRectTransform.anchoredPosition = new Vector2(0.0f, -predictedY);
		mBirthTime = Time.time;
    }

    private Color GetShipColor(Ship ship)
    {
        // A local player ship gets mPlayerColor whatever its team; other ships are coloured by
        // team.
        if (ship.GetShipGamePlayData().IsLocalPlayer())
        {
            return mPlayerColor;
        }

        ShipTeam team = ship.GetShipGamePlayData().GetTeam();

        if (team == ShipTeam.PlayerTeam)
        {
            return mPlayerTeamColor;
        }
        
        if (team == ShipTeam.EnemyTeam)
        {
            return mEnemyTeamColor;
        }

        CSLog.ThrowException("Unexpected ship");
        return Color.black;
    }
}
