/*
 * Runs one battle scene from start to end and holds static settings that outlive the scene. Start
 * prepares durability, map and network, then spawns ships. OnShipsSpawned and OnCalibrationDone
 * move mState through Calibrating to Fighting, and the local player's death switches it to
 * Spectating. Update counts battle time, falls back to bots if an online room is lost, and ends
 * the battle on timeout or when a team has no ships alive. Each exit path tells the ships, UI and
 * camera the battle is over, stops music and applies statistics, then shows the level-end screen
 * or loads the main menu.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using MyUnityWrappers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlaySceneController : MonoBehaviour
{
    /// <summary>
    /// Awake sets this field and nothing here clears it, so Instance refers to the last instance
    /// that woke.
    /// </summary>
    private static GamePlaySceneController sInstance;
    /// <summary>
    /// The field is static, so an online flag set before the scene loads survives into it. Update
    /// clears the flag when an online room is lost.
    /// </summary>
    private static bool sIsOnline;
    /// <summary>
    /// Stays null until InitNextOfflineShips runs; OfflineShipsCount reports that case as -1.
    /// </summary>
    private static List< string > sNextOfflineShips;
    [SerializeField]
    private string[] mSoundtracks;
    [SerializeField]
    private AudioClip mLevelSuccessSound;
    [SerializeField]
    private AudioClip mLevelFailedSound;
    [SerializeField]
    private RectTransform mLevelEndParent;
    [SerializeField]
    private LevelEndScreenController mLevelEndScreenController;
    [SerializeField]
    private Transform miOSMusicButtonParent;
    [SerializeField]
    private GameObject miOSMusicButtonPrefab;
    [SerializeField]
    private GameObject miOSMusicPrefab;

    private GamePlayState mState;

    private float mBattleTimeElapsed;

    public static GamePlaySceneController Instance
    {
        get
        {
            return sInstance;
        }
    }

    public static void SetIsOnline( bool state )
    {
        sIsOnline = state;
    }

    public static bool IsOnline()
    {
        return sIsOnline;
    }

    /// <summary>
    /// Replaces any earlier list with count ship names drawn at random from Ships.sShipsName, so a
    /// name can appear more than once. A count of zero gives an empty list.
    /// </summary>
    public static void InitNextOfflineShips( int count, string playerShip )
    {
        sNextOfflineShips = new List< string >();

        for ( int i = 0; i < count; i++ )
        {
            int botShipIndex = MyMath.GetRandomInt( 0, Ships.sShipsName.Length - 1 );
            string botShip = Ships.sShipsName[ botShipIndex ];

            sNextOfflineShips.Add( botShip );
        }
    }

    public static int OfflineShipsCount()
    {
        if ( null == sNextOfflineShips )
        {
            return -1;
        }

        return sNextOfflineShips.Count;
    }

    /// <summary>
    /// There is no bounds or null check, so i must lie between 0 and OfflineShipsCount() - 1.
    /// </summary>
    public static string GetOfflineShip( int i )
    {
        return sNextOfflineShips[ i ];
    }

    private void Awake()
    {
        sInstance = this;
    }

    private void Start()
    {
        LoadingScreenSceneController.OnGamePlayEntered();

        MainMenuSceneController.sForcedGoToMenu = false;
        MainMenuSceneController.sNeedToShowAds = true;

        SavedData.Instance.SetAutoSaving( false );

        RenderSettings.fog = GameData.Instance.GetSettings().IsFogEnabled();

        string playerShip = PlayerShipsState.Instance.GetCurrentInUseShip();
        int playerShipDurability = PlayerShipsState.Instance.GetDurability( playerShip );
        // Each battle entered costs the in-use ship 25 durability, clamped at zero: 60 becomes 35,
        // and 10 becomes 0.
        PlayerShipsState.Instance.SetDurability( playerShip, Mathf.Max( 0, playerShipDurability - 25 ) );

        MapsManager mapsManager = MapsManager.Instance;
        // The map is instantiated first. When online, Photon's message queue is resumed next, just
        // before SpawnShips.
        mapsManager.InstantiateMap( mapsManager.GetCurrentMap(), mapsManager.GetCurrentWeather() );
        if ( sIsOnline )
        {
            PhotonNetwork.isMessageQueueRunning = true;
        }
        GamePlayShipsManager.Instance.SpawnShips();
    }

    private void Update()
    {
        // Losing the room mid-battle turns this into an offline game. The code logs the battle
        // seconds, disconnects if still connected, clears sIsOnline and starts the bots with true,
        // then skips the rest of the frame.
        if ( sIsOnline && GamePlayStateMethods.BattleGoesOn( mState ) )
        {
            if ( !PhotonNetwork.inRoom )
            {
                AnalyticsManager.Instance.OneParameterEvent( "gameplay_disconnect", "time", SecondsInBattle() );
                if ( PhotonNetwork.connectionState != ConnectionState.Disconnected )
                {
                    PhotonNetwork.Disconnect();
                }

                sIsOnline = false;

                GamePlayBotsController.Instance.Go( true );
                return;
            }
        }

        if ( GamePlayStateMethods.BattleGoesOn( mState ) )
        {
            // Time counts only in frames where BattleGoesOn holds for mState.
            mBattleTimeElapsed += Time.deltaTime;

            int playerTeamAlivePlayers = GamePlayShipsManager.Instance.TeamAlivePlayers( ShipTeam.PlayerTeam );
            int enemyTeamAlivePlayers = GamePlayShipsManager.Instance.TeamAlivePlayers( ShipTeam.EnemyTeam );

            // The product is zero when either team has no ships alive. The comparison lets ties
            // win: a timeout at 2 against 2, or both teams emptied at once, gives Victory, while 1
            // against 3 gives Defeat.
            if ( GetBattleSecondsRemained() <= 0 || ( playerTeamAlivePlayers * enemyTeamAlivePlayers == 0 ) )
            {
                mState = playerTeamAlivePlayers >= enemyTeamAlivePlayers ? GamePlayState.Victory : GamePlayState.Defeat;
                OnBattleFinished();
            }
        }
    }

    public void OnShipsSpawned()
    {
        // The state stays Calibrating until OnCalibrationDone moves it on to Fighting.
        mState = GamePlayState.Calibrating;
        GamePlayTiltCalibration.Instance.StartCalibration();
    }

    public void OnCalibrationDone( Vector3 calibratedState )
    {
        mState = GamePlayState.Fighting;
        // A soundtrack name is picked at random from mSoundtracks and loaded by name from
        // Resources under Sounds/Soundtracks, so mSoundtracks must not be empty.
        int soundtrackIndex = MyMath.GetRandomInt( 0, mSoundtracks.Length - 1 );
        AudioClip soundtrack = Resources.Load< AudioClip >( "Sounds/Soundtracks/" + mSoundtracks[ soundtrackIndex ] );
        Sound2DManager.Instance.PlayMusic( soundtrack );
        GamePlayCameraLook.Instance.StartOrbiting( calibratedState );

        // Offline, the bots start here with false. Online, they start only through the disconnect
        // fallback in Update, with true.
        if ( !sIsOnline )
        {
            GamePlayBotsController.Instance.Go( false );
        }

        // Unlike the other singletons called here, GamePlayArmedShipAiming.Instance is checked
        // before use.
        if ( GamePlayArmedShipAiming.Instance )
        {
            GamePlayArmedShipAiming.Instance.Show();
        }

        GamePlayMatchState.Instance.Init();
        GamePlayShipInfoIndicators.Instance.Show();

        GamePlayVoiceManager.Instance.OnBattleBegin();

        MapsManager mapsManager = MapsManager.Instance;
        GamePlayShipsManager shipsManager = GamePlayShipsManager.Instance;

        AnalyticsManager.Instance.FourParameterEvent( "gameplay_begin", "is_online", IsOnline(), "players_needed", mapsManager.PlayersNeeded( mapsManager.GetCurrentMap() ), "player_team_size", shipsManager.PlayerTeamShipsCount(), "enemy_team_size", shipsManager.EnemyTeamShipsCount() );
    }

    public void OnLocalPlayerShipDie()
    {
        // OnBattleEndForPlayer fixes the statistics time at the moment of death, even if the
        // battle itself goes on.
        mState = GamePlayState.Spectating;

        GamePlayInBattleUIsBridge.Instance.OnShipDie();
        GamePlaySpectator.Instance.StartSpectating();
        GamePlayCameraLook.Instance.StartSpectating();
        GamePlayMinimap.Instance.StartSpectating();

        if ( GamePlayAircraftCarrierShipWeaponsController.Instance )
        {
            GamePlayAircraftCarrierShipWeaponsController.Instance.OnPlayerShipDie();
        }

        GamePlayStatistics.Instance.OnBattleEndForPlayer();
        GamePlayStatistics.Instance.OnDie();
    }

    public void OnLocalPlayerKilledSomeone( ShipDieReason reason, Ship ship )
    {
        GamePlayKillIndicator.Instance.OnKilled( reason, ship );
        GamePlayVoiceManager.Instance.OnEnemyDestroyed();
    }

    public GamePlayState GetGamePlayState()
    {
        return mState;
    }

    public int GetBattleSecondsRemained()
    {
        // The battle lasts 900 seconds. SecondsInBattle truncates, so at 899.7 s elapsed it
        // reports 899 and 1 second remains.
        return Mathf.Max( 900 - SecondsInBattle(), 0 );
    }

    public int SecondsInBattle()
    {
        return ( int )mBattleTimeElapsed;
    }

    public void ForcedLeaveGame()
    {
        // A second call does nothing, so the teardown and scene push run only once. mState becomes
        // ForcedLeave only after the teardown calls.
        if ( mState == GamePlayState.ForcedLeave )
        {
            return;
        }

        if ( PhotonNetwork.inRoom )
        {
            PhotonNetwork.LeaveRoom();
        }

        GamePlayShipsManager.Instance.OnBattleFinished();
        GamePlayInBattleUIsBridge.Instance.OnBattleFinished();
        GamePlayCameraLook.Instance.OnBattleFinished();
        Sound2DManager.Instance.StopMusic();

        GamePlayStatistics.Instance.ApplyStatistics();

        mState = GamePlayState.ForcedLeave;

        // A forced leave reverses what Start set: it turns ads off and marks the next menu visit
        // as forced.
        MainMenuSceneController.sNeedToShowAds = false;
        MainMenuSceneController.sForcedGoToMenu = true;

        LoadingScreenSceneController.SetNextSceneToLoad( Scenes.MAIN_MENU_SCENE );
        // The disconnect is handed to PushScene as a callback rather than done here.
        MySceneManager.PushScene( Scenes.LOADING_SCREEN_SCENE, () =>
        {
            if ( PhotonNetwork.connectionState != ConnectionState.Disconnected )
            {
                PhotonNetwork.Disconnect();
            }
        });
    }

    public void LeaveGame()
    {
        if ( PhotonNetwork.inRoom )
        {
            PhotonNetwork.LeaveRoom();
        }

        GamePlayShipsManager.Instance.OnBattleFinished();
        GamePlayInBattleUIsBridge.Instance.OnBattleFinished();
        GamePlayCameraLook.Instance.OnBattleFinished();
        Sound2DManager.Instance.StopMusic();

        Ship playerShip = GamePlayShipsManager.Instance.GetPlayerShip();
        // Leaving while alive counts as a loss. One defeat and one death are written before
        // ApplyStatistics, which accepts only its first call, so this order matters.
        bool alive = ( playerShip.GetState() != ShipState.Dead );

        if ( alive )
        {
            GamePlayStatistics.Instance.GetStatisticsTeamPlay().mDefeats = 1;
            GamePlayStatistics.Instance.GetStatisticsSkill().mDeaths = 1;
            GamePlayStatistics.Instance.ApplyStatistics();

            mState = GamePlayState.LeaveBattle;
            LoadingScreenSceneController.SetNextSceneToLoad( Scenes.MAIN_MENU_SCENE );
            MySceneManager.PushScene( Scenes.LOADING_SCREEN_SCENE, () =>
            {
                if ( PhotonNetwork.connectionState != ConnectionState.Disconnected )
                {
                    PhotonNetwork.Disconnect();
                }
            });
        }
        else
        {
            // A player who already died keeps the death recorded by OnDie. They see the level-end
            // screen at once, without the one-second delay used after a normal finish.
            GamePlayStatistics.Instance.ApplyStatistics();

            mState = GamePlayState.LeaveSpectate;
            LevelEndScreenController levelEnd = Instantiate( mLevelEndScreenController );
            levelEnd.transform.SetParent( mLevelEndParent, false );
        }
    }

    /// <summary>
    /// Update calls this once, after setting mState to Victory or Defeat; that state picks the
    /// sound and the result recorded here.
    /// </summary>
    private void OnBattleFinished()
    {
        if ( PhotonNetwork.inRoom )
        {
            PhotonNetwork.LeaveRoom();
        }

        GamePlayShipsManager.Instance.OnBattleFinished();
        GamePlayInBattleUIsBridge.Instance.OnBattleFinished();
        GamePlayCameraLook.Instance.OnBattleFinished();
        Sound2DManager.Instance.StopMusic();

        FPSCalculator fpsCalculator = FPSCalculator.Instance;
        AnalyticsManager.Instance.ThreeParameterEvent( "gameplay_fps", "min", fpsCalculator.GetSceneMinFPS(), "max", fpsCalculator.GetSceneMaxFPS(), "avg", fpsCalculator.GetSceneAverageFPS() );

        // The result must be set before ApplyStatistics, which ignores every call after the first.
        if ( mState == GamePlayState.Victory )
        {
            Sound2DManager.Instance.PlaySFX( mLevelSuccessSound );
            GamePlayStatistics.Instance.GetStatisticsTeamPlay().mVictories = 1;
        }
        else
        {
            Sound2DManager.Instance.PlaySFX( mLevelFailedSound );
            GamePlayStatistics.Instance.GetStatisticsTeamPlay().mDefeats = 1;
        }

        GamePlayStatistics.Instance.ApplyStatistics();

        StartCoroutine( DelayedShowEndLevel() );
    }
    
    private IEnumerator DelayedShowEndLevel()
    {
        // The level-end screen is created one second after the battle finishes and parented under
        // mLevelEndParent.
        yield return new WaitForSeconds( 1.0f );

        LevelEndScreenController levelEnd = Instantiate( mLevelEndScreenController );
        levelEnd.transform.SetParent( mLevelEndParent, false );
    }
}
