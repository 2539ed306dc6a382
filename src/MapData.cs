/*
 * Holds one map's look and size for one weather as a ScriptableObject asset, read only through its
 * getters. MapsManager.InstantiateMap loads it from the map's folder under the weather's name and
 * passes it to the map instance's Init together with the spots.
 */
using UnityEngine;

/// <summary>
/// Size, sky, fog and ambient lighting of one map in one weather.
/// </summary>
public class MapData : ScriptableObject
{
    [SerializeField]
    private int mSize;
    [SerializeField]
    private Material mSky;
    [SerializeField]
    private Color mAmbientColor;
    [SerializeField]
    private Color mFogColor;
    [SerializeField]
    private float mFogDensity;
    [SerializeField]
    private Color mAmbientSkyColor;
    [SerializeField]
    private Color mAmbientEquatorColor;
    [SerializeField]
    private Color mAmbientGroundColor;

    public int GetSize()
    {
        return mSize;
    }

    public Material GetSky()
    {
        return mSky;
    }

    public Color GetAmbientColor()
    {
        return mAmbientColor;
    }

    public Color GetFogColor()
    {
        return mFogColor;
    }

    public float GetFogDensity()
    {
        return mFogDensity;
    }

    public Color GetAmbientSkyColor()
    {
        return mAmbientSkyColor;
    }

    public Color GetAmbientEquatorColor()
    {
        return mAmbientEquatorColor;
    }

    public Color GetAmbientGroundColor()
    {
        return mAmbientGroundColor;
    }
}
