/*
 * Checks camera, aiming and movement input during a battle by feeding the engine host simulated
 * keys, mouse, touches and accelerometer values. Orbit resets the scenes, stores control type and
 * sensitivity, sets the mobile flag, starts a battle and steps 0.1 s frames for the given seconds.
 * Tests then read the camera's state, zoom, world camera and the private mTargetLook, whose x
 * moves with horizontal swipes and y with vertical ones. Helpers re-read each singleton on access,
 * so after a reset they return the new battle's objects.
 */
using System;
using UnityEngine;
using Xunit;

public class CameraControlsTests
{
	static GamePlayCameraLook Cam { get { return GamePlayCameraLook.Instance; } }
	static Ship Player { get { return GamePlayShipsManager.Instance.GetPlayerShip(); } }
	static Camera View { get { return GamePlayGlobalData.Instance.GetWorldCamera(); } }
	static Vector3 Pos { get { return View.transform.position; } }
	static Vector2 Target { get { return EngineHost.Get<Vector2>(Cam, "mTargetLook"); } }

	/// <summary>
	/// Control type 0 is the one that creates a GamePlaySwipeController, as the gyroscope test
	/// asserts.
	/// </summary>
	static void Orbit(int control = 0, int sensitivity = 100, bool mobile = false, float seconds = 4)
	{
		TestScenes.Reset();
		SavedData.Instance.SetInt(SaveKeys.GetControlType(), control);
		SavedData.Instance.SetInt(SaveKeys.GetSensitivity(), sensitivity);
		EngineHost.SetMobile(mobile);
		Program.StartBattle();
		Frames(seconds);
	}

	static void Kill(Ship ship, Ship by) { ship.OnHit(by, ShipWeaponType.MainGun, 1000000, Vector3.zero); }
	static Ship Enemy(int i) { return GamePlayShipsManager.Instance.GetEnemyTeamShip(i); }

	/// <summary>
	/// Rounds seconds × 10 to a frame count: 0.9 gives 9 frames of 0.1 s, and 0 gives none.
	/// </summary>
	static void Frames(float seconds) { EngineHost.RunFrames((int)Math.Round(seconds * 10), 0.1f); }
	static void Tap(KeyCode key, int times = 1, float dt = 0.1f)
	{
		// Each tap presses for one frame and releases for one, so a tap lasts 2 × dt; two taps at
		// 0.05 span 0.2 s.
		for (int i = 0; i < times; i++) { EngineHost.PressKey(key); EngineHost.RunFrame(dt); EngineHost.ReleaseKey(key); EngineHost.RunFrame(dt); }
	}
	/// <summary>
	/// One more frame after release lets the release be processed before the caller checks state.
	/// </summary>
	static void Hold(KeyCode key, float seconds) { EngineHost.PressKey(key); Frames(seconds); EngineHost.ReleaseKey(key); EngineHost.RunFrame(0.1f); }
	static void Zoom(bool zoomIn, int times)
	{
		// Waits 0.4 s after each step so the blend ends before the next step is asked for.
		for (int i = 0; i < times; i++) { if (zoomIn) Cam.ZoomIn(); else Cam.ZoomOut(); Frames(0.4f); }
	}
	/// <summary>
	/// The height is fixed at 540. Touch input uses finger 1, while the mouse button stays held for
	/// every phase except Ended.
	/// </summary>
	static void Pointer(float x, TouchPhase phase, bool touch)
	{
		var p = new Vector2(x, 540);
		if (touch) EngineHost.SetTouches(new Touch { fingerId = 1, position = p, phase = phase });
		else { EngineHost.SetMousePosition(p); EngineHost.SetMouseButton(0, phase != TouchPhase.Ended); }
		EngineHost.RunFrame(0.1f);
	}
	static T Hud<T>() where T : Component
	{
		// Searches the siblings of the in-battle UI bridge; null when none has the component, as
		// with the swipe controller under another control type.
		foreach (Transform t in GamePlayInBattleUIsBridge.Instance.transform.parent) { var c = t.GetComponent<T>(); if (c != null) return c; }
		return null;
	}

