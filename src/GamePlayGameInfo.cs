/*
 * Keeps the battle header texts current: remaining time, alive ships per team, and the player's
 * damage and kills. Update reads each value every frame but only rewrites a text when its value
 * differs from the cached one. Holding the panel shows the match state view until release. The
 * first press turns off the glowing background for good through saved data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayGameInfo : MonoBehaviour 
{
    private static GamePlayGameInfo sInstance;

	[SerializeField]
	private GameObject mGlowingBg;
	[SerializeField]
    private Text mTimer;
    [SerializeField]
    private Text mPlayerTeamSize;
    [SerializeField]
    private Text mEnemyTeamSize;
    [SerializeField]
    private Text mDamage;
    [SerializeField]
    private Text mKills;
    [SerializeField]
    private Transform mPlayerTeamShipsIconParent;
    [SerializeField]
    private Transform mEnemyTeamShipsIconParent;
    [SerializeField]
    private GamePlayShipTypeIcon mGamePlayShipTypeIconPrefab;
	[SerializeField]
	private GamePlayMatchState mGamePlayMatchState;

    /// <summary>
    /// int.MaxValue acts as a value never seen, so the first Update writes every text.
    /// </summary>
    private int mLastTimer = int.MaxValue;
    private int mLastPlayerTeamSize = int.MaxValue;
    private int mLastEnemyTeamSize = int.MaxValue;
    private int mLastDamage = int.MaxValue;
    private int mLastKills = int.MaxValue;

    public static GamePlayGameInfo Instance
    {
        get
        {
            return sInstance;
        }
    }

    private void Awake()
    {
        sInstance = this;
    }

    private void Start()
    {
		mGlowingBg.SetActive(!SavedData.Instance.GetBool(SaveKeys.GetGamePlayGameInfoGlowingDisabled(), false));

        mDamage.text = "0";
        mKills.text = "0";
    }

    private void Update()
    {
        int secondsRemained = GamePlaySceneController.Instance.GetBattleSecondsRemained();
        if (secondsRemained != mLastTimer)
        {
            mLastTimer = secondsRemained;
            // The seconds are wrapped in a TimeSpan for formatting; for example, 125 becomes two
            // minutes five seconds.
            TimeSpan span = new TimeSpan(0, 0, mLastTimer);
            mTimer.text = StringUtils.GetFormatedTimeSpan(span);
        }

        // Counts come from alive players, so they drop as ships die.
        int playerTeamSize = GamePlayShipsManager.Instance.TeamAlivePlayers(ShipTeam.PlayerTeam);
        if (playerTeamSize != mLastPlayerTeamSize)
        {
            mLastPlayerTeamSize = playerTeamSize;
            mPlayerTeamSize.text = mLastPlayerTeamSize.ToString();
        }

        int enemyTeamSize = GamePlayShipsManager.Instance.TeamAlivePlayers(ShipTeam.EnemyTeam);
        if (enemyTeamSize != mLastEnemyTeamSize)
        {
            mLastEnemyTeamSize = enemyTeamSize;
            mEnemyTeamSize.text = mLastEnemyTeamSize.ToString();
        }

        Ship playerShip = GamePlayShipsManager.Instance.GetPlayerShip();
        // Without a player ship, the damage and kill texts keep their last values, starting from
        // the zeros set in Start.
        if (playerShip != null)
        {
            int damage = playerShip.GetShipGamePlayData().GetDamageDone();
            if (damage != mLastDamage)
            {
                mLastDamage = damage;
                mDamage.text = StringUtils.GetFormatedInt(mLastDamage);
            }

            int kills = playerShip.GetShipGamePlayData().KilledShips();
            if (kills != mLastKills)
            {
                mLastKills = kills;
                mKills.text = mLastKills.ToString();
            }
        }
    }

	public void OnPointerDown()
	{
		mGamePlayMatchState.Show();

		// The flag is saved, so Start hides the glow in later battles too.
		SavedData.Instance.SetBool(SaveKeys.GetGamePlayGameInfoGlowingDisabled(), true);
		mGlowingBg.SetActive(false);
	}

	public void OnPointerUp()
	{
		mGamePlayMatchState.Hide();
	}
}
