/*
 * Loads battles on chosen maps and checks map setup, the square level boundary, the grid path
 * finder and route tracking. Battle is the shared entry: it resets the test scenes, runs an
 * optional hook that can change saved settings or map assets, starts a battle, steps two frames
 * and returns the loaded map instance. Most tests read the boundary or the path finder from that
 * instance and probe them with fixed world points; the route test builds its route by hand. The
 * boundary cases show a square running from -1000 to 1000 on x and z, with y left untouched.
 */
using System;
using UnityEngine;
using Xunit;

public class MapTests
{
    private static MapInstance Battle(Action beforeLoad = null)
    {
        TestScenes.Reset();
        // Runs after the reset and before the battle starts, so saved values and asset edits are
        // in place when the map loads.
        if (beforeLoad != null) beforeLoad();
        Program.StartBattle();
        EngineHost.RunFrames(2);
        return MapsManager.Instance.GetCurrentMapInstance();
    }

    private static MapPathFinder Finder()
    {
        return Battle().GetMapPathFinder();
    }

    [Theory]
    [InlineData(Map.Archipelago, Weather.Clear, GraphicsLevel.Max, 0.0005f, 0f)]
    [InlineData(Map.Strait, Weather.Storm, GraphicsLevel.Medium, 0.002f, 650f)]
    public void InstantiateMap_SetsUpSavedMapAndWeather(Map map, Weather weather, GraphicsLevel level, float fog, float islandX)
    {
        // Saved map, weather and graphics level are written before load so the map manager picks
        // them up.
        MapInstance instance = Battle(() =>
        {
            SavedData.Instance.SetInt(SaveKeys.GetCurrentMap(), (int)map);
            SavedData.Instance.SetInt(SaveKeys.GetCurrentWeather(), (int)weather);
            SavedData.Instance.SetInt(SaveKeys.GetGraphicsLevel(), (int)level);
        });
        MapData source = Resources.Load<MapData>(MapsManager.sMapsPath + map + "/" + weather);
        MapData data = instance.GetMapData();
        Assert.Equal(Vector3.zero, instance.transform.position);
        // Map data and spots are separate copies, not the loaded resources themselves, so later
        // changes cannot reach the shared assets.
        Assert.NotSame(source, data);
        Assert.NotSame(Resources.Load<MapSpots>(MapsManager.sMapsPath + map + "/Spots"), instance.GetMapSpots());
        Assert.Equal(fog, data.GetFogDensity());
        Assert.Equal(fog, RenderSettings.fogDensity);
        Assert.Equal(data.GetFogColor(), RenderSettings.fogColor);
        Assert.Same(data.GetSky(), RenderSettings.skybox);
        Assert.Equal(new Vector3(200, 5, 200), instance.GetLevelBoundaries().transform.localScale);
        Assert.NotSame(EngineHost.Get<LevelBoundaries>(Resources.Load<MapInstance>(MapsManager.sMapsPath + map + "/Map"), "mLevelBoundaries"), instance.GetLevelBoundaries());
        // Each map has an island at x = islandX on the centre line, 0 on Archipelago and 650 on
        // Strait, while (0, 0, -700) is open water on both.
        Assert.False(instance.GetMapPathFinder().IsPositionValid(new Vector3(islandX, 0, 0)));
        Assert.True(instance.GetMapPathFinder().IsPositionValid(new Vector3(0, 0, -700)));
        // Trilight ambient light, with the map's equator colour, is set only at the Max graphics
        // level.
        bool trilight = level == GraphicsLevel.Max;
        Assert.Equal(trilight, RenderSettings.ambientMode == UnityEngine.Rendering.AmbientMode.Trilight);
        Assert.Equal(trilight, RenderSettings.ambientEquatorColor == data.GetAmbientEquatorColor());
    }

