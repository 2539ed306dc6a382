/*
 * Spawns shells from turret barrel ends and moves each one every frame along a closed-form
 * ballistic path from its start time. It ray-casts from the last position toward the new one
 * against terrain, hull and deck layers and applies hits, explosions and water impacts. Hit or
 * landed shells are pooled and their trails told to fade. All live shells are drawn into one mesh
 * as a head quad plus two crossed tail quads, and then the trails manager is updated. It also
 * answers whether a point can be reached over terrain and whether a secondary gun has a clear shot
 * at an enemy ship.
 */
using UnityEngine;

using System.Collections.Generic;

public class ProjectilesManager : MonoBehaviour
{
    private const int cHeadsCount = 1;

    /// <summary>
    /// Reach limit for ProjectileCanReachPosition; it also scales the spread radius in
    /// SpawnProjectiles.
    /// </summary>
    private const float sMaxShootingDistance = 5000.0f;
    /// <summary>
    /// Spread radius at the maximum distance; it shrinks in proportion to the distance to the
    /// target.
    /// </summary>
    private const float sProjectileImpactRadiusConstant = 150.0f;
    /// <summary>
    /// Multiplied by sProjectileCoveredForce, this gives a base shell speed of 6400 × 0.125 = 800.
    /// </summary>
    private const float sProjectileSpeedConstant = 6400.0f;
    private const float sProjectileSpeedoffsetConstant = 800.0f;
    private const float sProjectileCoveredForce = 0.125f;
    private const float sVertexDistanceToProjectileCenterConstant = 8.0f;
    private const float sProjectileTailLength = 60.0f;
    private const float mProjectileWaterImpactSize = 1.0f;

    private static ProjectilesManager sInstance;

    [SerializeField] private ProjectileTrailsManager mProjectileTrailsManager;

    [SerializeField] private Color mArmorPiercingColor;
    [SerializeField] private Color mHiExplosiveColor;

    private List<Projectile> mProjectiles;
    private List<Projectile> mPool;

    /// <summary>
    /// Shared buffer for all ray casts; it keeps at most 10 hits per cast.
    /// </summary>
    private RaycastHit[] mRayCastHits;

    private Mesh mMesh;
    private Vector3[] mVertices;
    private Vector2[] mUVs;
    private Color[] mColors;
    private int[] mTriangles;
    private int mLastTriangleIndex;
    private int mVertexIndex;
    private int mTriangleIndex;

    /// <summary>
    /// Damage multiplier at launch; it falls to 1 over sDmageMultiplierFallTime seconds of flight.
    /// </summary>
    private static float sDamageMultiplierMaxValue = 2.5f;
    private static float sDmageMultiplierFallTime = 2.5f;

    private int mTerrainColliderLayerMask;
    private int mShipHullColliderLayerMask;
    private int mShipDeckColliderLayerMask;

    public static ProjectilesManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    private void Awake()
    {
        sInstance = this;

        mProjectiles = new List<Projectile>();
        mPool = new List<Projectile>();
        mRayCastHits = new RaycastHit[10];

        mMesh = gameObject.GetComponent<MeshFilter>().mesh;

        mVertices = new Vector3[0];
        mUVs = new Vector2[0];
        mColors = new Color[0];
        mTriangles = new int[0];
    }

    private void Start()
    {
        // Each mask has a single bit set from the named layer's index.
        mTerrainColliderLayerMask = 1 << LayerMask.NameToLayer("TerrainProjectileCollider");
        mShipHullColliderLayerMask = 1 << LayerMask.NameToLayer("ShipHullCollider");
        mShipDeckColliderLayerMask = 1 << LayerMask.NameToLayer("ShipDeckAndTowerCollider");
    }

    private void Update()
    {
        // The mesh is rebuilt from scratch each frame; triangle indices from a longer previous
        // frame are set to 0 below so they draw nothing.
        mVertexIndex = 0;
        mTriangleIndex = 0;        

        UpdateProjectiles();

        for (int i = mTriangleIndex; i < mLastTriangleIndex; i++)
        {
            mTriangles[i] = 0;
        }

        mLastTriangleIndex = mTriangleIndex;

        mMesh.vertices = mVertices;
        mMesh.uv = mUVs;
        mMesh.colors = mColors;
        mMesh.triangles = mTriangles;

        mMesh.RecalculateBounds();

        // Runs after the projectiles, so trails of shells destroyed this frame already begin to
        // fade.
        mProjectileTrailsManager.ManualUpdate();
    }

