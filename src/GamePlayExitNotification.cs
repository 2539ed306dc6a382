/*
 * Runs an exit panel that fades in when Show is called and fades out after any of the trigger
 * methods. Show hides the aiming and ship indicators, and the fight and spectate triggers bring
 * them back. Surrender and to-menu send an analytics event and leave the game. Update only runs
 * while mUpdateActive is set, picks the in-battle or end-battle content by whether the player ship
 * is dead, and lets Escape close the panel.
 */
using UnityEngine;

public class GamePlayExitNotification : MonoBehaviour
{
    private static GamePlayExitNotification sInstance;

    [SerializeField]
    private GameObject mContent;
	[SerializeField]
	private CanvasGroup mContentCanvasGroup;
	[SerializeField]
	private GameObject mInBattleState;
	[SerializeField]
	private GameObject mEndBattleState;

	/// <summary>
	/// mVisible is the fade target, mUpdateActive stays set until a fade-out reaches zero, and
	/// mFading blocks Escape while alpha is still moving.
	/// </summary>
	private bool mVisible;
	private bool mUpdateActive;
	private bool mFading;
	

    public static GamePlayExitNotification Instance
    {
        get
        {
            return sInstance;
        }
    }

    private void Awake()
    {
        sInstance = this;
        mContent.SetActive(false);
    }

    private void Update()
    {
        if (!mUpdateActive)
        {
            return;
        }

		if (mVisible)
		{
			mContent.SetActive(true);
			// Alpha moves five units per second, so a full fade in or out takes about 0.2 seconds.
			mContentCanvasGroup.alpha += Time.deltaTime * 5;

			if (mContentCanvasGroup.alpha >= 1.0f)
			{
				mFading = false;
			}
		}
		else
		{
			mContentCanvasGroup.alpha -= Time.deltaTime * 5;

			if (mContentCanvasGroup.alpha <= 0.0f)
			{
				mFading = false;
				mUpdateActive = false;
				// Once the content has fully faded out it is deactivated, and Update stays idle
				// until the next Show.
				mContent.SetActive(false);
				return;
			}
		}

		
        Ship playerShip = GamePlayShipsManager.Instance.GetPlayerShip();

        if (playerShip != null)
        {
            bool isShipDead = playerShip.GetState() == ShipState.Dead;
			mInBattleState.SetActive(!isShipDead);
			mEndBattleState.SetActive(isShipDead);

			// Escape is ignored while any popup is open or a fade is running, so it cannot toggle
			// the panel halfway through a fade.
			if ((Input.GetKeyDown(KeyCode.Escape)) &&
				(PopupsManager.Instance.ActivePopups() == 0) &&
				(!IsFading()))
			{
				if (isShipDead)
				{
					OnSpectateTriggered();
				}
				else
				{
					OnFightTriggered();
				}
			}
        }
        else
        {
			mInBattleState.SetActive(false);
			mEndBattleState.SetActive(true);
        }
    }

	public bool IsFading()
	{
		return mFading;
	}

	public void Show()
	{
		mVisible = true;
        mUpdateActive = true;
		mFading = true;
		mContentCanvasGroup.alpha = 0.0f;
		// Running Update right away activates the content and sets the right state object in the
		// same frame.
		Update();

		if (GamePlayArmedShipAiming.Instance)
		{
			GamePlayArmedShipAiming.Instance.Hide();
		}

		GamePlayShipInfoIndicators.Instance.Hide();
	}

    public void OnSurrenderTriggered()
    {
        GamePlayShipsManager gameplayManager = GamePlayShipsManager.Instance;
        AnalyticsManager.Instance.FourParameterEvent("surrender", 
                                                     "is_online", GamePlaySceneController.IsOnline(),
                                                     "time_in_battle", GamePlaySceneController.Instance.SecondsInBattle(),
                                                     "player_team_size", gameplayManager.PlayerTeamShipsCount(),
                                                     "enemy_team_size", gameplayManager.EnemyTeamShipsCount());
        GamePlaySceneController.Instance.LeaveGame();
		mVisible = false;
        mFading = true;
	}

	public void OnFightTriggered()
	{
		mVisible = false;
		mFading = true;

		if (GamePlayArmedShipAiming.Instance)
		{
			GamePlayArmedShipAiming.Instance.Show();
		}

		GamePlayShipInfoIndicators.Instance.Show();
	}

	public void OnToMenuTriggered()
	{
		GamePlayShipsManager gameplayManager = GamePlayShipsManager.Instance;
		AnalyticsManager.Instance.FourParameterEvent("end_spectate", 
													 "is_online", GamePlaySceneController.IsOnline(),
													 "time_in_battle", GamePlaySceneController.Instance.SecondsInBattle(),
													 "player_team_size", gameplayManager.PlayerTeamShipsCount(),
													 "enemy_team_size", gameplayManager.EnemyTeamShipsCount());
		GamePlaySceneController.Instance.LeaveGame();

		mVisible = false;
		mFading = true;
	}

	/// <summary>
	/// Same steps as OnFightTriggered; Escape chooses this one when the player ship is dead.
	/// </summary>
	public void OnSpectateTriggered()
	{
		mVisible = false;
		mFading = true;

		if (GamePlayArmedShipAiming.Instance)
		{
			GamePlayArmedShipAiming.Instance.Show();
		}

		GamePlayShipInfoIndicators.Instance.Show();
	}
}