    [Fact]
    public void LevelBoundaries_PullsShipsPushedOutsideBack()
    {
        Battle();
        GamePlayShipsManager ships = GamePlayShipsManager.Instance;
        Vector3[] outward = { Vector3.right, -Vector3.forward, -Vector3.right, Vector3.forward };
        for (int i = 0; i < ships.ShipsCount(); i++)
        {
            Transform t = ships.GetShip(i).transform;
            // Ships go 1500 units out along +x, -z, -x, +z in turn, keeping their height.
            t.position = outward[i % 4] * 1500 + new Vector3(0, t.position.y, 0);
        }
        EngineHost.RunFrame(0.1f);
        for (int i = 0; i < ships.ShipsCount(); i++)
        {
            Vector3 p = ships.GetShip(i).transform.position;
            // One 0.1-second frame pulls every ship back to the edge, so its larger axis is
            // exactly 1000.
            Assert.Equal(1000f, Mathf.Max(Mathf.Abs(p.x), Mathf.Abs(p.z)));
        }
    }

    [Theory]
    [InlineData(750f, 0f, true, 0.5f)]
    [InlineData(0f, 750f, true, 0.5f)]
    [InlineData(300f, 0f, true, 0f)]
    [InlineData(0f, 0f, false, 0f)]
    public void LevelBoundaries_MeshFadesNearerEdge(float shipX, float cameraX, bool shown, float alpha)
    {
        LevelBoundaries boundaries = Battle().GetLevelBoundaries();
        // Ship 750 out or camera 750 out shows the boundary mesh at half alpha, a ship at 300
        // shows it at zero alpha, and both at the centre hide it; the nearer of the two decides.
        GamePlayShipsManager.Instance.GetPlayerShip().transform.position = new Vector3(shipX, 0, 0);
        GameObject.FindGameObjectWithTag("WorldCamera").transform.position = new Vector3(cameraX, 50, 0);
        EngineHost.RunFrame();
        Assert.Equal(shown, EngineHost.Get<MeshRenderer>(boundaries, "mMeshRenderer").enabled);
        if (shown) Assert.Equal(alpha, EngineHost.Get<Material>(boundaries, "mMat").GetFloat("_Alpha"), 3);
    }

    [Theory]
    [InlineData(1200f, 7f, -1500f, 1000f, 7f, -1000f)]
    [InlineData(-1001f, 0f, 1001f, -1000f, 0f, 1000f)]
    [InlineData(999f, 3f, -999f, 999f, 3f, -999f)]
    public void LevelBoundaries_ClampPointKeepsPointInSquare(float x, float y, float z, float ex, float ey, float ez)
    {
        // Each horizontal axis is clamped to ±1000 and y passes through: (1200, 7, -1500) becomes
        // (1000, 7, -1000), while (999, 3, -999) is unchanged.
        Vector3 p = Battle().GetLevelBoundaries().ClampPoint(new Vector3(x, y, z));
        Assert.Equal(new Vector3(ex, ey, ez), p);
    }

    [Fact]
    public void PathFinder_IslandsInvalid_UnderwaterHitsValid()
    {
        MapPathFinder finder = Battle(() =>
        {
            // With CreatingAssets set, the box is added to the Map prefab itself, so the instance
            // loaded next has it.
            EngineHost.CreatingAssets = true;
            GameObject shoal = new GameObject("Shoal");
            shoal.layer = LayerMask.NameToLayer("TerrainProjectileCollider");
            shoal.transform.SetParent(Resources.Load<MapInstance>(MapsManager.sMapsPath + "Archipelago/Map").transform, false);
            // The 100-tall box centred 60 below the surface spans y -110 to -10, so it sits wholly
            // under water; the point above it still counts as valid.
            shoal.transform.localPosition = new Vector3(700, -60, 700);
            shoal.AddComponent<BoxCollider>().size = new Vector3(200, 100, 200);
            EngineHost.CreatingAssets = false;
        }).GetMapPathFinder();
        Assert.False(finder.IsPositionValid(new Vector3(0, 0, 0)));
        Assert.False(finder.IsPositionValid(new Vector3(-500, 0, 250)));
        Assert.False(finder.IsPositionValid(new Vector3(500, 0, -250)));
        Assert.False(finder.IsPositionValid(new Vector3(-600, 0, -350)));
        Assert.True(finder.IsPositionValid(new Vector3(700, 0, 700)));
        Assert.True(finder.IsPositionValid(new Vector3(0, 0, 700)));
    }