    public void SpawnProjectiles(TurretInstance turretInstance, ShellType shellType, int availableShells, int starTime, Vector3 startOffset, Vector3 target)
    {
        // Seeding with the start time makes the same starTime always give the same spread and
        // speed offsets.
        System.Random randomGenerator = new System.Random(starTime);

        ShipWeaponSpot weaponSpot = turretInstance.GetSpot();

        ShipWeaponClassOptions classOptions = weaponSpot.GetShipWeaponClassOptions();

        Ship ownerShip = classOptions.GetShipData().GetShip();
        ShipWeaponType shipWeaponType = classOptions.GetShipWeaponType();
        int classIndex = classOptions.GetIndex();
        int turretIndex = weaponSpot.GetIndex();

        int projectileHeadID = turretInstance.GetTurretProjectileData().GetHeadID();
        float projectileScale = turretInstance.GetTurretProjectileData().GetScale() * turretInstance.transform.localScale.x;

        Transform t = turretInstance.GetTrunkTransform();

        // Fires one shell per barrel end, up to the number of shells available.
        for (int i = Mathf.Min(availableShells, turretInstance.EndsCount()), j = 0; j < i; ++j)
        {
            Vector3 endPoint = turretInstance.GetEnd(j);

            endPoint = t.TransformPoint(endPoint);

            Vector3 start = endPoint + startOffset;

            // Example: a target 2500 away gives a radius of 150 × 0.5 = 75, so each of x and z is
            // offset by at most 37.5.
            float radius = sProjectileImpactRadiusConstant * (Vector3.Distance(start, target) / sMaxShootingDistance);
            float xOffset = (float)(0.5 - randomGenerator.NextDouble()) * radius;
            float zOffset = (float)(0.5 - randomGenerator.NextDouble()) * radius;
            // The offset lies between -50 and 50, so shell speeds range around 800 by up to 50.
            float speedOffset = (float)(0.5 - randomGenerator.NextDouble()) * sProjectileSpeedoffsetConstant * sProjectileCoveredForce;
              
            Projectile projectile = null;

            // Reuses the most recently pooled projectile. Every field below is overwritten, so
            // nothing from its last flight carries over.
            if (mPool.Count > 0)
            {
                projectile = mPool[mPool.Count - 1];
                mPool.RemoveAt(mPool.Count - 1);
            }
            else
            {
                projectile = new Projectile();
            }

            Vector3 right = t.right;
            float projectileSpeed = sProjectileSpeedConstant * sProjectileCoveredForce + speedOffset;
            projectile.mOwnerShip = ownerShip;
            projectile.mWeaponType = shipWeaponType;
            projectile.mClassIndex = classIndex;
            projectile.mTurretIndex = turretIndex;

            projectile.mShellType = shellType;
            projectile.mStart = projectile.mLast = start;
            projectile.mEnd = target + new Vector3(xOffset, 0.0f, zOffset);
            projectile.mHeadID = projectileHeadID;

            // The trail gets the same start, end and speed as the shell, so both follow the same
            // arc.
            projectile.mTrail = mProjectileTrailsManager.GetNewTrail(starTime, projectileScale, projectile.mStart, projectile.mEnd, right, projectileSpeed);

            projectile.mDistanceTraveled = 0.0f;
            projectile.mTimeElapsed.Reset(starTime);

            // With a scale of 1, the corners mP1 to mP4 sit 8 units up or down and 8 units left or
            // right of the shell's center.
            float uvsScale = sVertexDistanceToProjectileCenterConstant * projectileScale;

            projectile.mP1 = (Vector3.up - right) * uvsScale;
            projectile.mP2 = (Vector3.up + right) * uvsScale;
            projectile.mP3 = (-Vector3.up - right) * uvsScale;
            projectile.mP4 = (-Vector3.up + right) * uvsScale;

            projectile.mMaxUP = Vector3.up * uvsScale;
            projectile.mMaxRight = right * uvsScale;

            Vector3 startToEnd = projectile.mEnd - projectile.mStart;

            float flyAngle = ProjectileMath.GetProjectileAngleToHitPoint(startToEnd, projectileSpeed);

            projectile.mDirectionAndSpeed = startToEnd.normalized * projectileSpeed * Mathf.Cos(flyAngle);
            projectile.mVerticalSpeed = projectileSpeed * Mathf.Sin(flyAngle);

            projectile.mDamageMultiplier = sDamageMultiplierMaxValue;

            mProjectiles.Add(projectile);
        }
    }

