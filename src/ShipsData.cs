/*
 * Lazy singleton created on first access to Instance; each lookup loads the prefab again through
 * Resources.Load, which gives null for an unknown name.
 */
using UnityEngine;

/// <summary>
/// Ship prefabs by name, loaded from Resources "Ships/&lt;name&gt;".
/// </summary>
public class ShipsData
{
    private static ShipsData sInstance;

    public static ShipsData Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new ShipsData();
            }
            return sInstance;
        }
    }

    public Ship GetShipPrefab(string name)
    {
        return Resources.Load<Ship>("Ships/" + name);
    }

    public ShipData GetShipData(string name)
    {
        // With an unknown name the prefab is null, so this call throws.
        return GetShipPrefab(name).GetComponent<ShipData>();
    }
}
