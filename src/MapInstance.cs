/*
 * Sets up a loaded map at the origin. Init clones the given map data and spots, clones and sizes
 * the level boundaries, builds a path finder for the map size, and writes the map's sky, fog and
 * ambient lighting into the global RenderSettings. The getters return those clones for the rest of
 * gameplay.
 */
using UnityEngine;

public class MapInstance : MonoBehaviour
{
    [SerializeField]
    private LevelBoundaries mLevelBoundaries;

    private MapData mMapData;
    private MapSpots mMapSpots;

    private MapPathFinder mPathFinder;

    public void Init(MapData data, MapSpots spots)
    {
        transform.position = Vector3.zero;
        mMapData = Object.Instantiate(data);
        mMapSpots = Object.Instantiate(spots);
        mMapSpots.transform.position = Vector3.zero;

        // The field is replaced by its clone, so after Init it points to the live boundaries
        // rather than the serialized template.
        mLevelBoundaries = Object.Instantiate(mLevelBoundaries);
        mLevelBoundaries.SetSize(mMapData.GetSize());

        mPathFinder = new MapPathFinder();
        mPathFinder.Init(mMapData.GetSize());

        RenderSettings.skybox = mMapData.GetSky();

        // At the Max graphics level this single sky colour is overwritten below, and ambient
        // lighting switches to three colours: sky, equator and ground.
        RenderSettings.ambientSkyColor = mMapData.GetAmbientColor();
        RenderSettings.fogColor = mMapData.GetFogColor();
        RenderSettings.fogDensity = mMapData.GetFogDensity();

        GraphicsLevel level = GameData.Instance.GetSettings().CurrentGraphicsLevel();
        if (level == GraphicsLevel.Max)
        {
            RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;
            RenderSettings.ambientSkyColor = mMapData.GetAmbientSkyColor();
            RenderSettings.ambientEquatorColor = mMapData.GetAmbientEquatorColor();
            RenderSettings.ambientGroundColor = mMapData.GetAmbientGroundColor();
        }
    }

    public LevelBoundaries GetLevelBoundaries()
    {
        return mLevelBoundaries;
    }

    public MapData GetMapData()
    {
        return mMapData;
    }

    public MapSpots GetMapSpots()
    {
        return mMapSpots;
    }

    public MapPathFinder GetMapPathFinder()
    {
        return mPathFinder;
    }
}
