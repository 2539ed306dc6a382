/*
 * BuildPrefabs creates the objects the scene instantiates or hands out. The voice manager is
 * registered as a resource. The level end screen, frag message, table row, floating points,
 * minimap ship, ship type icon, ship info indicator and music objects are kept in the static
 * fields. BuildHud then lays out the canvas, attaching each HUD component to a rect and filling
 * its fields with child labels, images and those stored prefabs. Many panels start hidden through
 * an inactive object or a zero-alpha CanvasGroup, and the match state is also scaled to zero.
 * ExitButtons builds a pair of labelled buttons wired to the exit notification's handlers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gameplay HUD and the prefabs the scene instantiates.
/// </summary>
public static partial class GamePlaySceneBuilder
{
    private static void BuildPrefabs()
    {
        // Each voice event gets a list of clip names. Battle begin, enemy destroyed and critical
        // damage have two variants, and the rest have one. The object is registered under
        // "VoiceManager" rather than stored in a static field.
        GamePlayVoiceManager voice = new GameObject("VoiceManager").AddComponent<GamePlayVoiceManager>();
        Set(voice, "mBattleBegin", Names("BattleBegin1", "BattleBegin2"), "mEnemyDestroyed", Names("EnemyDestroyed1", "EnemyDestroyed2"),
            "mFireOnShip", Names("FireOnShip"), "mFlooding", Names("Flooding"), "mEnemyTorpedoDetected", Names("TorpedoDetected"),
            "mCriticalDamage", Names("CriticalDamage1", "CriticalDamage2"), "mArmorPiercingShells", Names("ArmorPiercing"),
            "mHighExplosiveShells", Names("HighExplosive"), "mBoosterRepair", Names("BoosterRepair"), "mBoosterSpeed", Names("BoosterSpeed"));
        EngineHost.RegisterResource("VoiceManager", voice.gameObject);

        // A full 1920x1080 screen with a background Image, and its result label centred 200 above
        // the middle.
        RectTransform end = Ui("LevelEndScreen", null, 0, 0, 1920, 1080);
        end.gameObject.AddComponent<Image>();
        sLevelEnd = end.gameObject.AddComponent<LevelEndScreenController>();
        Set(sLevelEnd, "mResult", Label("Result", end, 0, 200, 800, 80));

        RectTransform frag = Ui("FragMessage", null, 0, 0, 400, 20);
        // Pivot and both anchors sit at the top centre (0.5, 1), so the message is placed from the
        // top middle of whatever parent holds it. The killer and killed labels sit 110 to either
        // side, with the 20x20 icons between them.
        frag.pivot = frag.anchorMin = frag.anchorMax = new Vector2(0.5f, 1f);
        frag.gameObject.AddComponent<CanvasGroup>();
        // WeaponIcon and LeaveIcon both start inactive at the same centre spot. The icon's shadow
        // image sits one pixel right and one down from the icon.
        GameObject weapon = Panel("WeaponIcon", frag, 0, 0, 20, 20, false);
        sFragMessage = frag.gameObject.AddComponent<GamePlayFragMessage>();
        Set(sFragMessage, "mKiller", Label("Killer", frag, -110, 0, 180, 20), "mKilled", Label("Killed", frag, 110, 0, 180, 20),
            "mWeaponIconObject", weapon, "mLeaveIconObject", Panel("LeaveIcon", frag, 0, 0, 20, 20, false),
            "mWeaponIconShadow", Ui<Image>("Shadow", weapon.transform, 1, -1, 20, 20), "mWeaponIcon", Ui<Image>("Icon", weapon.transform, 0, 0, 20, 20),
            "mMainGunWeaponSprite", FragSprite("MainGun"), "mAntiShipSecondGunSprite", FragSprite("SecondGun"), "mTorpedoSprite", FragSprite("Torpedo"),
            "mBombSprite", FragSprite("Bomb"), "mFireSprite", FragSprite("Fire"), "mFloodSprite", FragSprite("Flood"));
        SetColors(sFragMessage, false);

        // Each background is centred on the 1100-wide row. For example, the level cell at -500,
        // width 80, spans -540..-460, and the damage cell at 470, width 140, spans 400..540, so
        // all six cells fit within ±550 without overlapping.
        RectTransform row = Ui("MatchStateTableEntry", null, 0, 0, 1100, 30);
        Image level = Ui<Image>("LevelBg", row, -500, 0, 80, 30), name = Ui<Image>("PlayerNameBg", row, -310, 0, 280, 30);
        Image ship = Ui<Image>("ShipBg", row, -20, 0, 280, 30), hp = Ui<Image>("HPBg", row, 210, 0, 180, 30);
        Image kills = Ui<Image>("KillsBg", row, 350, 0, 80, 30), damage = Ui<Image>("DamagedBg", row, 470, 0, 140, 30);
        // The rank icon is a child of the level cell, and its Image sits on the same object and is
        // set as mIcon. Labels are children of their cells, so their positions count from each
        // cell's centre.
        RankIconController rank = Ui<RankIconController>("RankIcon", level.transform, -20, 0, 24, 24);
        Set(rank, "mIcon", rank.gameObject.AddComponent<Image>());
        sTableEntry = row.gameObject.AddComponent<GamePlayMatchStateTableEntry>();
        // The HP fill is a 4-high bar at y -12 inside the 30-high cell, spanning -14..-10 just
        // above the cell's bottom edge. The destroyed icon starts inactive.
        Set(sTableEntry, "mLevelBg", level, "mPlayerNameBg", name, "mHPBg", hp, "mKillsBg", kills, "mDamagedBg", damage, "mShipBg", ship,
            "mLevel", Label("Level", level.transform, 20, 0, 40, 30), "mRankIcon", rank, "mPlayerName", Label("PlayerName", name.transform, 0, 0, 260, 30),
            "mDestroyedIcon", Panel("DestroyedIcon", name.transform, 120, 0, 24, 24, false), "mShipClass", Ui<Image>("ShipClass", ship.transform, -120, 0, 30, 20),
            "mShipName", Label("ShipName", ship.transform, 20, 0, 220, 30), "mHPText", Label("HP", hp.transform, 0, 0, 170, 30),
            "mHPProgressFill", Ui<Image>("HPFill", hp.transform, 0, -12, 170, 4), "mKills", Label("Kills", kills.transform, 0, 0, 70, 30),
            "mDamageDone", Label("Damage", damage.transform, 0, 0, 130, 30));
        SetColors(sTableEntry, false);

        // Anchors at (0, 0) make the position count from the parent's lower-left corner. This
        // matches the floating-points layer in BuildHud, whose own pivot is moved to its
        // lower-left corner. Each instance is given a 1.5 time to live.
        RectTransform points = Ui("DamageFloatingPoints", null, 0, 0, 120, 30);
        points.anchorMin = points.anchorMax = Vector2.zero;
        sFloatingPoints = points.gameObject.AddComponent<GamePlayDamageFloatingPoints>();
        Set(sFloatingPoints, "mTimeToLive", 1.5f, "mText", Label("Text", points, 0, 0, 120, 30), "mSound", Sound("DamagePoints"));

        // Both are plain Images carrying their component, and SetColors with dead true adds the
        // dead colour to them.
        sMinimapShip = Ui<Image>("MinimapShip", null, 0, 0, 14, 14).gameObject.AddComponent<GamePlayMinimapShip>();
        SetColors(sMinimapShip, true);
        sShipTypeIcon = Ui<Image>("ShipTypeIcon", null, 0, 0, 24, 24).gameObject.AddComponent<GamePlayShipTypeIcon>();
        SetColors(sShipTypeIcon, true);

        // Anchored at the lower-left like the floating points. The name label sits 10 above the
        // centre and the HP label 10 below, 20 high each, filling the 40-high rect. Neither label
        // is stored in a field.
        sShipInfoIndicator = Ui("ShipInfoIndicator", null, 0, 0, 160, 40);
        sShipInfoIndicator.anchorMin = sShipInfoIndicator.anchorMax = Vector2.zero;
        Label("Name", sShipInfoIndicator, 0, 10, 160, 20);
        Label("HP", sShipInfoIndicator, 0, -10, 160, 20);

        // The music button and music source exist only as prefabs for the scene controller, which
        // receives them in Build.
        sMusicButton = Ui<Button>("iOSMusicButton", null, 0, 0, 80, 80).gameObject;
        sMusic = new GameObject("iOSMusic");
        sMusic.AddComponent<AudioSource>();
    }

    private static void BuildHud(RectTransform canvas)
    {
        // Hidden at start by alpha 0. Its label is a child, so it fades with the group.
        CanvasGroup lost = Group("ConnectionLost", canvas, 0, 300, 500, 60, 0f);
        Label("Text", lost.transform, 0, 0, 500, 60).text = "Connection lost";
        Set(lost.gameObject.AddComponent<GamePlayConnectionLost>(), "mContent", lost);

        RectTransform swipe = Ui("SwipeArea", canvas, 0, 0, 1920, 1080);
        // The swipe area covers the whole canvas. The aim image's Transform and the area itself
        // become mAim and mAimParent.
        Set(swipe.gameObject.AddComponent<GamePlaySwipeController>(), "mAim", Ui<Image>("Aim", swipe, 0, 0, 64, 64).transform, "mAimParent", swipe);

        // The position is set while the pivot is still centred, then the pivot is moved to (0, 0)
        // with anchoredPosition unchanged. The rect's lower-left corner then sits at (-960, -540)
        // and it covers the canvas exactly, so zero-anchored children are placed in canvas pixels
        // from the lower-left. The indicators layer below is set up the same way.
        RectTransform damage = Ui("DamageFloatingPoints", canvas, -960, -540, 1920, 1080);
        damage.pivot = Vector2.zero;
        Set(damage.gameObject.AddComponent<GamePlayDamageFloatingPointsManager>(), "mDamageFloatingPointsPrefab", sFloatingPoints);

        // The controls root holds the speed controls, aiming and indicators. The bridge is a
        // separate 10x10 object that only refers to it as mContent. The speed controls at (760,
        // -380) mirror the movement controller at (-760, -380) in the bottom corners.
        GameObject controls = Ui("InBattleControls", canvas, 0, 0, 1920, 1080).gameObject;
        Set(Ui<GamePlayInBattleUIsBridge>("InBattleUIsBridge", canvas, 0, 0, 10, 10), "mContent", controls);
        Panel("SpeedControls", controls.transform, 760, -380, 300, 250, true);
        RectTransform aiming = Ui("ArmedShipAiming", controls.transform, 0, 0, 400, 400);
        // The aiming content starts inactive.
        Set(aiming.gameObject.AddComponent<GamePlayArmedShipAiming>(), "mContent", Panel("Content", aiming, 0, 0, 400, 400, false));
        RectTransform indicators = Ui("ShipInfoIndicators", controls.transform, -960, -540, 1920, 1080);
        indicators.pivot = Vector2.zero;
        Set(indicators.gameObject.AddComponent<GamePlayShipInfoIndicators>(), "mContent", Panel("Content", indicators, 0, 0, 1920, 1080, false),
            "mIndicatorPrefab", sShipInfoIndicator);

        // The spectate up/down panel starts inactive.
        RectTransform movement = Ui("MovementController", canvas, -760, -380, 300, 250);
        Set(movement.gameObject.AddComponent<GamePlayMovementController>(), "mSpectateUpDown", Panel("SpectateUpDown", movement, 0, 0, 120, 250, false),
            "mChangeSpeedPositionSound", Sound("SpeedChange"));

        // Both team icon rows use the shared sShipTypeIcon prefab, which GameInfo is also given
        // below.
        RectTransform types = Ui("ShipsTypesAndCount", canvas, -700, 500, 400, 40);
        Set(types.gameObject.AddComponent<GamePlayShipsTypesAndCount>(), "mPlayerTeam", Ui("PlayerTeam", types, -100, 0, 200, 30),
            "mEnemyTeam", Ui("EnemyTeam", types, 100, 0, 200, 30), "mGamePlayShipTypeIconPrefab", sShipTypeIcon);

        // The thumbnail and ships container are 200x200 inside the 220 frame, and the camera icon
        // starts at the centre.
        RectTransform minimap = Ui("Minimap", canvas, 840, -420, 220, 220);
        Set(minimap.gameObject.AddComponent<GamePlayMinimap>(), "mMapThumbnail", Ui<RawImage>("Thumbnail", minimap, 0, 0, 200, 200),
            "mShips", Ui("Ships", minimap, 0, 0, 200, 200), "mGamePlayMinimapShipPrefab", sMinimapShip, "mCameraIcon", Ui<Image>("CameraIcon", minimap, 0, 0, 16, 16).transform);

        // With the pivot at the top centre, y 500 is the top edge and the 200-high feed extends
        // down to 300.
        RectTransform frags = Ui("FragsIndicator", canvas, 700, 500, 400, 200);
        frags.pivot = new Vector2(0.5f, 1f);
        Set(frags.gameObject.AddComponent<GamePlayFragsIndicator>(), "mFragMessage", sFragMessage);

        // The kill content starts inactive, with the name label inside it.
        RectTransform kill = Ui("KillIndicator", canvas, 0, 150, 600, 60);
        GameObject killContent = Panel("Content", kill, 0, 0, 600, 60, false);
        Set(kill.gameObject.AddComponent<GamePlayKillIndicator>(), "mContent", killContent, "mName", Label("Name", killContent.transform, 0, 0, 560, 50));

        // Hidden by alpha 0 until shown. The warning label is a child of the group.
        CanvasGroup friendly = Group("FriendlyFireWarning", canvas, 0, 220, 600, 50, 0f);
        Label("Text", friendly.transform, 0, 0, 600, 50).text = "Friendly fire!";
        Set(friendly.gameObject.AddComponent<GamePlayFriendlyFireWarning>(), "mContent", friendly, "mWarningSound", Sound("FriendlyFire"));

        RectTransform spectator = Ui("Spectator", canvas, 0, 0, 1920, 1080);
        GameObject spectatorContent = Ui("Content", spectator, 0, 0, 1920, 1080).gameObject;
        // The tip group starts transparent. Its label is added after Set, which works because mTip
        // refers to the group, not the label. The 80-high background at y 500 covers the top strip
        // from 460 to 540.
        CanvasGroup tip = Group("Tip", spectatorContent.transform, 0, -300, 800, 60, 0f);
        Set(spectator.gameObject.AddComponent<GamePlaySpectator>(), "mContent", spectatorContent, "mBgImage", Ui<Image>("Bg", spectatorContent.transform, 0, 500, 1920, 80),
            "mTip", tip, "mDefaultColor", new Color(0f, 0f, 0f, 0.5f), "mFlashingColor", new Color(1f, 0.2f, 0.2f, 0.8f));
        Label("Text", tip.transform, 0, 0, 800, 60);

        // The content is both transparent and scaled to zero, so it stays unseen until both are
        // raised. The two 300-high team tables at y 100 and -220 span -50..250 and -370..-70.
        RectTransform state = Ui("MatchState", canvas, 0, 0, 1200, 800);
        CanvasGroup content = Group("Content", state, 0, 0, 1200, 800, 0f);
        content.transform.localScale = Vector3.zero;
        Transform c = content.transform;
        // Kept in a local so the GameInfo component below can be given it as mGamePlayMatchState.
        GamePlayMatchState matchState = state.gameObject.AddComponent<GamePlayMatchState>();
        Set(matchState, "mContent", c, "mContentCanvasGroup", content, "mMapIcon", Ui<RawImage>("MapIcon", c, -500, 340, 120, 80),
            "mMapText", Label("Map", c, -300, 340, 240, 60), "mTimer", Label("Timer", c, 0, 340, 160, 60), "mServer", Label("Server", c, 300, 340, 240, 60),
            "mPlayerTeamBestPlayer", Label("PlayerTeamBest", c, -300, 270, 300, 40), "mPlayerTeamAlivePlayers", Label("PlayerTeamAlive", c, -520, 270, 80, 40),
            "mEnemyTeamBestPlayer", Label("EnemyTeamBest", c, 300, 270, 300, 40), "mEnemyTeamAlivePlayers", Label("EnemyTeamAlive", c, 520, 270, 80, 40),
            "mPlayerTeamTable", Ui("PlayerTeamTable", c, 0, 100, 1100, 300), "mEnemyTeamTable", Ui("EnemyTeamTable", c, 0, -220, 1100, 300),
            "mGamePlayMatchStateTableEntryPrefab", sTableEntry);

        RectTransform info = Ui("GameInfo", canvas, 0, 500, 400, 80);
        // The glow panel is 20 larger than the 400x80 info rect in each direction and is active
        // from the start.
        Set(info.gameObject.AddComponent<GamePlayGameInfo>(), "mGlowingBg", Panel("Glow", info, 0, 0, 420, 100, true),
            "mTimer", Label("Timer", info, 0, 15, 120, 40), "mPlayerTeamSize", Label("PlayerTeamSize", info, -150, 15, 60, 40),
            "mEnemyTeamSize", Label("EnemyTeamSize", info, 150, 15, 60, 40), "mDamage", Label("Damage", info, -80, -25, 140, 30),
            "mKills", Label("Kills", info, 80, -25, 140, 30), "mPlayerTeamShipsIconParent", Ui("PlayerTeamShips", info, -150, -60, 200, 30),
            "mEnemyTeamShipsIconParent", Ui("EnemyTeamShips", info, 150, -60, 200, 30), "mGamePlayShipTypeIconPrefab", sShipTypeIcon,
            "mGamePlayMatchState", matchState);

        RectTransform exit = Ui("ExitNotification", canvas, 0, 0, 600, 300);
        CanvasGroup exitContent = Group("Content", exit, 0, 0, 600, 300, 0f);
        // The notification is added before ExitButtons so its handler methods can be bound as
        // listeners. Its Show method is then wired to the exit button at (900, 500), in the
        // top-right area.
        GamePlayExitNotification notification = exit.gameObject.AddComponent<GamePlayExitNotification>();
        Set(notification, "mContent", exitContent.gameObject, "mContentCanvasGroup", exitContent,
            "mInBattleState", ExitButtons("InBattleState", exitContent.transform, "Surrender", notification.OnSurrenderTriggered, "Fight", notification.OnFightTriggered),
            "mEndBattleState", ExitButtons("EndBattleState", exitContent.transform, "ToMenu", notification.OnToMenuTriggered, "Spectate", notification.OnSpectateTriggered));
        Ui<Button>("ExitButton", canvas, 900, 500, 80, 60).onClick.AddListener(notification.Show);

        // The popups parent is created after every other HUD rect. As the last sibling, Unity UI
        // draws it on top of them.
        Set(Ui<PopupsManager>("PopupsManager", canvas, 0, 0, 1920, 1080), "mPopupsParent", Ui("Popups", canvas, 0, 0, 1920, 1080));
    }

    /// <summary>
    /// Builds a 600x300 state panel holding two 240x60 buttons at (-150, -100) and (150, -100).
    /// Each given name serves as both the button object's name and its label text. Returns the
    /// panel, which becomes mInBattleState or mEndBattleState.
    /// </summary>
    private static GameObject ExitButtons(string name, Transform parent, string left, UnityEngine.Events.UnityAction onLeft, string right, UnityEngine.Events.UnityAction onRight)
    {
        RectTransform state = Ui(name, parent, 0, 0, 600, 300);
        Button button = Ui<Button>(left, state, -150, -100, 240, 60);
        button.onClick.AddListener(onLeft);
        Label("Text", button.transform, 0, 0, 240, 60).text = left;
        button = Ui<Button>(right, state, 150, -100, 240, 60);
        button.onClick.AddListener(onRight);
        Label("Text", button.transform, 0, 0, 240, 60).text = right;
        return state.gameObject;
    }
}