    public bool ProjectileCanReachPosition(Vector3 start, Vector3 end)
    {
        // Uses the base speed of 800 without spread. The arc is sampled at four equal steps of
        // flight time, and each chord between samples is ray-cast against terrain only; any hit
        // returns false.
        Vector3 startToEnd = end - start;

        if (startToEnd.magnitude > sMaxShootingDistance)
        {
            return false;
        }

        float projectileSpeed = sProjectileSpeedConstant * sProjectileCoveredForce;

        float flyAngle = ProjectileMath.GetProjectileAngleToHitPoint(startToEnd, projectileSpeed);

        Vector3 directionAndSpeed = startToEnd.normalized * projectileSpeed * Mathf.Cos(flyAngle);
        float verticalSpeed = projectileSpeed * Mathf.Sin(flyAngle);

        float flyTime = ProjectileMath.GetProjectileTimeToFlight(startToEnd, projectileSpeed);

        float time = flyTime / 4.0f;

        Vector3 lastPos = start;

        for (int i = 1; i <= 4; ++i)
        {
            float currentTime = time * i;
            Vector3 currentPos = directionAndSpeed * currentTime;
            currentPos.y = verticalSpeed * currentTime - ProjectileMath.sGravity * currentTime * currentTime;
            currentPos += start;
            Vector3 difference = currentPos - lastPos;

            int length = Physics.RaycastNonAlloc(lastPos, difference.normalized, mRayCastHits, difference.magnitude, mTerrainColliderLayerMask, QueryTriggerInteraction.Ignore);

            if (length > 0)
            {
                return false;
            }

            lastPos = currentPos;
        }

        return true;
    }

    public bool SecondaryCanShot(TurretInstance turret, Ship ship, Ship target)
    {
        // A ship of the same team is never a valid target.
        if (ship.GetShipGamePlayData().GetTeam() == target.GetShipGamePlayData().GetTeam())
        {
            return false;
        }

        float range = turret.GetSecondGunLevel().GetRange();

        Vector3 start = turret.transform.position;

        Vector3 targetDirection = target.transform.position - start;
        int mask = mTerrainColliderLayerMask | mShipHullColliderLayerMask | mShipDeckColliderLayerMask;

        // The ray runs from the turret toward the target's position for the secondary gun's range.
        // RaycastNonAlloc returns hits in no set order, so the nearest one is searched for below.
        // No hit in range returns false.
        int length = Physics.RaycastNonAlloc(start, targetDirection.normalized, mRayCastHits, range, mask, QueryTriggerInteraction.Ignore);

        if (length == 0)
        {
            return false;
        }

        int minRaycastIndex = 0;

        for (int i = 1; i < length; ++i)
        {
            if (mRayCastHits[i].distance < mRayCastHits[minRaycastIndex].distance)
            {
                minRaycastIndex = i;
            }
        }

        // The result is true only when the nearest hit is a hull or deck collider of a ship on
        // another team. That ship need not be the target; terrain or any other collider in front
        // gives false.
        bool canSetOnFire = false;

        ShipHullCollider hullCollider = mRayCastHits[minRaycastIndex].transform.GetComponent<ShipHullCollider>();

        if (hullCollider)
        {
            canSetOnFire = hullCollider.GetShip().GetShipGamePlayData().GetTeam() != ship.GetShipGamePlayData().GetTeam();
        }
        else
        {
            ShipDeckAndTowerCollider deckCollider = mRayCastHits[minRaycastIndex].transform.GetComponent<ShipDeckAndTowerCollider>();

            if (deckCollider)
            {
                canSetOnFire = deckCollider.GetShip().GetShipGamePlayData().GetTeam() != ship.GetShipGamePlayData().GetTeam();
            }
        }

        return canSetOnFire;
    }