    [Fact]
    public void PathFinder_RouteGoesAroundIsland()
    {
        MapPathFinder finder = Finder();
        MapPathFinderRoute route = new MapPathFinderRoute();
        // Start and end lie on either side of the island at the origin; the route's end points
        // come back as (20, 0, ±300), not the raw inputs.
        Assert.True(finder.GetRoute(new Vector3(0, 0, -300), new Vector3(0, 0, 300), route));
        Assert.Equal(new Vector3(20, 0, -300), route.GetPoint(0));
        Assert.Equal(new Vector3(20, 0, 300), route.GetPoint(route.PointsCount() - 1));
        bool around = false;
        for (int i = 0; i < route.PointsCount(); i++)
        {
            Assert.True(finder.IsPositionValid(route.GetPoint(i)));
            // Each step is under 57 units and all points are valid, and at least one point passes
            // 150 from the centre line, which shows the route goes round the island.
            if (i > 0) Assert.True(Vector3.Distance(route.GetPoint(i - 1), route.GetPoint(i)) < 57);
            around |= Mathf.Abs(route.GetPoint(i).x) > 150;
        }
        Assert.True(around);
    }

    [Fact]
    public void PathFinder_RouteInOneCellIsRawPoints_UnreachableEndFails()
    {
        MapPathFinder finder = Finder();
        MapPathFinderRoute route = new MapPathFinderRoute();
        // Start and end 10 units apart in one cell give just the two raw points.
        Assert.True(finder.GetRoute(new Vector3(0, 0, -700), new Vector3(10, 0, -690), route));
        Assert.Equal(2, route.PointsCount());
        Assert.Equal(new Vector3(0, 0, -700), route.GetPoint(0));
        Assert.Equal(new Vector3(10, 0, -690), route.GetPoint(1));
        // The origin is on the island, so the request fails and the route is left with no points.
        Assert.False(finder.GetRoute(new Vector3(0, 0, -700), Vector3.zero, route));
        Assert.Equal(0, route.PointsCount());
    }

    [Fact]
    public void PathFinder_RandomPointOnlyOnValidCellsInSquare()
    {
        MapPathFinder finder = Finder();
        Vector3 p;
        // A square of half-size 60 round the origin has no valid cell, so no point is returned.
        Assert.False(finder.GetRandomPointInSquare(Vector3.zero, 60, out p));
        for (int i = 0; i < 30; i++)
        {
            Assert.True(finder.GetRandomPointInSquare(Vector3.zero, 200, out p));
            Assert.True(finder.IsPositionValid(p));
            // Every point returned for half-size 200 is valid and within 200 of (20, 20).
            Assert.True(Mathf.Abs(p.x - 20) <= 200 && Mathf.Abs(p.z - 20) <= 200);
        }
    }

    [Theory]
    [InlineData(11f, 1)]
    [InlineData(5f, 0)]
    [InlineData(99f, 2)]
    public void Route_UpdateCurrentPointPicksNearestEarlierOnTie(float x, int expected)
    {
        TestScenes.Reset();
        MapPathFinderRoute route = new MapPathFinderRoute();
        route.Add(Vector3.zero);
        route.Add(new Vector3(10, 0, 0));
        route.Add(new Vector3(20, 0, 0));
        // The current point is the nearest route point: x = 11 gives index 1, x = 99 gives 2, and
        // x = 5, equally far from 0 and 10, keeps the earlier index 0.
        route.UpdateCurrentPoint(new Vector3(x, 0, 0));
        Assert.Equal(expected, route.GetCurrentPoint());
    }
}
