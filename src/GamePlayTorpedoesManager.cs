/*
 * Moves each launched torpedo along a flat line at height 0 every frame. A torpedo ends on the
 * nearest terrain or hull hit, or when it has run its full range. Torpedoes are plain records in
 * one list; Update advances them and drops the ones that have ended. Launch reads speed, range and
 * damage from the level at launch time, and TorpedoCanReachPosition lets callers test a straight
 * run against terrain beforehand.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Runs the torpedoes in flight at water level: each ends on the first hull (not its own ship's)
/// or land it meets, damaging the hit ship, or at its range.
/// </summary>
public class GamePlayTorpedoesManager : MonoBehaviour {

    private const float sMaxTorpedoDistance = 2500f;

    private static GamePlayTorpedoesManager sInstance;

    private List<Torpedo> mTorpedoes;
    private RaycastHit[] mRayCastHits;
    private int mTerrainLayerMask;
    private int mHullLayerMask;

    public static GamePlayTorpedoesManager Instance {
        get {
            return sInstance;
        }
    }

    private void Awake() {
        sInstance = this;
        mTorpedoes = new List<Torpedo>();
        // Shared buffer for the non-allocating raycasts; it holds at most 10 hits, and any further
        // hits in one cast are not reported.
        mRayCastHits = new RaycastHit[10];
        mTerrainLayerMask = 1 << LayerMask.NameToLayer("TerrainProjectileCollider");
        mHullLayerMask = 1 << LayerMask.NameToLayer("ShipHullCollider");
    }

    public bool TorpedoCanReachPosition(Vector3 from, Vector3 to) {
        Vector3 direction = to - from;
        float distance = direction.magnitude;
        // True only within 2500 units and with no terrain collider on the straight segment; hulls
        // are not tested here.
        return distance <= sMaxTorpedoDistance
            && Physics.RaycastNonAlloc(from, direction.normalized, mRayCastHits, distance, mTerrainLayerMask, QueryTriggerInteraction.Ignore) == 0;
    }

    public void Launch(Ship ownerShip, Vector3 position, float yaw, TorpedoInstanceLevel level) {
        Torpedo torpedo = new Torpedo();
        torpedo.mOwnerShip = ownerShip;
        torpedo.mPosition = new Vector3(position.x, 0, position.z);
        // Yaw is in degrees around Y: 0 points along +Z and 90 along +X.
        torpedo.mDirection = new Vector3(Mathf.Sin(yaw * Mathf.Deg2Rad), 0, Mathf.Cos(yaw * Mathf.Deg2Rad));
        torpedo.mSpeed = level.GetSpeed();
        torpedo.mRange = level.GetRange();
        torpedo.mDamage = level.GetDamage();
        mTorpedoes.Add(torpedo);
    }

    private void Update() {
        // Walking backwards keeps RemoveAt from shifting the torpedoes that are still to be
        // visited.
        for (int i = mTorpedoes.Count - 1; i >= 0; i--) {
            if (MoveTorpedo(mTorpedoes[i])) {
                mTorpedoes.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns true when the torpedo has ended.
    /// </summary>
    private bool MoveTorpedo(Torpedo torpedo) {
        // The step is capped at the range left, so a torpedo with 5 units left and a 12-unit frame
        // step moves only 5 and ends exactly at its range.
        float step = Mathf.Min(torpedo.mSpeed * Time.deltaTime, torpedo.mRange - torpedo.mDistanceTraveled);
        int length = Physics.RaycastNonAlloc(torpedo.mPosition, torpedo.mDirection, mRayCastHits, step, mTerrainLayerMask | mHullLayerMask, QueryTriggerInteraction.Ignore);
        int nearest = -1;
        for (int i = 0; i < length; i++) {
            ShipHullCollider hull = mRayCastHits[i].transform.GetComponent<ShipHullCollider>();
            if ((!hull || hull.GetShip() != torpedo.mOwnerShip) && (nearest < 0 || mRayCastHits[i].distance < mRayCastHits[nearest].distance)) {
                nearest = i;
            }
        }
        if (nearest >= 0) {
            ShipHullCollider hull = mRayCastHits[nearest].transform.GetComponent<ShipHullCollider>();
            if (hull) {
                hull.GetShip().OnHit(torpedo.mOwnerShip, ShipWeaponType.Torpedo, torpedo.mDamage, mRayCastHits[nearest].point);
            }
            return true;
        }
        torpedo.mPosition += torpedo.mDirection * step;
        torpedo.mDistanceTraveled += step;
        return torpedo.mDistanceTraveled >= torpedo.mRange;
    }

}