	/// <summary>
	/// With no frames run first, a W press leaves speed position 0 while the camera is DEFAULT. The
	/// look starts at one of four presets, is moving to the start position after 0.7 s and orbiting
	/// after 1.0 s, then ends behind the player facing north.
	/// </summary>
	[Fact]
	public void Camera_DefaultLookThenBlendsToHeadingAndOrbits()
	{
		Orbit(0, 100, false, 0);
		EngineHost.PressKey(KeyCode.W);
		EngineHost.RunFrame(0.1f);
		Assert.Equal(0, Player.GetSpeedPosition());
		Assert.Equal(CameraState.DEFAULT, Cam.GetState());
		Assert.Contains(Cam.GetCurrentLook(), new[] { new Vector2(150, -3), new Vector2(-150, -3), new Vector2(25, -3), new Vector2(-25, -3) });
		Frames(0.6f);
		Assert.Equal(CameraState.MOVING_TO_START_POSITION, Cam.GetState());
		Frames(0.3f);
		Assert.Equal(CameraState.ORBITING, Cam.GetState());
		Assert.Equal(new Vector2(0, -0.001f), Target);
		Frames(2);
		Assert.True(Pos.z < Player.transform.position.z && View.transform.forward.z > 0.9f);
	}

	/// <summary>
	/// The first ZoomIn moves to FAR, and the second, made before any frame, is dropped. Three more
	/// steps in reach BINOCULUS with a narrower view; three steps out reach NEAR at 60 degrees.
	/// </summary>
	[Fact]
	public void Camera_ZoomStepsOncePerBlendAndStopsAtTheEnds()
	{
		Orbit();
		Cam.ZoomIn();
		Cam.ZoomIn();
		Assert.Equal(CameraZoom.FAR, Cam.GetCurrentZoom());
		Zoom(true, 3);
		Assert.Equal(CameraZoom.BINOCULUS, Cam.GetCurrentZoom());
		Assert.True(View.fieldOfView < 60);
		Zoom(false, 3);
		Assert.Equal(CameraZoom.NEAR, Cam.GetCurrentZoom());
		Assert.Equal(60, View.fieldOfView);
	}

	/// <summary>
	/// A 192-pixel swipe turns 15 at sensitivity 100 and fov 60. Doubling the sensitivity doubles
	/// the turn to 30, while halving the fov to 30 quarters it to 3.75.
	/// </summary>
	[Theory]
	[InlineData(100, 60, 15)]
	[InlineData(200, 60, 30)]
	[InlineData(100, 30, 3.75f)]
	public void Camera_SwipeRateBySensitivityAndFov(int sensitivity, float fov, float turn)
	{
		Orbit(0, sensitivity);
		var before = Target;
		View.fieldOfView = fov;
		Cam.OnSwiped(new Vector2(192, 0));
		Assert.Equal(before.x + turn, Target.x, 3);
	}

	/// <summary>
	/// Huge swipes down then up clamp the vertical look: -75..-0.001 with no zoom-ins, -60..-0.001
	/// after one, -30..-2 after two, and -70..50 while placing a carrier route.
	/// </summary>
	[Theory]
	[InlineData(0, -75, -0.001f)]
	[InlineData(1, -60, -0.001f)]
	[InlineData(2, -30, -2)]
	[InlineData(-1, -70, 50)]
	public void Camera_PitchLimitsOfEachZoom(int zoomIns, float min, float max)
	{
		Orbit();
		if (zoomIns < 0) { Cam.StartCarrierRoutePlacing(); Frames(0.4f); }
		Zoom(true, zoomIns);
		Cam.OnSwiped(new Vector2(0, -1e6f));
		EngineHost.RunFrame(0.1f);
		Assert.Equal(min, Target.y);
		Cam.OnSwiped(new Vector2(0, 2e6f));
		EngineHost.RunFrame(0.1f);
		Assert.Equal(max, Target.y);
	}

