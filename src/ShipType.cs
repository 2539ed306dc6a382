/*
 * Ship classes; the icon path uses each value's name, so a renamed value needs a sprite of the new
 * name.
 */
using UnityEngine;

public enum ShipType { Destroyer = 0, Cruiser, Battleship }

public static class ShipTypeMethods {

    /// <summary>The type's icon sprite, from Resources/Sprites/ShipTypes/&lt;type&gt;.</summary>
    public static Sprite GetIcon(this ShipType type) {
        return Resources.Load<Sprite>("Sprites/ShipTypes/" + type);
    }

}
