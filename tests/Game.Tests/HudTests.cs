/*
 * Drives a running battle through the HUD singletons and checks what each widget shows after hits,
 * kills, key presses and timed frames. The constructor starts a fresh battle before every test, so
 * each case begins from the same six ships and the same HUD state. Short helpers wrap the test
 * host: S fetches a ship by index, G reads a private field by name through EngineHost.Get, F steps
 * a number of frames of a fixed length, and Hit applies damage from one ship index to another.
 * Screen-space tests call Cam first so the test can aim the world camera itself.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
	public HudTests() { TestScenes.StartBattle(); }
	static Ship S(int i) { return GamePlayShipsManager.Instance.GetShip(i); }
	/// <summary>
	/// Reads a private member by its field name; Tx, On and most assertions go through this instead
	/// of public accessors.
	/// </summary>
	static T G<T>(object o, string f) { return EngineHost.Get<T>(o, f); }
	static string Tx(object o, string f) { return G<Text>(o, f).text; }
	static bool On(object o, string f) { return G<GameObject>(o, f).activeSelf; }
	static Color Col(Component c) { return c.GetComponent<Image>().color; }
	static RectTransform RT(Component c) { return c.GetComponent<RectTransform>(); }
	static void F(float dt = 1 / 60f, int n = 1) { EngineHost.RunFrames(n, dt); }
	/// <summary>
	/// Ship index t takes d damage from ship index by; the hit point defaults to the origin and the
	/// weapon to the enum's zero value.
	/// </summary>
	static void Hit(int t, int by, int d, Vector3 at = default, ShipWeaponType w = 0) { S(t).OnHit(S(by), w, d, at); }
	/// <summary>
	/// Returns one entry per direct child in sibling order, holding null where a child lacks the
	/// component, so indexes line up with child positions.
	/// </summary>
	static T[] Kids<T>(Transform p) { return p.Cast<Transform>().Select(t => t.GetComponent<T>()).ToArray(); }
	static T[] Kids<T>(object o, string f) { return Kids<T>(G<Transform>(o, f)); }
	/// <summary>
	/// First(c =&gt; c) uses the Unity object truth test, so it skips children that lack the
	/// component and returns the first sibling of the game info panel that has one.
	/// </summary>
	static T Hud<T>() where T : Component { return Kids<T>(GamePlayGameInfo.Instance.transform.parent).First(c => c); }
	static string Join<T>(T[] a, System.Func<T, string> f) { return string.Join(",", a.Select(f)); }
	/// <summary>
	/// The key stays down across one 0.1-second frame before release, so anything polling for a
	/// press sees it inside that frame.
	/// </summary>
	static void Esc() { EngineHost.PressKey(KeyCode.Escape); F(0.1f); EngineHost.ReleaseKey(KeyCode.Escape); }
	/// <summary>
	/// Turns off the look controller before handing back the camera transform, so rotations the
	/// test sets are not replaced by the controller.
	/// </summary>
	static Transform Cam() { GamePlayCameraLook.Instance.enabled = false; return GamePlayGlobalData.Instance.GetWorldCamera().transform; }
	// 100 ahead of the camera, ui UI units right of the centre (fov 60, 16:9, 1920 wide)
	static Vector3 P(Transform c, float ui) { return c.position + c.forward * 100 + c.right * ui * 0.10692f; }
	/// <summary>
	/// Kill-feed lines in child order; index 0 is the oldest line still shown.
	/// </summary>
	static GamePlayFragMessage[] Feed() { return Kids<GamePlayFragMessage>(GamePlayFragsIndicator.Instance.transform); }
	static GamePlayDamageFloatingPoints[] Nums() { return Kids<GamePlayDamageFloatingPoints>(GamePlayDamageFloatingPointsManager.Instance.transform); }

	[Fact]
	public void GameInfo_TimeTeamsAndPlayerScore_WrittenOnChange()
	{
		var i = GamePlayGameInfo.Instance;
		// Ship 1 takes 1500 from the player and ship 5 is destroyed by the player, then three
		// one-second frames run, which takes the timer to 14:57.
		Hit(1, 0, 1500); Hit(5, 0, 99999);
		F(1f, 3);
		// The expected string joins five texts with commas, so the damage text 11,500 spans two of
		// the comma-separated pieces.
		Assert.Equal("14:57,3,2,11,500,1", Join(new[] { "mTimer", "mPlayerTeamSize", "mEnemyTeamSize", "mDamage", "mKills" }, f => Tx(i, f)));
		// Overwriting the kills text and stepping a frame proves the panel rewrites a text only
		// when its value changes, not every frame.
		G<Text>(i, "mKills").text = "x";
		F();
		Assert.Equal("x", Tx(i, "mKills"));
	}

	[Fact]
	public void GameInfo_HoldShowsMatchTable_PressSaved()
	{
		var i = GamePlayGameInfo.Instance;
		var m = G<CanvasGroup>(GamePlayMatchState.Instance, "mContentCanvasGroup");
		Assert.True(On(i, "mGlowingBg"));
		// Pressing and holding the info panel fades the match table in at 5 alpha per second: 0.1
		// s adds 0.5, and the scale snaps to one at once.
		i.OnPointerDown();
		float a = m.alpha;
		F(0.1f);
		Assert.Equal(a + 0.5f, m.alpha, 3);
		Assert.Equal(Vector3.one, m.transform.localScale);
		// On release the alpha returns to its start within one 0.1-second frame, while the scale
		// reaches zero only one frame later.
		i.OnPointerUp();
		F(0.1f);
		Assert.Equal(a, m.alpha, 3);
		F(0.1f);
		Assert.Equal(Vector3.zero, m.transform.localScale);
		// A new battle no longer shows the glowing hint, so the earlier press has been saved.
		Program.StartBattle();
		F(0.1f, 2);
		Assert.False(On(GamePlayGameInfo.Instance, "mGlowingBg"));
	}

	[Fact]
	public void MatchState_RowsBestFirst_Labels()
	{
		// Ship 5 takes 5000 from the player and 5000 from ship 2 and is destroyed, crediting ship
		// 2 with the kill; ship 1 takes 5000 from ship 4.
		Hit(5, 0, 5000); Hit(1, 4, 5000); Hit(5, 2, 5000);
		GamePlayGameInfo.Instance.OnPointerDown();
		F(0.1f);
		var m = GamePlayMatchState.Instance;
		var p = Kids<GamePlayMatchStateTableEntry>(m, "mPlayerTeamTable");
		var e = Kids<GamePlayMatchStateTableEntry>(m, "mEnemyTeamTable");
		Assert.Equal("Bot 2,Player,Bot 4", Join(p, r => Tx(r, "mPlayerName")));
		// Alpha of every level background scaled to 0-255: the player row is 100, other living
		// rows 40, and the destroyed enemy row 20.
		Assert.Equal("40,100,40,40,20,40", Join(p.Concat(e).ToArray(), r => (G<Image>(r, "mLevelBg").color.a * 255).ToString("0")));
		// Player-team rows are ordered Bot 2, Player, Bot 4, so the kill puts Bot 2 first; two of
		// three enemies are still alive after ship 5 sinks.
		Assert.Equal("1|10,000 / 10,000|5,000|0 / 10,000|Bot 2|Bot 1|2", string.Join("|", Tx(p[0], "mKills"), Tx(p[1], "mHPText"),
			Tx(p[1], "mDamageDone"), Tx(e[2], "mHPText"), Tx(m, "mPlayerTeamBestPlayer"), Tx(m, "mEnemyTeamBestPlayer"), Tx(m, "mEnemyTeamAlivePlayers")));
		Assert.True(On(e[2], "mDestroyedIcon") && !On(e[1], "mDestroyedIcon") && G<Image>(e[2], "mHPProgressFill").fillAmount == 0);
		// Enemy rows take the enemy team colour for their level background; the red channel is
		// enough to tell it apart.
		Assert.Equal(G<Color>(e[0], "mEnemyTeamColor").r, G<Image>(e[0], "mLevelBg").color.r);
		Assert.Equal("<size=18>MAP</size>\n<color=#F2F2F2FF>ARCHIPELAGO</color><size=18>SERVER</size>\n<color=#F2F2F2FF>OFFLINE</color>", Tx(m, "mMapText") + Tx(m, "mServer"));
	}

	[Fact]
	public void Feed_KillLine_SlidesToSlot_FadesAfter10s()
	{
		// The player destroys ship 1, which adds the first feed line at once with player and enemy
		// colours and the main-gun icon.
		Hit(1, 0, 99999);
		var a = Feed()[0];
		Assert.Equal("Player>Bot 1", Tx(a, "mKiller") + ">" + Tx(a, "mKilled"));
		Assert.True(G<Text>(a, "mKiller").color == G<Color>(a, "mPlayerColor") && G<Text>(a, "mKilled").color == G<Color>(a, "mEnemyTeamColor"));
		Assert.Same(G<Sprite>(a, "mMainGunWeaponSprite"), G<Image>(a, "mWeaponIcon").sprite);
		// Five seconds pass before a second kill by torpedo, so line b is five seconds younger
		// than line a.
		F(0.5f, 10);
		Hit(2, 3, 99999, default, ShipWeaponType.Torpedo);
		var b = Feed()[1];
		// At 10.5 s line a is half faded, so it stays fully visible for 10 s and fades over about
		// one more second; b still sits one slot lower at y -20.
		F(0.5f, 11);
		Assert.Equal(0.5f, a.GetComponent<CanvasGroup>().alpha, 2);
		Assert.Equal(-20f, RT(b).anchoredPosition.y);
		// After 11.1 s line a has been destroyed, and one more frame slides b up into the top slot
		// at y -12 while it stays fully opaque.
		F(0.6f);
		F(0.1f);
		Assert.True(!a && b.GetComponent<CanvasGroup>().alpha == 1);
		Assert.Equal(-12f, RT(b).anchoredPosition.y, 2);
	}

	[Theory]
	[InlineData(ShipDieReason.AntiShipGuns, "mAntiShipSecondGunSprite", 270)]
	[InlineData(ShipDieReason.TorpedoBomber, "mTorpedoSprite", 270)]
	[InlineData(ShipDieReason.DiveBomber, "mBombSprite", 270)]
	[InlineData(ShipDieReason.InfluenceFire, "mFireSprite", 0)]
	[InlineData(ShipDieReason.InfluenceFlooding, "mFloodSprite", 0)]
	[InlineData(ShipDieReason.ShipLeavedBattle, null, 0)]
	public void Feed_IconPerDieReason(ShipDieReason reason, string sprite, float angle)
	{
		// Player 0 dies with ship 1 as killer; each reason picks its own sprite and rotation.
		GamePlayFragsIndicator.Instance.OnShipDie(reason, S(0), S(1));
		var m = Feed()[0];
		var icon = G<Image>(m, "mWeaponIcon");
		// Only the leave-battle reason shows the leave icon and hides the killer name, and it
		// leaves the weapon icon without a sprite.
		Assert.Equal(sprite == null, On(m, "mLeaveIconObject") && !G<Text>(m, "mKiller").gameObject.activeSelf);
		Assert.Same(sprite == null ? null : G<Sprite>(m, sprite), icon.sprite);
		Assert.Equal(angle, icon.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void Exit_ShowHidesAiming_EscapeWaitsForFade()
	{
		var n = GamePlayExitNotification.Instance;
		// The first Button among the HUD siblings opens the exit notice in its in-battle state and
		// hides the aiming and ship-info overlays.
		Hud<Button>().onClick.Invoke();
		Assert.True(On(n, "mContent") && On(n, "mInBattleState") && !On(n, "mEndBattleState"));
		Assert.False(On(GamePlayArmedShipAiming.Instance, "mContent") || On(GamePlayShipInfoIndicators.Instance, "mContent"));
		// The first Escape comes while the notice is still fading in and does not close it: alpha
		// stays at 1 and the content stays on.
		Esc();
		F(0.1f);
		Assert.Equal(1f, G<CanvasGroup>(n, "mContentCanvasGroup").alpha);
		// A second Escape closes the notice within two frames and turns the hidden overlays back
		// on.
		Esc();
		F(0.1f, 2);
		Assert.False(On(n, "mContent"));
		Assert.True(On(GamePlayArmedShipAiming.Instance, "mContent") && On(GamePlayShipInfoIndicators.Instance, "mContent"));
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void Exit_EscapeClosesUnlessPopupOpen(bool dead, bool popup)
	{
		if (dead) Hit(0, 1, 99999);
		var n = GamePlayExitNotification.Instance;
		n.Show();
		F(0.1f, 3);
		// An empty object placed under the popups parent counts as an open popup, and Escape must
		// then leave the exit notice open.
		if (popup) new GameObject("Popup").transform.SetParent(G<Transform>(PopupsManager.Instance, "mPopupsParent"), false);
		Esc();
		F(0.1f, 2);
		Assert.Equal(popup, On(n, "mContent"));
	}

	[Theory]
	[InlineData(false, "surrender", GamePlayState.LeaveBattle)]
	[InlineData(true, "end_spectate", GamePlayState.LeaveSpectate)]
	public void Exit_LeaveButtons_LogAndLeave(bool dead, string ev, GamePlayState state)
	{
		if (dead) Hit(0, 1, 99999);
		var n = GamePlayExitNotification.Instance;
		n.Show();
		// A dead player sees the end-battle state in place of the in-battle one.
		Assert.Equal(dead, On(n, "mEndBattleState") && !On(n, "mInBattleState"));
		if (dead) n.OnToMenuTriggered(); else n.OnSurrenderTriggered();
		// The leave action logs an analytics event with the online flag, the time in battle and
		// both team sizes before the game state changes.
		Assert.Contains(ev + " is_online=False time_in_battle=0 player_team_size=3 enemy_team_size=3", AnalyticsManager.Instance.Events);
		Assert.Equal(state, GamePlaySceneController.Instance.GetGamePlayState());
	}

	[Fact]
	public void FriendlyFire_BlinksFor3s_FadesWhenBattleEnds()
	{
		var w = G<CanvasGroup>(GamePlayFriendlyFireWarning.Instance, "mContent");
		// Hitting ship 2, on the player's team, starts the warning; after 0.1 s it is at half
		// alpha and after another 3 s it is gone.
		Hit(2, 0, 100);
		F(0.1f);
		Assert.Equal(0.5f, w.alpha, 2);
		F(0.1f, 30);
		Assert.Equal(0f, w.alpha);
		Hit(4, 0, 100);
		F(0.1f);
		// Destroying ships 1, 3 and 5 ends the battle while the warning is showing, and it then
		// fades at 4 alpha per second: 0.05 s takes off 0.2.
		Hit(1, 0, 99999); Hit(3, 0, 99999); Hit(5, 0, 99999);
		F(0.05f);
		float a = w.alpha;
		F(0.05f);
		Assert.Equal(a - 0.2f, w.alpha, 3);
	}

	[Theory]
	[InlineData(3, false)]
	[InlineData(5, true)]
	public void FriendlyFire_RepeatsOnlyAfter2s(int halfSeconds, bool again)
	{
		var w = GamePlayFriendlyFireWarning.Instance;
		Hit(2, 0, 100);
		// Time of the first friendly hit; a second one moves this only when at least 2 s have
		// passed.
		float t = G<float>(w, "mLastFriendlyFire");
		// 3 half-seconds gives 1.5 s, too early to repeat; 5 give 2.5 s, which does.
		F(0.5f, halfSeconds);
		Hit(4, 0, 100);
		Assert.Equal(again, G<float>(w, "mLastFriendlyFire") > t);
	}

	[Fact]
	public void Spectator_FlashesThenShowsTip()
	{
		var s = GamePlaySpectator.Instance;
		var tip = G<CanvasGroup>(s, "mTip");
		// The player dies, which opens the spectator view; 1/6 s later the background shows the
		// flashing colour.
		Hit(0, 1, 99999);
		Assert.True(On(s, "mContent"));
		F(1 / 6f);
		Assert.Equal(G<Color>(s, "mFlashingColor").r, Col(G<Image>(s, "mBgImage")).r, 3);
		float t = 1 / 6f;
		var at = new[] { 0.45f, 0.75f, 5f, 10.25f, 10.6f };
		var want = new[] { 0f, 0.5f, 1f, 0.5f, 0f };
		// t holds the time already run, so each pass steps only the gap to the next mark: 0.45,
		// 0.75, 5, 10.25 and 10.6 s see tip alpha 0, 0.5, 1, 0.5 and 0.
		for (int k = 0; k < 5; t = at[k++])
		{
			F(at[k] - t);
			Assert.Equal(want[k], tip.alpha, 2);
		}
		// Once the tip has faded out the background is back to its default colour.
		Assert.True(Col(G<Image>(s, "mBgImage")) == G<Color>(s, "mDefaultColor"));
	}

	[Fact]
	public void Damage_PlayerHitShownAfterHalfSecond_LivesWhileVisible()
	{
		var c = Cam();
		// A 1234-damage hit at the point straight ahead of the camera, which maps to the screen
		// centre.
		Hit(1, 0, 1234, P(c, 0));
		// No number appears after 0.4 s but one does by 0.6 s, so display waits about half a
		// second.
		F(0.2f, 2);
		Assert.Empty(Nums());
		F(0.2f);
		var n = Nums().Single();
		Assert.Equal("1,234", Tx(n, "mText"));
		// With the camera turned away for 2 s the number still exists but is scaled to zero; after
		// turning back it is destroyed within another 1.6 s.
		c.rotation = Quaternion.LookRotation(-c.forward);
		F(0.2f, 10);
		Assert.True(n && RT(n).localScale == Vector3.zero);
		c.rotation = Quaternion.LookRotation(-c.forward);
		F(0.2f, 8);
		Assert.False(n);
	}

	[Theory]
	[InlineData(200f, false, "1,500", 960f, 1)]
	[InlineData(300f, false, "700", 810f, 2)]
	[InlineData(0f, true, "700", 960f, 1)]
	public void Damage_MergesWithin250_OnePerFrame_DropsOffScreen(float apart, bool behind, string first, float x, int count)
	{
		var c = Cam();
		// Two hits in one frame, apart UI units from each other across the centre. At 200 apart
		// they merge into one 1,500 at x 960, the screen centre. At 300 they stay separate: 700
		// shows first at 960 - 150 = 810 and 800 follows a frame later. A hit behind the camera is
		// dropped, leaving only 700.
		Hit(1, 0, 700, P(c, -apart / 2));
		Hit(3, 0, 800, behind ? c.position - c.forward * 100 : P(c, apart / 2));
		F(0.2f, 3);
		var n = Nums().Single();
		Assert.Equal(first, Tx(n, "mText"));
		Assert.Equal(x, RT(n).anchoredPosition.x, 1);
		F(0.2f);
		Assert.Equal(count, Nums().Length);
	}

	[Fact]
	public void Minimap_IconPerShip_ScaledClamped_DeadFades()
	{
		// Ship icons on the minimap sit under this parent; the player's icon is the last child.
		var ships = G<Transform>(GamePlayMinimap.Instance, "mShips");
		var icons = Kids<GamePlayMinimapShip>(ships);
		System.Func<int, GamePlayMinimapShip> I = k => icons.First(x => x.GetShip() == S(k));
		Assert.True(icons.Length == 6 && icons[5] == I(0));
		Assert.True(Col(I(0)) == G<Color>(I(0), "mPlayerColor") && Col(I(2)) == G<Color>(I(2), "mPlayerTeamColor") && Col(I(1)) == G<Color>(I(1), "mEnemyTeamColor"));
		// Ship 4's icon sits at (20, -70) in minimap units.
		Assert.Equal(new Vector2(20, -70), RT(I(4)).anchoredPosition);
		// World (-5000, 5000) lies far outside the minimap, and after the frames below the icon is
		// clamped to (-93, 93).
		S(0).transform.position = new Vector3(-5000, 0, 5000);
		Hit(1, 0, 99999);
		Assert.True(Col(I(1)) == G<Color>(I(1), "mDeadColor"));
		// 3.25 s after ship 1 dies its icon is at 0.75 alpha; one more second removes it, leaving
		// five icons.
		F(0.25f, 13);
		Assert.Equal(new Vector2(-93, 93), RT(I(0)).anchoredPosition);
		Assert.Equal(0.75f, Col(I(1)).a, 2);
		F(0.25f, 4);
		Assert.Equal(5, ships.childCount);
	}

	[Fact]
	public void Minimap_Spectating_MovesToCornerAndShowsCamera()
	{
		Hit(0, 1, 99999);
		var c = Cam();
		F();
		var m = RT(GamePlayMinimap.Instance);
		var cam = G<RectTransform>(GamePlayMinimap.Instance, "mCameraIcon");
		// While spectating the minimap pins to the bottom-right corner with a 5-unit inset and
		// shows a camera icon at one tenth of the camera's world x and z.
		Assert.True(m.pivot == new Vector2(1, 0) && m.anchoredPosition == new Vector2(-5, 5) && cam.gameObject.activeSelf);
		Assert.Equal(new Vector2(c.position.x / 10, c.position.z / 10), cam.anchoredPosition);
	}

	[Fact]
	public void ShipTypes_RowPerTeam_DeadFirstThenByType()
	{
		var t = GamePlayShipsTypesAndCount.Instance;
		System.Func<string> row = () => Join(Kids<GamePlayShipTypeIcon>(t, "mEnemyTeam"), x => x.GetShip().GetShipGamePlayData().GetPlayerName());
		// Enemy icons start as Bot 5, Bot 1, Bot 3; after ships 3 and 5 sink the destroyed ones
		// come first, ahead of the living ship.
		Assert.Equal("Bot 5,Bot 1,Bot 3", row());
		Hit(3, 0, 99999); Hit(5, 0, 99999);
		Assert.Equal("Bot 5,Bot 3,Bot 1", row());
		var e = Kids<GamePlayShipTypeIcon>(t, "mEnemyTeam");
		Assert.True(Col(e[1]) == G<Color>(e[1], "mDeadColor") && Col(e[2]) == G<Color>(e[2], "mEnemyTeamColor"));
		// The second icon, Bot 3, shows the dead colour and the cruiser sprite, while Bot 1 keeps
		// the enemy colour.
		Assert.Same(ShipType.Cruiser.GetIcon(), e[1].GetComponent<Image>().sprite);
	}

	[Fact]
	public void ConnectionLost_ContentStartsTransparent()
	{
		var l = Hud<GamePlayConnectionLost>();
		// The clone's content starts transparent even though the source was set to 1, so the alpha
		// is reset when the panel is created.
		G<CanvasGroup>(l, "mContent").alpha = 1;
		Assert.Equal(0f, G<CanvasGroup>(Object.Instantiate(l), "mContent").alpha);
	}

	[Fact]
	public void ShipInfoIndicators_NameAndHpAtShipOnScreen_HiddenBehindCameraOrSunk()
	{
		var ind = GamePlayShipInfoIndicators.Instance;
		var c = GamePlayGlobalData.Instance.GetWorldCamera();
		// The indicator content has five text children, checked before any hit.
		Assert.Equal(5, Kids<Text>(G<GameObject>(ind, "mContent").transform).Length);
		// Indicator for ship 1 from the name-keyed map; its texts are the ship name and HP.
		var m = G<System.Collections.Generic.Dictionary<Ship, RectTransform>>(ind, "mIndicators")[S(1)];
		System.Func<string> texts = () => Join(Kids<Text>(m), x => x.text);
		Assert.Equal("Bot 1,18000 / 18000", texts());
		Hit(1, 3, 1000);
		F();
		Vector3 v = c.WorldToViewportPoint(S(1).transform.position);
		Assert.Equal("Bot 1,17000 / 18000", texts());
		// Indicator position is the ship's viewport point scaled to a 1920 by 1080 canvas.
		Assert.Equal(new Vector2(v.x * 1920, v.y * 1080), m.anchoredPosition);
		// Putting the ship 100 units behind the camera hides its indicator; 500 ahead shows it
		// again, and sinking the ship hides it for good.
		S(1).transform.position = c.transform.position - c.transform.forward * 100;
		F();
		Assert.False(m.gameObject.activeSelf);
		S(1).transform.position = c.transform.position + c.transform.forward * 500;
		F();
		Assert.True(m.gameObject.activeSelf);
		Hit(1, 3, 99999);
		F();
		Assert.False(m.gameObject.activeSelf);
	}
}