	/// <summary>
	/// An x tilt of 0.5 over five frames turns the look 5 only on mobile with control type 1;
	/// control type 0 keeps the swipe controller, and desktop ignores the tilt.
	/// </summary>
	[Theory]
	[InlineData(true, 1, 5)]
	[InlineData(false, 1, 0)]
	[InlineData(true, 0, 0)]
	public void Camera_GyroscopeLooksOnMobileOnly_SwipeKeptOnlyForSwipe(bool mobile, int control, float turn)
	{
		Orbit(control, 100, mobile);
		Assert.Equal(control == 0, Hud<GamePlaySwipeController>() != null);
		var before = Target;
		EngineHost.SetAcceleration(new Vector3(0.5f, 0, 0));
		EngineHost.RunFrames(5, 0.1f);
		Assert.Equal(before.x + turn, Target.x, 3);
	}

	/// <summary>
	/// In route placing, W held 0.5 s moves the camera about 500 forward and A held 0.2 s about 200
	/// left; 2 s more of W stops at z = 1000. The ship's speed and turn stay 0 the whole time.
	/// </summary>
	[Fact]
	public void Camera_CarrierRoutePlacingMovesInsideBoundariesAndBlocksTheShip()
	{
		Orbit();
		Cam.StartCarrierRoutePlacing();
		Frames(0.4f);
		Assert.Equal(CameraZoom.CARRIER_ROUTE_PLACING, Cam.GetCurrentZoom());
		var start = Pos;
		Hold(KeyCode.W, 0.5f);
		Assert.InRange(Pos.z - start.z, 495, 501);
		Hold(KeyCode.A, 0.2f);
		Assert.InRange(start.x - Pos.x, 195, 205);
		Hold(KeyCode.W, 2);
		Assert.Equal(1000, Pos.z, 2);
		Assert.Equal(0, Player.GetSpeedPosition());
		Assert.Equal(0, Player.GetTurnDirection());
		Cam.EndCarrierRoutePlacing();
		Assert.Equal(CameraState.ORBITING, Cam.GetState());
		Assert.Equal(CameraZoom.NEAR, Cam.GetCurrentZoom());
	}

	/// <summary>
	/// 0.9 s after death the camera enters spectating at FAR with the up/down buttons shown, and
	/// 0.2 s later uses the SPECTATING zoom. Height is held between 30 and 500. Holding W for
	/// (-z)/500 s, 500 units per second going by the expected position, brings it near z = 0, where
	/// it rests at 50.
	/// </summary>
	[Fact]
	public void Camera_SpectatesAfterDeathWithinAltitudeAndAboveTerrain()
	{
		Orbit();
		var movement = Hud<GamePlayMovementController>();
		var upDown = EngineHost.Get<GameObject>(movement, "mSpectateUpDown");
		Assert.False(upDown.activeSelf);
		Kill(Player, Enemy(0));
		Frames(0.9f);
		Assert.Equal(CameraState.SPECTATING_ENTER, Cam.GetState());
		Assert.Equal(CameraZoom.FAR, Cam.GetCurrentZoom());
		Assert.True(upDown.activeSelf);
		Frames(0.2f);
		Assert.Equal(CameraZoom.SPECTATING, Cam.GetCurrentZoom());
		Hold(KeyCode.E, 3);
		Assert.Equal(500, Pos.y, 2);
		movement.OnDownDown();
		Frames(3);
		movement.OnDownUp();
		Assert.Equal(30, Pos.y, 2);
		var z = Pos.z;
		Hold(KeyCode.W, (-z) / 500);
		Assert.Equal(0, Player.GetSpeedPosition());
		Assert.InRange(Pos.z, -100, 100);
		Assert.Equal(50, Pos.y, 2);
	}

