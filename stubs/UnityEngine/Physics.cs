// Unity engine stand-in: Collider, BoxCollider, Physics.RaycastNonAlloc, RaycastHit and LayerMask.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Ray queries walk every active, non-asset object in World whose layer the mask lets through
    /// and test each enabled collider on it. Hits are kept in the order they are found until the
    /// results array is full.
    /// </summary>
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        internal bool mEnabled = true;
        internal bool mIsTrigger;

        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        public bool isTrigger { get { return mIsTrigger; } set { mIsTrigger = value; } }

        /// <summary>
        /// Any collider other than BoxCollider is never hit in this stub, unlike Unity, where every
        /// collider shape answers raycasts.
        /// </summary>
        internal virtual bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        internal Vector3 mCenter;
        internal Vector3 mSize = Vector3.one;

        public Vector3 center { get { return mCenter; } set { mCenter = value; } }
        public Vector3 size { get { return mSize; } set { mSize = value; } }

        internal override bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Matrix4x4 toLocal = transform.worldToLocalMatrix;
            Vector3 o = toLocal.MultiplyPoint3x4(origin) - mCenter, d = toLocal.MultiplyVector(direction);
            Vector3 ext = mSize * 0.5f;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float e = Math.Abs(ext[i]);
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < -e || o[i] > e) return false;
                    continue;
                }
                float t1 = (-e - o[i]) / d[i], t2 = (e - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                tMax = Math.Min(tMax, t2);
            }
            if (axis < 0 || tMin > tMax || tMin < 0) return false;
            Vector3 localPoint = o + d * tMin + mCenter;
            Vector3 point = transform.TransformPoint(localPoint);
            float distance = Vector3.Distance(origin, point);
            if (distance > maxDistance) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1 : 1;
            hit.point = point;
            hit.normal = new Vector3(toLocal.m00 * n.x + toLocal.m10 * n.y + toLocal.m20 * n.z, toLocal.m01 * n.x + toLocal.m11 * n.y + toLocal.m21 * n.z, toLocal.m02 * n.x + toLocal.m12 * n.y + toLocal.m22 * n.z).normalized;
            hit.distance = distance;
            hit.collider = this;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int n = 0;
            direction = direction.normalized;
            if (direction == Vector3.zero) return 0;
            bool triggers = queryTriggerInteraction != QueryTriggerInteraction.Ignore;
            foreach (GameObject go in World.sObjects)
            {
                if (go.mIsAsset || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (Component c in go.mComponents)
                {
                    Collider col = c as Collider;
                    RaycastHit hit;
                    if (n < results.Length && col != null && col.mEnabled && (triggers || !col.mIsTrigger) && col.Raycast(origin, direction, maxDistance, out hit)) results[n++] = hit;
                }
            }
            return n;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] sNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "TerrainProjectileCollider", "ShipHullCollider", "ShipDeckAndTowerCollider" };

        /// <summary>
        /// Layer names come from a fixed table here rather than from the project's layer settings,
        /// as they do in Unity.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(sNames, layerName); }
    }
}
