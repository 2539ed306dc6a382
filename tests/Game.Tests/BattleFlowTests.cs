/*
 * Drives whole battles through the game's controller singletons. It checks the state machine
 * through calibration, fighting, spectating, leaving and the end screen, and what each path saves,
 * logs and queues as the next scene. Every battle goes through Battle: it resets the scenes, lets
 * a callback seed saved data or network flags, starts the battle and steps a chosen number of
 * frames. Helpers read private fields by name through EngineHost.Get and reflection. Tests share
 * static singletons and saved data, and the assembly setting turns off parallel test runs so
 * battles never overlap.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BattleFlowTests
{
	/// <summary>
	/// Both properties re-read Instance on each access, so after a reset they return the new
	/// scene's singletons rather than ones kept from an earlier battle.
	/// </summary>
	private static GamePlaySceneController Game { get { return GamePlaySceneController.Instance; } }
	private static GamePlayShipsManager Fleet { get { return GamePlayShipsManager.Instance; } }

	/// <summary>
	/// Setup in before runs after the reset but before StartBattle, so the values it writes are
	/// what the battle reads at start; frames = 0 leaves the battle unstepped, as the time-limit
	/// test needs.
	/// </summary>
	private static void Battle(Action before = null, int frames = 3)
	{
		TestScenes.Reset();
		if (before != null) before();
		Program.StartBattle();
		EngineHost.RunFrames(frames);
	}

	/// <summary>
	/// Sets the controller's online flag and the PhotonNetwork room and connection fields together;
	/// later tests check that leaving or losing the room clears them.
	/// </summary>
	private static void Online() { GamePlaySceneController.SetIsOnline(true); PhotonNetwork.inRoom = true; PhotonNetwork.connectionState = ConnectionState.Connected; }

	private static void Is(GamePlayState state) { Assert.Equal(state, Game.GetGamePlayState()); }
	/// <summary>
	/// Credits the hit to an opponent: the player for an enemy-team ship, otherwise enemy-team ship
	/// 0. The tests treat a 1000000 main-gun hit as destroying the ship.
	/// </summary>
	private static void Kill(Ship ship)
	{
		ship.OnHit(ship.GetShipGamePlayData().GetTeam() == ShipTeam.EnemyTeam ? Fleet.GetPlayerShip() : Fleet.GetEnemyTeamShip(0), ShipWeaponType.MainGun, 1000000, Vector3.zero);
	}

	/// <summary>
	/// Reads the stored int under GetStatistics("Statistics" + record, field), so Saved("TeamPlay",
	/// "mDefeats") uses the key for "StatisticsTeamPlay" and "mDefeats", with 0 as the default.
	/// </summary>
	private static int Saved(string record, string field) { return SavedData.Instance.GetInt(SaveKeys.GetStatistics("Statistics" + record, field), 0); }
	/// <summary>
	/// Reads the private static sNextSceneToLoad by reflection; null means no scene is queued.
	/// </summary>
	private static string NextScene() { return (string)typeof(LoadingScreenSceneController).GetField("sNextSceneToLoad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null); }
	/// <summary>
	/// Counts analytics entries by prefix, so parameters written after the event name do not affect
	/// the count.
	/// </summary>
	private static int Events(string name) { return AnalyticsManager.Instance.Events.Count(e => e.StartsWith(name)); }

	/// <summary>
	/// A UI counts as shown when its mContent object is active, not when the component itself is
	/// enabled.
	/// </summary>
	private static bool Shown(object ui) { return EngineHost.Get<GameObject>(ui, "mContent").activeSelf; }
	private static AudioSource Audio(string field) { return EngineHost.Get<AudioSource>(Sound2DManager.Instance, field); }

	/// <summary>
	/// Checks ships 0..5: ship 0, the player, never has a GamePlayBot, and ships 1..5 have one
	/// exactly when on is true.
	/// </summary>
	private static void Bots(bool on) { for (int i = 0; i < 6; i++) Assert.Equal(on && i > 0, Fleet.GetShip(i).GetComponent<GamePlayBot>() != null); }

	private static string EndScreen()
	{
		var parent = EngineHost.Get<RectTransform>(Game, "mLevelEndParent");
		// Null until a level-end screen exists under mLevelEndParent; otherwise the text of the
		// first child's mResult label.
		return parent.childCount == 0 ? null : EngineHost.Get<Text>(parent.GetChild(0).GetComponent<LevelEndScreenController>(), "mResult").text;
	}

	/// <summary>
	/// With frames = 1 the battle is still calibrating. Durability 100 drops to 75, while 10 drops
	/// to 0, so the start cost never takes it below zero.
	/// </summary>
	[Theory]
	[InlineData(100, true, 75)]
	[InlineData(10, false, 0)]
	public void Start_CalibratesThenFights(int durability, bool fog, int left)
	{
		var ship = Ships.sShipsName[0];
		var tilt = new Vector3(0, -0.6f, -0.8f);
		Battle(() =>
		{
			PlayerShipsState.Instance.SetDurability(ship, durability);
			SavedData.Instance.SetBool(SaveKeys.GetFogEnabled(), fog);
			SavedData.Instance.SetInt(SaveKeys.GetLanguage(), (int)Language.RU);
			// Start is expected to clear this queued scene and to flip both menu flags, as checked
			// right after the first frame.
			LoadingScreenSceneController.SetNextSceneToLoad("X");
			MainMenuSceneController.sForcedGoToMenu = true;
			MainMenuSceneController.sNeedToShowAds = false;
			// The tilt set before start is what calibration stores in mCalibratedState once the
			// next frame moves the state to Fighting.
			EngineHost.SetAcceleration(tilt);
		}, 1);
		Is(GamePlayState.Calibrating);
		Assert.Null(NextScene());
		Assert.True(!MainMenuSceneController.sForcedGoToMenu && MainMenuSceneController.sNeedToShowAds);
		Assert.False(EngineHost.Get<bool>(SavedData.Instance, "mAutoSaving"));
		Assert.Equal(fog, RenderSettings.fog);
		Assert.Equal(left, PlayerShipsState.Instance.GetDurability(ship));
		EngineHost.RunFrame();
		Is(GamePlayState.Fighting);
		Assert.True(Audio("mMusic").isPlaying && Audio("mMusic").clip.name.StartsWith("Battle"));
		Assert.Equal(tilt, EngineHost.Get<Vector3>(GamePlayCameraLook.Instance, "mCalibratedState"));
		Bots(true);
		Assert.True(Shown(GamePlayArmedShipAiming.Instance) && Shown(GamePlayShipInfoIndicators.Instance));
		Assert.Equal(3, EngineHost.Get<Transform>(GamePlayMatchState.Instance, "mEnemyTeamTable").childCount);
		Assert.NotNull(Audio("mVoice").clip);
		Assert.EndsWith("player_team_size=3 enemy_team_size=3", AnalyticsManager.Instance.Events.Single(e => e.StartsWith("gameplay_begin is_online=False")));
	}

	/// <summary>
	/// Kills every ship of one team, then steps 0.2 s frames. The end screen is still absent 0.8 s
	/// later and shows the result name after another 2 s. A single fps event and a single saved
	/// victory or defeat show the ending ran once.
	/// </summary>
	[Theory]
	[InlineData(ShipTeam.EnemyTeam, GamePlayState.Victory, "mVictories")]
	[InlineData(ShipTeam.PlayerTeam, GamePlayState.Defeat, "mDefeats")]
	public void NoShipsLeft_EndsOnce(ShipTeam lost, GamePlayState result, string field)
	{
		Battle();
		// Marks the player as in a room so the assertion below can confirm that ending the battle
		// leaves it.
		PhotonNetwork.inRoom = true;
		for (int i = Fleet.TeamShipsCount(lost) - 1; i >= 0; i--) Kill(Fleet.GetTeamShip(lost, i));
		EngineHost.RunFrame(0.2f);
		Is(result);
		Assert.False(PhotonNetwork.inRoom || Fleet.GetPlayerShip().GetShipPhysics().enabled || Shown(GamePlayInBattleUIsBridge.Instance) || Audio("mMusic").isPlaying);
		Assert.Equal(CameraState.BATTLE_END_ENTER, GamePlayCameraLook.Instance.GetState());
		EngineHost.RunFrames(4, 0.2f);
		Assert.Null(EndScreen());
		EngineHost.RunFrames(10, 0.2f);
		Assert.Equal(result.ToString(), EndScreen());
		Assert.Equal(1, Events("gameplay_fps"));
		Assert.Equal(1, Saved("TeamPlay", field));
	}

	/// <summary>
	/// Each frame lasts 100 s. The first two leave SecondsInBattle at 0, the next eight (800 s
	/// counted) leave the battle fighting, and two more end it with the clock reported as 900
	/// although 1000 s were counted. Equal teams count as a Victory; losing one player-team ship
	/// makes it a Defeat.
	/// </summary>
	[Theory]
	[InlineData(false, GamePlayState.Victory)]
	[InlineData(true, GamePlayState.Defeat)]
	public void TimeLimit_900s_TieWins(bool loseOne, GamePlayState result)
	{
		Battle(Online, 0);
		EngineHost.RunFrames(2, 100f);
		Assert.Equal(0, Game.SecondsInBattle());
		if (loseOne) Kill(Fleet.GetPlayerTeamShip(1));
		EngineHost.RunFrames(8, 100f);
		Is(GamePlayState.Fighting);
		EngineHost.RunFrames(2, 100f);
		Is(result);
		Assert.Equal(900, Game.SecondsInBattle());
	}

	[Fact]
	public void PlayerDeath_Spectates()
	{
		Battle();
		EngineHost.RunFrames(2, 1f);
		Kill(Fleet.GetPlayerShip());
		Is(GamePlayState.Spectating);
		Assert.True(Shown(GamePlaySpectator.Instance));
		Assert.Equal(CameraState.SPECTATING_ENTER, GamePlayCameraLook.Instance.GetState());
		Assert.True(EngineHost.Get<RectTransform>(GamePlayMinimap.Instance, "mCameraIcon").gameObject.activeSelf);
		EngineHost.RunFrames(3, 1f);
		StatisticsSkill skill = GamePlayStatistics.Instance.GetStatisticsSkill();
		Assert.Equal(5, Game.SecondsInBattle());
		Assert.True(skill.mTime == 2 && skill.mDeaths == 1);
	}

	[Fact]
	public void LeaveGame_WhileAlive_CountsDefeat()
	{
		var atLoad = ConnectionState.Disconnected;
		// The scene callback records the connection state when the loading screen loads: still
		// Connected, while it is Disconnected afterwards, so the disconnect comes after the scene
		// change.
		Battle(() => { Online(); EngineHost.RegisterScene(Scenes.LOADING_SCREEN_SCENE, () => atLoad = PhotonNetwork.connectionState); });
		Game.LeaveGame();
		Is(GamePlayState.LeaveBattle);
		Assert.Equal(1, Saved("TeamPlay", "mDefeats"));
		Assert.Equal(1, Saved("Skill", "mDeaths"));
		Assert.Equal(Scenes.LOADING_SCREEN_SCENE, MySceneManager.ActiveScene());
		Assert.Equal(Scenes.MAIN_MENU_SCENE, NextScene());
		Assert.Equal(ConnectionState.Connected, atLoad);
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
	}

	/// <summary>
	/// Leaving after death records the death but no defeat, and the end screen reads "Battle left"
	/// instead of loading a new scene.
	/// </summary>
	[Fact]
	public void LeaveGame_AfterDeath_ShowsEndScreen()
	{
		Battle();
		Kill(Fleet.GetPlayerShip());
		Game.LeaveGame();
		EngineHost.RunFrame();
		Is(GamePlayState.LeaveSpectate);
		Assert.Equal("Battle left", EndScreen());
		Assert.Equal(0, Saved("TeamPlay", "mDefeats"));
		Assert.Equal(1, Saved("Skill", "mDeaths"));
	}

	[Fact]
	public void ForcedLeaveGame_WorksOnce()
	{
		Battle(Online);
		Game.ForcedLeaveGame();
		Is(GamePlayState.ForcedLeave);
		Assert.True(MainMenuSceneController.sForcedGoToMenu && !MainMenuSceneController.sNeedToShowAds);
		// Clears the flag and reconnects so the second call can be seen to change neither, showing
		// a forced leave acts only once.
		MainMenuSceneController.sForcedGoToMenu = false;
		PhotonNetwork.connectionState = ConnectionState.Connected;
		Game.ForcedLeaveGame();
		Assert.False(MainMenuSceneController.sForcedGoToMenu);
		Assert.Equal(ConnectionState.Connected, PhotonNetwork.connectionState);
	}

	[Fact]
	public void Online_NoBotsUntilRoomIsLost()
	{
		// Starting an online battle turns the message queue back on. Bots appear only once the
		// room is lost, after one disconnect event, and every bot ship then has 1000000
		// high-explosive shells.
		Battle(() => { Online(); PhotonNetwork.isMessageQueueRunning = false; });
		Assert.True(PhotonNetwork.isMessageQueueRunning);
		Bots(false);
		PhotonNetwork.inRoom = false;
		EngineHost.RunFrame();
		Assert.Equal(1, Events("gameplay_disconnect"));
		Assert.Equal(ConnectionState.Disconnected, PhotonNetwork.connectionState);
		Assert.False(GamePlaySceneController.IsOnline());
		Bots(true);
		for (int i = 1; i < 6; i++) Assert.Equal(1000000, Fleet.GetShip(i).GetShipShellsManager().GetShellsCount(ShellType.HiExplosive));
	}

	/// <summary>
	/// Loading the gameplay scene directly with no offline list gives a count of -1 and a battle
	/// with only the player, which is won at once. 200 draws cover every name in Ships.sShipsName;
	/// with 3 offline ships, entries 0..2 become ships 1..3 as enemy, player-team, enemy.
	/// </summary>
	[Fact]
	public void OfflineShips_SpawnByTeam()
	{
		TestScenes.Reset();
		SceneManager.LoadScene(Scenes.GAME_PLAY_SCENE);
		EngineHost.Set(Game, "sNextOfflineShips", null);
		Assert.Equal(-1, GamePlaySceneController.OfflineShipsCount());
		EngineHost.RunFrames(3);
		Assert.Equal(1, Fleet.ShipsCount());
		Is(GamePlayState.Victory);
		GamePlaySceneController.InitNextOfflineShips(200, "");
		Assert.Equal(Ships.sShipsName.Length, Enumerable.Range(0, 200).Select(GamePlaySceneController.GetOfflineShip).Distinct().Count());
		GamePlaySceneController.InitNextOfflineShips(3, "");
		SceneManager.LoadScene(Scenes.GAME_PLAY_SCENE);
		EngineHost.RunFrame();
		Assert.Equal(4, Fleet.ShipsCount());
		for (int i = 0; i < 3; i++)
		{
			Ship ship = Fleet.GetShip(i + 1);
			Assert.Equal(ShipsData.Instance.GetShipData(GamePlaySceneController.GetOfflineShip(i)).GetTranslatedFullName(), ship.GetShipData().GetTranslatedFullName());
			Assert.Equal(i % 2 == 0 ? ShipTeam.EnemyTeam : ShipTeam.PlayerTeam, ship.GetShipGamePlayData().GetTeam());
		}
	}

	/// <summary>
	/// Delta time is cached per frame, and Instance throws once the main menu replaces the gameplay
	/// scene.
	/// </summary>
	[Fact]
	public void GlobalData_CachesFrame_OnlyInGamePlay()
	{
		TestScenes.StartBattle();
		var data = GamePlayGlobalData.Instance;
		EngineHost.RunFrame(0.25f);
		Assert.Equal(0.25f, data.GetDeltaTime());
		Assert.Equal("WorldCamera", data.GetWorldCamera().gameObject.tag);
		SceneManager.LoadScene(Scenes.MAIN_MENU_SCENE);
		Assert.ThrowsAny<Exception>(() => GamePlayGlobalData.Instance);
	}
}