	/// <summary>
	/// After death a 192-pixel drag turns 20 when it starts at x = 1500 and nothing when it starts
	/// at x = 400, for mouse and touch alike.
	/// </summary>
	[Theory]
	[InlineData(false, 1500, 20)]
	[InlineData(true, 1500, 20)]
	[InlineData(false, 400, 0)]
	public void Camera_SpectatingDragTurnsOnTheRightHalfOnly(bool touch, float x, float turn)
	{
		Orbit(0, 100, touch);
		Kill(Player, Enemy(0));
		Frames(1.1f);
		var before = Target;
		Pointer(x, TouchPhase.Began, touch);
		Pointer(x + 192, TouchPhase.Moved, touch);
		Assert.Equal(before.x + turn, Target.x, 3);
	}

	/// <summary>
	/// Enemies are killed by the player, or by player-team ship 1 once the player is dead. The end
	/// view enters after 0.9 s and reaches BATTLE_END zoom by 1.5 s, above 300 with no NaN, even
	/// after the spectator looked upward; a W tap then leaves speed at 0.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Camera_BattleEndViewAfterOneSecondAndShipStopsObeying(bool spectatorLookedUp)
	{
		Orbit();
		if (spectatorLookedUp)
		{
			Kill(Player, Enemy(0));
			Frames(1.1f);
			Pointer(1500, TouchPhase.Began, false);
			EngineHost.SetMousePosition(new Vector2(1500, 1000));
			Frames(2);
			Assert.True(Cam.GetCurrentLook().y > 0);
		}
		for (int i = 0; i < 3; i++)
			Kill(Enemy(i), GamePlayShipsManager.Instance.GetPlayerTeamShip(spectatorLookedUp ? 1 : 0));
		Frames(0.9f);
		Assert.Equal(CameraState.BATTLE_END_ENTER, Cam.GetState());
		Frames(0.6f);
		Assert.Equal(CameraZoom.BATTLE_END, Cam.GetCurrentZoom());
		Assert.True(Pos.y > 300);
		Assert.False(float.IsNaN(Pos.x + Pos.y + Pos.z));
		Tap(KeyCode.W);
		Assert.Equal(0, Player.GetSpeedPosition());
	}

	/// <summary>
	/// Bots are removed and ships stopped, then the target is placed 100 south of the origin,
	/// side-on. Sixty 0.1 s frames of dragging make main guns fire only at ship 1 aimed directly,
	/// not at ship 2 or 300 units aside. The damage label must match the formatted damage done,
	/// which is at least the main-gun damage.
	/// </summary>
	[Theory]
	[InlineData(1, 0f, true)]
	[InlineData(2, 0f, false)]
	[InlineData(1, 300f, false)]
	public void Aiming_DragOntoEnemyFiresMainGuns_NotOntoMateOrSea(int target, float aside, bool fires)
	{
		Orbit(0, 100, false, 2);
		for (int i = 1; i < 6; i++)
		{
			UnityEngine.Object.Destroy(GamePlayShipsManager.Instance.GetShip(i).GetComponent<GamePlayBot>());
			GamePlayShipsManager.Instance.GetShip(i).GetShipPhysics().Stop();
		}
		Ship ship = GamePlayShipsManager.Instance.GetShip(target);
		ship.transform.position = new Vector3(0, 0, -100);
		ship.transform.rotation = Quaternion.Euler(0, 90, 0);
		ShipShellsManager shells = Player.GetShipShellsManager();
		int stock = shells.GetShellsCount(shells.GetActiveShellType());
		for (int i = 0; i < 60; i++)
		{
			Program.DragCameraToward(ship.transform.position + new Vector3(aside, 2, 0));
			EngineHost.RunFrame(0.1f);
		}
		StatisticsMainGuns guns = GamePlayStatistics.Instance.GetStatisticsMainGuns();
		Assert.Equal(fires, shells.GetShellsCount(shells.GetActiveShellType()) < stock);
		Assert.Equal(fires, guns.mHits > 0);
		Assert.Equal(StringUtils.GetFormatedInt(Player.GetShipGamePlayData().GetDamageDone()), EngineHost.Get<UnityEngine.UI.Text>(GamePlayGameInfo.Instance, "mDamage").text);
		Assert.InRange(Player.GetShipGamePlayData().GetDamageDone(), guns.mDamage, int.MaxValue);
	}