    /// <summary>
    /// Update the projectiles. Move them and check for colliders.
    /// </summary>
    private void UpdateProjectiles()
    {
        int vertexIndex = mVertexIndex;
        int triangleIndex = mTriangleIndex;

        // The head quad takes V from 0.75 to 1 of the texture and both tail quads take V from 0 to
        // 0.75.
        float ux = 0.0f;
        float uy = ux + 1.0f;
        float vy = 0.75f;

        Vector2 minU_maxV = new Vector2(ux, 1.0f);
        Vector2 maxU_maxV = new Vector2(uy, 1.0f);
        Vector2 minU_minV = new Vector2(ux, vy);
        Vector2 maxU_minV = new Vector2(uy, vy);
        Vector2 minU_middleV = new Vector2(ux, vy);
        Vector2 maxU_middleV = new Vector2(uy, vy);
        Vector2 minU_minV2 = new Vector2(ux, 0.0f);
        Vector2 maxU_minV2 = new Vector2(uy, 0.0f);

        Vector3 lastPos = Vector3.zero;
        Vector3 direction = Vector3.zero;
        Vector3 movement = Vector3.zero;
        Vector3 endTailPos = Vector3.zero;

        Color color = Color.white;

        // Room for three quads per projectile is reserved before the loop; destroyed projectiles
        // write nothing, so this is always enough.
        CheckVertexBuffer(3 * mProjectiles.Count * 4);
        CheckTriangleBuffer(3 * mProjectiles.Count * 6);

        RaycastHit raycastHit = new RaycastHit();

        for (int i = 0; i < mProjectiles.Count; ++i)
        {
            Projectile projectile = mProjectiles[i];

            projectile.mTimeElapsed.UpdateTime();

            float time = projectile.mTimeElapsed.TimeElapsed();

            if (time > sDmageMultiplierFallTime)
            {
                projectile.mDamageMultiplier = 1.0f;
            }
            else
            {
                // The multiplier falls from 2.5 at launch to 1 at 2.5 s and stays at 1 after.
                projectile.mDamageMultiplier = Mathf.Lerp(sDamageMultiplierMaxValue, 1.0f, Easing.Quadratic.Out(time / sDmageMultiplierFallTime));
            }
            
            lastPos = projectile.mDirectionAndSpeed * time;
            lastPos.y = projectile.mVerticalSpeed * time - ProjectileMath.sGravity * time * time;
            lastPos += projectile.mStart;

            movement = lastPos - projectile.mLast;
            direction = movement.normalized;

            float magnitude = movement.magnitude;

            int mask = mTerrainColliderLayerMask | mShipHullColliderLayerMask | mShipDeckColliderLayerMask;

            // The ray starts at last frame's position and reaches 1.5 times this frame's movement,
            // so it also looks past the new position.
            int length = Physics.RaycastNonAlloc(projectile.mLast, direction, mRayCastHits, magnitude * 1.5f, mask, QueryTriggerInteraction.Ignore);

            bool shouldDestroyProjectile = false;

            if (length > 0)
            {
                int minRaycastIndex = 0;

                for (int j = 1; j < length; ++j)
                {
                    if (mRayCastHits[j].distance < mRayCastHits[minRaycastIndex].distance)
                    {
                        minRaycastIndex = j;
                    }
                }

                raycastHit = mRayCastHits[minRaycastIndex];

                Vector3 raycastPoint = raycastHit.point;

                // Effects are placed 2 units back along the flight direction from the hit point.
                Vector3 explosionPoint = raycastPoint - (direction * 2.0f);
               
                ShipHullCollider hullCollider = mRayCastHits[minRaycastIndex].transform.GetComponent<ShipHullCollider>();

                if (hullCollider)
                {
                    Ship ship = hullCollider.GetShip();

                    // A hit on the firing ship's own hull is ignored and the projectile flies on.
                    if (ship != projectile.mOwnerShip)
                    {
                        float hitAngle = Vector3.Angle(raycastHit.normal, -direction);
                       
                        // A near-grazing hit, at more than 85 degrees between the surface normal
                        // and the incoming direction, only plays a ricochet sound and does no
                        // damage, but the shell is still destroyed.
                        if (hitAngle > 85.0f && hitAngle <= 90)
                        {
                            // ricochet sound
                            ship.GetShipSounds().OnRicochet();
                        }
                        else
                        {
                            hullCollider.OnProjectileHit(projectile.mOwnerShip, 
                                                         projectile.mShellType, 
                                                         projectile.mDamageMultiplier, 
                                                         projectile.mWeaponType,
                                                         projectile.mClassIndex, 
                                                         projectile.mTurretIndex, 
                                                         raycastPoint);
                        }

                        GamePlayProjectileHitFXManager.Instance.InstantiateExplosion(explosionPoint);

                        shouldDestroyProjectile = true;
                    }
                }
                else
                {
                    ShipDeckAndTowerCollider deckCollider = mRayCastHits[minRaycastIndex].transform.GetComponent<ShipDeckAndTowerCollider>();
                                            
                    if (deckCollider)
                    {
                        Ship ship = deckCollider.GetShip();

                        // Deck and tower hits have no ricochet check. Hits on the firing ship are
                        // ignored here as well.
                        if (ship != projectile.mOwnerShip)
                        {
                            deckCollider.OnProjectileHit(projectile.mOwnerShip, 
                                                         projectile.mShellType, 
                                                         projectile.mDamageMultiplier,
                                                         projectile.mWeaponType,
                                                         projectile.mClassIndex, 
                                                         projectile.mTurretIndex, 
                                                         raycastPoint);

                            GamePlayProjectileHitFXManager.Instance.InstantiateExplosion(explosionPoint);

                            shouldDestroyProjectile = true;
                        }
                    }
                    else
                    {
                        // Any other collider in the masks, such as terrain, destroys the shell
                        // with an explosion.
                        GamePlayProjectileHitFXManager.Instance.InstantiateExplosion(explosionPoint);
                        shouldDestroyProjectile = true;
                    }
                }
            }
            else
            {
                // With nothing hit, a shell at or below height 0 makes a water impact at the
                // surface and is destroyed.
                if (lastPos.y <= 0.0f)
                {
                    GamePlayWaterImpactManager.Instance.InstantiateWaterImpact(new Vector3(lastPos.x, 0.0f, lastPos.z), mProjectileWaterImpactSize);

                    shouldDestroyProjectile = true;
                }
            }

            if (shouldDestroyProjectile)
            {
                // The trail is not pooled here; it fades and is pooled by ProjectileTrailsManager.
                projectile.mTrail.OnProjectileDestroyed();

                mPool.Add(projectile);
                mProjectiles.RemoveAt(i);
                // Stepping back keeps the projectile shifted into slot i from being skipped.
                i--;
            }
            else
            {
                projectile.mDistanceTraveled += magnitude;
                projectile.mLast = lastPos;
                // The tail length is the smaller of 60 and the distance flown, so a shell that has
                // flown 25 shows a 25-unit tail reaching back toward where it started.
                endTailPos = lastPos - (direction * Mathf.Min(sProjectileTailLength, projectile.mDistanceTraveled));

                ShellType shellType = projectile.mShellType;

                if (shellType == ShellType.ArmorPeacing)
                {
                    color = mArmorPiercingColor;
                }
                else if (shellType == ShellType.HiExplosive)
                {
                    color = mHiExplosiveColor;
                }
                else
                {
                    CSLog.ThrowException("Unknown shell type: " + (int)shellType);
                }

                // Head quad: the four precomputed corners around the current position.
                mVertices[vertexIndex]      = lastPos + projectile.mP1;
                mVertices[vertexIndex + 1]  = lastPos + projectile.mP2;
                mVertices[vertexIndex + 2]  = lastPos + projectile.mP3;
                mVertices[vertexIndex + 3]  = lastPos + projectile.mP4;

                mUVs[vertexIndex]        = minU_maxV;
                mUVs[vertexIndex + 1]    = maxU_maxV;
                mUVs[vertexIndex + 2]    = minU_minV;
                mUVs[vertexIndex + 3]    = maxU_minV;

                mColors[vertexIndex]     = color;
                mColors[vertexIndex + 1] = color;
                mColors[vertexIndex + 2] = color;
                mColors[vertexIndex + 3] = color;

                mTriangles[triangleIndex]     = vertexIndex;
                mTriangles[triangleIndex + 1] = vertexIndex + 1;
                mTriangles[triangleIndex + 2] = vertexIndex + 2;
                mTriangles[triangleIndex + 3] = vertexIndex + 1;
                mTriangles[triangleIndex + 4] = vertexIndex + 3;
                mTriangles[triangleIndex + 5] = vertexIndex + 2;

                vertexIndex += 4;
                triangleIndex += 6;

                // First tail quad, spread along world up between the head and the tail end.
                mVertices[vertexIndex]      = lastPos + projectile.mMaxUP;
                mVertices[vertexIndex + 1]  = lastPos - projectile.mMaxUP;
                mVertices[vertexIndex + 2]  = endTailPos + projectile.mMaxUP;
                mVertices[vertexIndex + 3]  = endTailPos - projectile.mMaxUP;

                mUVs[vertexIndex]        = minU_middleV;
                mUVs[vertexIndex + 1]    = maxU_middleV;
                mUVs[vertexIndex + 2]    = minU_minV2;
                mUVs[vertexIndex + 3]    = maxU_minV2;

                mColors[vertexIndex]     = color;
                mColors[vertexIndex + 1] = color;
                mColors[vertexIndex + 2] = color;
                mColors[vertexIndex + 3] = color;

                mTriangles[triangleIndex]     = vertexIndex;
                mTriangles[triangleIndex + 1] = vertexIndex + 2;
                mTriangles[triangleIndex + 2] = vertexIndex + 1;
                mTriangles[triangleIndex + 3] = vertexIndex + 2;
                mTriangles[triangleIndex + 4] = vertexIndex + 3;
                mTriangles[triangleIndex + 5] = vertexIndex + 1;

                vertexIndex += 4;
                triangleIndex += 6;

                // Second tail quad, spread along the turret's right direction, crossing the first
                // so the tail shows from more angles.
                mVertices[vertexIndex]      = lastPos + projectile.mMaxRight;
                mVertices[vertexIndex + 1]  = lastPos - projectile.mMaxRight;
                mVertices[vertexIndex + 2]  = endTailPos + projectile.mMaxRight;
                mVertices[vertexIndex + 3]  = endTailPos - projectile.mMaxRight;

                mUVs[vertexIndex]        = minU_middleV;
                mUVs[vertexIndex + 1]    = maxU_middleV;
                mUVs[vertexIndex + 2]    = minU_minV2;
                mUVs[vertexIndex + 3]    = maxU_minV2;

                mColors[vertexIndex]     = color;
                mColors[vertexIndex + 1] = color;
                mColors[vertexIndex + 2] = color;
                mColors[vertexIndex + 3] = color;

                mTriangles[triangleIndex]     = vertexIndex;
                mTriangles[triangleIndex + 1] = vertexIndex + 2;
                mTriangles[triangleIndex + 2] = vertexIndex + 1;
                mTriangles[triangleIndex + 3] = vertexIndex + 2;
                mTriangles[triangleIndex + 4] = vertexIndex + 3;
                mTriangles[triangleIndex + 5] = vertexIndex + 1;

                vertexIndex += 4;
                triangleIndex += 6;
            }
        }

        mVertexIndex = vertexIndex;
        mTriangleIndex = triangleIndex;
    }

    private void CheckVertexBuffer(int needed)
    {
        // Grows the arrays to exactly the needed size and keeps their contents; they never shrink.
        if (mVertexIndex + needed > mVertices.Length)
        {
            int newSize = mVertexIndex + needed;
            System.Array.Resize(ref mVertices, newSize);
            System.Array.Resize(ref mUVs, newSize);
            System.Array.Resize(ref mColors, newSize);
        }
    }

    private void CheckTriangleBuffer(int needed)
    {
        if (mTriangleIndex + needed > mTriangles.Length)
        {
            System.Array.Resize(ref mTriangles, mTriangleIndex + needed);
        }
    }
}
