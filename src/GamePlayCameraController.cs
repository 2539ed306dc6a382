/*
 * Camera zoom states, plus a helper that clamps a zoom into the orbit range NEAR to BINOCULUS.
 */
using UnityEngine;
using DG.Tweening;

public enum CameraZoom { START = 0, NEAR = 1, FAR, BINOCULUS, SPECTATING, CARRIER_ROUTE_PLACING, BATTLE_END }

public static class CameraZoomMethods {

    /// <summary>
    /// START becomes NEAR; SPECTATING and every later state become BINOCULUS.
    /// </summary>
    public static CameraZoom ClampToOrbit(this CameraZoom zoom) {
        if (zoom > CameraZoom.BINOCULUS) {
            zoom = CameraZoom.BINOCULUS;
        } else if (zoom < CameraZoom.NEAR) {
            zoom = CameraZoom.NEAR;
        }
        return zoom;
    }

}
