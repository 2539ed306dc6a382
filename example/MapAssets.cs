/*
 * Builds the map resources while EngineHost.CreatingAssets is raised. One LevelBoundaries prefab
 * is shared by both maps. For each map, RegisterMap registers a root with island box colliders, a
 * spots object with three start spots per team, and one MapData per weather, all under
 * MapsManager.sMapsPath plus the map name. Two empty objects are also registered at the explosion
 * and water-impact paths that GamePlaySceneBuilder loads through Resources.
 */
using UnityEngine;

/// <summary>
/// Builds the map prefabs (islands, spots, MapData per weather), the LevelBoundaries prefab and the
/// shell effect prefabs, and registers them where MapsManager and the scene builder load them.
/// </summary>
public static class MapAssets
{
    public const string sExplosionPath = "FX/Explosion";
    public const string sWaterImpactPath = "FX/WaterImpact";
    /// <summary>
    /// Written into every MapData. Every island box and spot built here stays within 900 units of
    /// the origin on each axis.
    /// </summary>
    public const int sMapSize = 2000;

    public static void Register()
    {
        EngineHost.CreatingAssets = true;
        LevelBoundaries boundaries = BuildBoundaries();
        // Islands as centre/size pairs; boxes rise 50 units above the water.
        RegisterMap(Map.Archipelago, boundaries,
            new Vector3(0, 0, 0), new Vector3(300, 100, 200),
            new Vector3(-500, 0, 250), new Vector3(200, 100, 200),
            new Vector3(500, 0, -250), new Vector3(250, 100, 150),
            new Vector3(-600, 0, -350), new Vector3(150, 100, 150));
        // Two 500x800 boxes at x ±650 span 400..900 on each side, leaving an 800-wide channel
        // through the middle.
        RegisterMap(Map.Strait, boundaries,
            new Vector3(-650, 0, 0), new Vector3(500, 100, 800),
            new Vector3(650, 0, 0), new Vector3(500, 100, 800));
        // Empty objects registered at the paths GamePlaySceneBuilder.Build loads, so these must
        // exist before the scene is built.
        EngineHost.RegisterResource(sExplosionPath, new GameObject("Explosion"));
        EngineHost.RegisterResource(sWaterImpactPath, new GameObject("WaterImpact"));
        EngineHost.CreatingAssets = false;
    }

    private static LevelBoundaries BuildBoundaries()
    {
        GameObject go = new GameObject("LevelBoundaries");
        Mesh mesh = new Mesh();
        // Four corners of a 10x10 square in the XZ plane at y 0, split into two triangles that
        // share the edge between vertices 1 and 2. Bounds are recalculated once the vertices are
        // set.
        mesh.vertices = new Vector3[] { new Vector3(-5, 0, -5), new Vector3(5, 0, -5), new Vector3(-5, 0, 5), new Vector3(5, 0, 5) };
        mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
        mesh.RecalculateBounds();
        go.AddComponent<MeshFilter>().mesh = mesh;
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.material = new Material(Shader.Find("Custom/LevelBoundaries"));
        LevelBoundaries boundaries = go.AddComponent<LevelBoundaries>();
        EngineHost.Set(boundaries, "mMeshRenderer", renderer);
        return boundaries;
    }

    private static void RegisterMap(Map map, LevelBoundaries boundaries, params Vector3[] islands)
    {
        // For example, the Archipelago map registers sMapsPath + "Archipelago/Map", ".../Spots"
        // and one entry per weather, such as ".../Clear".
        string path = MapsManager.sMapsPath + map + "/";
        GameObject root = new GameObject("Map" + map);
        EngineHost.Set(root.AddComponent<MapInstance>(), "mLevelBoundaries", boundaries);
        // Steps two entries at a time, so island number i / 2 turns Archipelago's eight vectors
        // into Island0 to Island3. An odd count would read islands[i + 1] past the end.
        for (int i = 0; i < islands.Length; i += 2)
        {
            GameObject island = new GameObject("Island" + i / 2);
            island.layer = LayerMask.NameToLayer("TerrainProjectileCollider");
            island.transform.SetParent(root.transform, false);
            island.transform.localPosition = islands[i];
            island.AddComponent<BoxCollider>().size = islands[i + 1];
        }
        EngineHost.RegisterResource(path + "Map", root);

        GameObject spots = new GameObject("Spots");
        spots.AddComponent<MapSpots>();
        // The player team is at z -700 facing +z, and the enemy team at +700 is turned 180 degrees
        // about y, so the two face each other.
        AddTeamSpots(spots.transform, "PlayerTeam", -700, Quaternion.identity);
        AddTeamSpots(spots.transform, "EnemyTeam", 700, Quaternion.Euler(0, 180, 0));
        EngineHost.RegisterResource(path + "Spots", spots);

        // Fog density doubles from Clear to Overcast to Storm, while the sky and ground colours
        // darken.
        RegisterWeather(path, Weather.Clear, 0.0005f, new Color(0.75f, 0.85f, 0.95f), new Color(0.6f, 0.7f, 0.8f));
        RegisterWeather(path, Weather.Overcast, 0.001f, new Color(0.6f, 0.62f, 0.65f), new Color(0.45f, 0.47f, 0.5f));
        RegisterWeather(path, Weather.Storm, 0.002f, new Color(0.35f, 0.38f, 0.42f), new Color(0.25f, 0.27f, 0.3f));
    }

    /// <summary>
    /// Three spots 200 apart along x at the team's z, the first in the middle.
    /// </summary>
    private static void AddTeamSpots(Transform spots, string team, float z, Quaternion rotation)
    {
        Transform group = new GameObject(team).transform;
        group.SetParent(spots, false);
        float[] xs = { 0, -200, 200 };
        foreach (float x in xs)
        {
            Transform spot = new GameObject("Spot").transform;
            spot.SetParent(group, false);
            spot.localPosition = new Vector3(x, 0, z);
            spot.localRotation = rotation;
        }
    }

    private static void RegisterWeather(string path, Weather weather, float fogDensity, Color sky, Color ground)
    {
        // Each weather gets its own MapData. Ambient, fog and sky ambient colours all use the sky
        // colour, and the equator colour averages sky and ground; Clear, for example, gives
        // (0.675, 0.775, 0.875).
        MapData data = ScriptableObject.CreateInstance<MapData>();
        EngineHost.Set(data, "mSize", sMapSize);
        EngineHost.Set(data, "mSky", new Material(Shader.Find("Skybox/Procedural")));
        EngineHost.Set(data, "mAmbientColor", sky);
        EngineHost.Set(data, "mFogColor", sky);
        EngineHost.Set(data, "mFogDensity", fogDensity);
        EngineHost.Set(data, "mAmbientSkyColor", sky);
        EngineHost.Set(data, "mAmbientEquatorColor", new Color((sky.r + ground.r) * 0.5f, (sky.g + ground.g) * 0.5f, (sky.b + ground.b) * 0.5f));
        EngineHost.Set(data, "mAmbientGroundColor", ground);
        EngineHost.RegisterResource(path + weather, data);
    }
}
