/*
 * Builds the gameplay scene in two stages. Register builds the UI prefabs and the voice prefab
 * once, while EngineHost.CreatingAssets is raised, and keeps them in the static fields below. It
 * then registers Build as the scene's builder. Build creates the world camera, the projectile
 * managers, one "GamePlay" object carrying the game controllers, and the canvas with its HUD, then
 * hands the stored prefabs to the scene controller. The helpers create RectTransforms placed from
 * their parent's centre, and Set passes name/value pairs to EngineHost.Set to fill serialized
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the "GamePlay" scene in code as Unity would load it: the world camera, the managers, the HUD on a
/// 1920x1080 canvas, the UI prefabs they instantiate and the VoiceManager prefab, with their serialized fields set.
/// </summary>
public static partial class GamePlaySceneBuilder
{
    /// <summary>
    /// SetColors writes this palette into every prefab it is given, so the frag feed, table rows,
    /// minimap ships and ship type icons all share one set of team colours.
    /// </summary>
    private static readonly Color sPlayerColor = new Color(1f, 0.82f, 0.2f, 1f);
    private static readonly Color sTeamColor = new Color(0.35f, 0.75f, 1f, 1f);
    private static readonly Color sEnemyColor = new Color(1f, 0.3f, 0.25f, 1f);
    private static readonly Color sDeadColor = new Color(0.5f, 0.5f, 0.5f, 0.8f);

    /// <summary>
    /// BuildPrefabs fills these, and Build and BuildHud only read them, so they stay null until
    /// Register has run.
    /// </summary>
    private static LevelEndScreenController sLevelEnd;
    private static GamePlayFragMessage sFragMessage;
    private static GamePlayMatchStateTableEntry sTableEntry;
    private static GamePlayDamageFloatingPoints sFloatingPoints;
    private static GamePlayMinimapShip sMinimapShip;
    private static GamePlayShipTypeIcon sShipTypeIcon;
    private static RectTransform sShipInfoIndicator;
    private static GameObject sMusicButton;
    private static GameObject sMusic;

    public static void Register()
    {
        // The prefabs must be built before the scene is registered, because Build takes them only
        // from the static fields BuildPrefabs fills.
        EngineHost.CreatingAssets = true;
        BuildPrefabs();
        EngineHost.CreatingAssets = false;
        EngineHost.RegisterScene(Scenes.GAME_PLAY_SCENE, Build);
    }

    private static void Build()
    {
        Camera camera = new GameObject("WorldCamera").AddComponent<Camera>();
        camera.gameObject.tag = "WorldCamera";
        camera.fieldOfView = 60f;
        camera.gameObject.AddComponent<GamePlayCameraLook>();

        // The trails manager is created first because the projectiles manager receives it as
        // mProjectileTrailsManager. MeshObject also uses each name as the shader name, so
        // "ProjectileTrails" and "Projectiles" are looked up with Shader.Find.
        ProjectileTrailsManager trails = MeshObject<ProjectileTrailsManager>("ProjectileTrails");
        Set(MeshObject<ProjectilesManager>("Projectiles"), "mProjectileTrailsManager", trails,
            "mArmorPiercingColor", new Color(1f, 0.9f, 0.6f, 1f), "mHiExplosiveColor", new Color(1f, 0.55f, 0.2f, 1f));

        GameObject game = new GameObject("GamePlay");
        GamePlaySceneController scene = game.AddComponent<GamePlaySceneController>();
        game.AddComponent<GamePlayTiltCalibration>();
        game.AddComponent<GamePlayStatistics>();
        game.AddComponent<GamePlayBotsController>();
        game.AddComponent<VoiceCriticalDamage>();
        game.AddComponent<FPSCalculator>();
        game.AddComponent<GamePlayTorpedoesManager>();
        game.AddComponent<GamePlayInAirWarplanesManager>();
        Set(game.AddComponent<GamePlayShipsManager>(), "mBotLevel", GamePlayBotDifficultyLevel.Experienced);
        // These prefabs come from the paths MapAssets registers, so MapAssets.Register has to run
        // before this scene is built.
        Set(game.AddComponent<GamePlayProjectileHitFXManager>(), "mPrefab", Resources.Load<GameObject>(MapAssets.sExplosionPath));
        Set(game.AddComponent<GamePlayWaterImpactManager>(), "mPrefab", Resources.Load<GameObject>(MapAssets.sWaterImpactPath));

        // The canvas has no parent, so (960, 540) puts its centre there and its 1920x1080 area
        // starts at the origin.
        RectTransform canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        BuildHud(canvas);
        // sLevelEnd, sMusicButton and sMusic are the prefabs, not scene objects. The level-end
        // parent covers the whole canvas, and the 80x80 music-button parent at (880, 460) reaches
        // x 920 and y 500, close to the top-right corner.
        Set(scene, "mSoundtracks", new[] { "Battle1", "Battle2" }, "mLevelSuccessSound", Sound("LevelSuccess"),
            "mLevelFailedSound", Sound("LevelFailed"), "mLevelEndParent", Ui("LevelEnd", canvas, 0, 0, 1920, 1080),
            "mLevelEndScreenController", sLevelEnd, "miOSMusicButtonParent", Ui("MusicButtonParent", canvas, 880, 460, 80, 80),
            "miOSMusicButtonPrefab", sMusicButton, "miOSMusicPrefab", sMusic);
    }

    /// <summary>
    /// Gives the object an empty Mesh and a material whose shader is found by the same name as the
    /// object.
    /// </summary>
    private static T MeshObject<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshFilter>().mesh = new Mesh();
        go.AddComponent<MeshRenderer>().material = new Material(Shader.Find(name));
        return go.AddComponent<T>();
    }

    /// <summary>
    /// SetParent with false keeps the new rect's local values instead of preserving its world
    /// position. The rect keeps its default centre anchors and pivot, so x and y give the offset of
    /// its centre from the parent's centre, and w and h give its size. For example, the minimap at
    /// (840, -420) sized 220 spans x 730..950 and y -530..-310, inside the canvas's ±960 by ±540.
    /// </summary>
    private static RectTransform Ui(string name, Transform parent, float x, float y, float w, float h)
    {
        RectTransform rect = new GameObject(name).AddComponent<RectTransform>();
        if (parent != null)
        {
            rect.SetParent(parent, false);
        }
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(w, h);
        return rect;
    }

    private static T Ui<T>(string name, Transform parent, float x, float y, float w, float h) where T : Component
    {
        return Ui(name, parent, x, y, w, h).gameObject.AddComponent<T>();
    }

    private static Text Label(string name, Transform parent, float x, float y, float w = 200, float h = 30)
    {
        return Ui<Text>(name, parent, x, y, w, h);
    }

    /// <summary>
    /// An Image object whose active flag is set here, so passing false builds content that starts
    /// hidden.
    /// </summary>
    private static GameObject Panel(string name, Transform parent, float x, float y, float w, float h, bool active)
    {
        GameObject go = Ui<Image>(name, parent, x, y, w, h).gameObject;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// With alpha 0 the group is invisible while its objects stay active.
    /// </summary>
    private static CanvasGroup Group(string name, Transform parent, float x, float y, float w, float h, float alpha)
    {
        CanvasGroup group = Ui<CanvasGroup>(name, parent, x, y, w, h);
        group.alpha = alpha;
        return group;
    }

    /// <summary>Sets serialized fields from name/value pairs.</summary>
    private static void Set(object target, params object[] fields)
    {
        // Pairs are read two at a time: even indices are field names cast to string, and odd
        // indices are their values. With an odd count, the last fields[i + 1] reads past the end
        // and throws IndexOutOfRangeException. A name that is not a string throws
        // InvalidCastException.
        for (int i = 0; i < fields.Length; i += 2)
        {
            EngineHost.Set(target, (string)fields[i], fields[i + 1]);
        }
    }

    /// <summary>
    /// Only the minimap ship and ship type icon prefabs pass dead as true and get mDeadColor. The
    /// frag message and table row get the three team colours alone.
    /// </summary>
    private static void SetColors(object target, bool dead)
    {
        Set(target, "mPlayerColor", sPlayerColor, "mPlayerTeamColor", sTeamColor, "mEnemyTeamColor", sEnemyColor);
        if (dead)
        {
            Set(target, "mDeadColor", sDeadColor);
        }
    }

    /// <summary>
    /// Resources path built by prefixing, e.g. Sound("LevelSuccess") loads
    /// "Sounds/GamePlay/LevelSuccess". FragSprite works the same way under "Sprites/Frags/".
    /// </summary>
    private static AudioClip Sound(string name)
    {
        return Resources.Load<AudioClip>("Sounds/GamePlay/" + name);
    }

    private static Sprite FragSprite(string name)
    {
        return Resources.Load<Sprite>("Sprites/Frags/" + name);
    }

    /// <summary>
    /// Produces the List&lt;string&gt; values that the voice manager's fields are set to.
    /// </summary>
    private static List<string> Names(params string[] names)
    {
        return new List<string>(names);
    }
}