	/// <summary>
	/// A second shake replaces the first when it is stronger, or when it comes 2 s later even
	/// though weaker; a weaker one at the same moment leaves 5.
	/// </summary>
	[Theory]
	[InlineData(5, 1, 0, 5)]
	[InlineData(1, 5, 0, 5)]
	[InlineData(5, 1, 2, 1)]
	public void Camera_ShakeReplacedByStrongerOrLater(float first, float second, float delay, float kept)
	{
		Orbit();
		Cam.Shake(first);
		Frames(delay);
		Cam.Shake(second);
		Assert.Equal(kept, EngineHost.Get<float>(Cam, "mLastShakeIntensity"));
	}

	/// <summary>
	/// Two 0.05 s taps raise the speed position by only 1, and a third 0.1 s tap raises it to 2. A
	/// gives turn 1, held D gives -1, and a D tap resets the turn to 0. Heading and forward speed
	/// show the ship actually turned and moved.
	/// </summary>
	[Fact]
	public void Movement_KeysStepSpeedOncePer015sAndTurnTheShip()
	{
		Orbit();
		var start = Player.transform.position;
		Tap(KeyCode.W, 2, 0.05f);
		Assert.Equal(1, Player.GetSpeedPosition());
		Tap(KeyCode.W);
		Assert.Equal(2, Player.GetSpeedPosition());
		EngineHost.PressKey(KeyCode.A); EngineHost.RunFrame(0.1f);
		Assert.Equal(1, Player.GetTurnDirection());
		EngineHost.ReleaseKey(KeyCode.A); EngineHost.PressKey(KeyCode.D); Frames(4);
		Assert.Equal(-1, Player.GetTurnDirection());
		Tap(KeyCode.D);
		Assert.Equal(0, Player.GetTurnDirection());
		Assert.InRange(Player.transform.eulerAngles.y, 5, 90);
		Assert.True(Player.transform.position.z > start.z + 10 && Player.GetShipPhysics().GetCurrentSpeed().z > 0);
	}

	/// <summary>
	/// Five W taps stop at speed position 3, and three S taps stop at -1.
	/// </summary>
	[Theory]
	[InlineData(KeyCode.W, 5, 3)]
	[InlineData(KeyCode.S, 3, -1)]
	public void Movement_SpeedPositionStaysWithinBounds(KeyCode key, int taps, int expected)
	{
		Orbit();
		Tap(key, taps);
		Assert.Equal(expected, Player.GetSpeedPosition());
	}

	/// <summary>
	/// A drag starting at x = 960 turns the look 15 and shifts the aim mark 192 pixels; one
	/// starting at -100 does neither. Releasing recentres the aim mark.
	/// </summary>
	[Theory]
	[InlineData(false, 960, 15, 192)]
	[InlineData(true, 960, 15, 192)]
	[InlineData(false, -100, 0, 0)]
	[InlineData(true, -100, 0, 0)]
	public void Swipe_DragInsideRectTurnsAndAimsThenReleaseCentres(bool touch, float x, float turn, float aimX)
	{
		Orbit(0, 100, touch);
		var aim = EngineHost.Get<RectTransform>(Hud<GamePlaySwipeController>(), "mAim");
		var before = Target;
		Pointer(x, TouchPhase.Began, touch);
		Pointer(x + 192, TouchPhase.Moved, touch);
		Assert.Equal(before.x + turn, Target.x, 3);
		Assert.Equal(new Vector2(aimX, 0), aim.anchoredPosition);
		Pointer(x + 192, TouchPhase.Ended, touch);
		Assert.Equal(Vector2.zero, aim.anchoredPosition);
	}
}
