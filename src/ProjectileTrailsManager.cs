/*
 * Builds one shared mesh for all shell trails on each ManualUpdate, which ProjectilesManager calls
 * after drawing its own projectiles. Trails come from GetNewTrail, which reuses pooled instances.
 * After a trail's projectile dies, the trail fades for sHideOutTime seconds and then goes back to
 * the pool. Each trail draws a head cross at the shell's position and up to mBackSteps rings
 * placed further back in flight time. Each ring widens with age and is joined to the one before it
 * by two crossed quads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileTrailsManager : MonoBehaviour
{
    /// <summary>
    /// Seconds a trail takes to fade after its projectile is destroyed.
    /// </summary>
    private const float sHideOutTime = 1.5f;
    /// <summary>
    /// How much a ring widens per second of flight time it lies behind the head.
    /// </summary>
    private const float sBackTickness = 3.0f;

    private List<ProjectileTrail> mTrails;
    private List<ProjectileTrail> mPool;

    private Mesh mMesh;
    private Vector3[] mVertices;
    private Vector2[] mUVs;
    private Vector2[] mAlphas;
    private int[] mTriangles;
    private int mVertexIndex;
    private int mTriangleIndex;
    private int mLastTriangleIndex;

    /// <summary>
    /// Number of rings behind the head and the flight time between them, set from the graphics
    /// level in Start.
    /// </summary>
    private float mBackSteps;
    private float mTimeStep;


    private void Awake()
    {
        mTrails = new List<ProjectileTrail>();
        mPool = new List<ProjectileTrail>();
        mVertices = new Vector3[0];
        mUVs = new Vector2[0];
        mAlphas = new Vector2[0];
        mTriangles = new int[0];
        // The arrays start empty and only grow, in CheckVertexBuffer and CheckTriangleBuffer.
        mMesh = gameObject.GetComponent<MeshFilter>().mesh;
    }

    private void Start()
    {
        GraphicsLevel graphicsLevel = GameData.Instance.GetSettings().CurrentGraphicsLevel();

        // Min gives 1 ring 0.2 s back, Medium 2 rings spanning 0.6 s, Max 3 rings spanning 0.9 s.
        // Any other level leaves both at 0, so only head crosses are written and no triangles are
        // built.
        if (graphicsLevel == GraphicsLevel.Min)
        {
            mBackSteps = 1.0f;
            mTimeStep = 0.2f;
        }
        else if (graphicsLevel == GraphicsLevel.Medium)
        {
            mBackSteps = 2.0f;
            mTimeStep = 0.3f;
        }
        else if (graphicsLevel == GraphicsLevel.Max)
        {
            mBackSteps = 3.0f;
            mTimeStep = 0.3f;
        }
    }

    public void ManualUpdate()
    {
        mVertexIndex = 0;
        mTriangleIndex = 0;        

        UpdateTrails();

        // The arrays never shrink, so indices left from a longer previous frame are set to 0. This
        // turns them into degenerate triangles that draw nothing.
        for (int i = mTriangleIndex; i < mLastTriangleIndex; i++)
        {
            mTriangles[i] = 0;
        }

        mLastTriangleIndex = mTriangleIndex;

        // Whole arrays are uploaded. Vertices past those used this frame are stale, but no
        // triangle refers to them.
        mMesh.vertices = mVertices;
        mMesh.uv = mUVs;
        mMesh.uv2 = mAlphas;
        mMesh.triangles = mTriangles;

        mMesh.RecalculateBounds();
    }

    public ProjectileTrail GetNewTrail(int starTime, float scale, Vector3 start, Vector3 end, Vector3 right, float speed)
    {
        ProjectileTrail trail = null;

        // Takes the most recently pooled trail. OnStart overwrites all of its state, and the
        // caller keeps the returned reference so it can call OnProjectileDestroyed later.
        if (mPool.Count > 0)
        {
            trail = mPool[mPool.Count - 1];
            mPool.RemoveAt(mPool.Count - 1);
        }
        else
        {
            trail = new ProjectileTrail();
        }

        trail.OnStart(starTime, scale, start, end, right, speed);

        mTrails.Add(trail);

        return trail;
    }

    private void UpdateTrails()
    {
        int vertexIndex = mVertexIndex;
        int triangleIndex = mTriangleIndex;

        float backLength = mBackSteps * mTimeStep;

        bool endSegment;

        Vector3 lastPos;
        Vector3 currentPos;
        Vector3 maxUp = Vector3.up;
        Vector2 maxAlpha = Vector2.one;

        for (int i = 0; i < mTrails.Count; i++)
        {
            ProjectileTrail trail = mTrails[i];

            // A dead trail counts real frame time toward its fade. At sHideOutTime it moves to the
            // pool, and i is stepped back so the trail shifted into slot i is not skipped.
            if (trail.mProjectileIsDead)
            {
                trail.mTimeSinceProjectileDied += Time.deltaTime;
                trail.mTimeElapsed.AddOffset(0.0001f);
                if (trail.mTimeSinceProjectileDied >= sHideOutTime)
                {
                    mPool.Add(mTrails[i]);
                    mTrails.RemoveAt(i);
                    i--;
                    continue;
                }
            }
            else
            {
                trail.mTimeElapsed.UpdateTime();
            }

            float time = trail.mTimeElapsed.TimeElapsed();

            float deltaTime = time - trail.mLastTime;
            trail.mLastTime = time;

            lastPos = trail.mDirectionAndSpeed * time;
            // The height comes from vertical speed and gravity instead of the y of
            // mDirectionAndSpeed, matching how ProjectilesManager moves the shell.
            lastPos.y = trail.mVerticalSpeed * time - ProjectileMath.sGravity * time * time;
            lastPos += trail.mStart;

            // The distance grows by scalar speed times elapsed time, and it sets the texture
            // coordinate, so the texture moves along the trail as the shell flies.
            trail.mDistanceTraveled += trail.mSpeed * deltaTime;
            trail.mLastPos = lastPos;

            float uvX = trail.mDistanceTraveled;
            float trailWidth = trail.mWidth;
            // Texture length along the trail; a width of 2 gives 16, so V is the distance divided
            // by 16.
            float uvLenght = trailWidth * trailWidth * 4;

            // 1 while the projectile lives; 0.75 s after its death it is 0.5.
            float currentAlpha = 1.0f - (trail.mTimeSinceProjectileDied / sHideOutTime);

            // The index fields must match the local cursors before each Check call, because those
            // methods read the fields.
            mVertexIndex = vertexIndex;
            mTriangleIndex = triangleIndex;

            CheckVertexBuffer(4);

            mVertices[vertexIndex]      = lastPos + trail.mMaxUp;
            mVertices[vertexIndex + 1]  = lastPos - trail.mMaxUp;
            mVertices[vertexIndex + 2]  = lastPos + trail.mMaxRight;
            mVertices[vertexIndex + 3]  = lastPos - trail.mMaxRight;

            mUVs[vertexIndex]        = new Vector2(0.0f, uvX / uvLenght);
            mUVs[vertexIndex + 1]    = new Vector2(1.0f, uvX / uvLenght);
            mUVs[vertexIndex + 2]    = new Vector2(0.0f, uvX / uvLenght);
            mUVs[vertexIndex + 3]    = new Vector2(1.0f, uvX / uvLenght);

            // A live trail writes (1, 1) into uv2; a fading one writes (alpha, 0).
            if (currentAlpha == 1.0f)
            {
                mAlphas[vertexIndex]        = maxAlpha;
                mAlphas[vertexIndex + 1]    = maxAlpha;
                mAlphas[vertexIndex + 2]    = maxAlpha;
                mAlphas[vertexIndex + 3]    = maxAlpha;
            }
            else
            {
                mAlphas[vertexIndex]        = new Vector2(currentAlpha, 0.0f);
                mAlphas[vertexIndex + 1]    = new Vector2(currentAlpha, 0.0f);
                mAlphas[vertexIndex + 2]    = new Vector2(currentAlpha, 0.0f);
                mAlphas[vertexIndex + 3]    = new Vector2(currentAlpha, 0.0f);
            }

            vertexIndex += 4;

            float lastBackLength = 0.0f;
            float deltaBackLength = 0.0f;
            float scale = 0.0f;
            float alpha = 0.0f;

            for (int backStep = 0; backStep < mBackSteps; backStep++)
            {
                endSegment = false;

                // The last step is shortened when the trail is younger than the ring span. Example
                // with 3 steps of 0.3 and time 0.45: step one gives lastBackLength 0.3, backAlpha
                // 0.667 and time 0.15. Step two adds 0.15, giving lastBackLength 0.45 and
                // backAlpha 0.5. Time then drops below 0, so the ring is placed at the start point
                // and the loop ends.
                deltaBackLength = Mathf.Min(time, mTimeStep);
                lastBackLength += deltaBackLength;

                float backAlpha = 1.0f - (lastBackLength / backLength);

                time -= mTimeStep;
                if (time <= 0)
                {
                    endSegment = true;

                    time = 0.0f;
                }

                currentPos = trail.mDirectionAndSpeed * time;
                currentPos.y = trail.mVerticalSpeed * time - ProjectileMath.sGravity * time * time;
                currentPos += trail.mStart;
                
                // Moving the texture coordinate back by the distance covered in that time keeps
                // the texture continuous from the head to the ring.
                uvX -= (trail.mSpeed * deltaBackLength);

                mVertexIndex = vertexIndex;
                mTriangleIndex = triangleIndex;

                CheckVertexBuffer(4);
                CheckTriangleBuffer(12);

                // A width of 2 at 0.3 s back gives 2 + 0.3 × 3 = 2.9.
                scale = trailWidth + lastBackLength * sBackTickness;

                mVertices[vertexIndex] = currentPos + maxUp * scale;
                mVertices[vertexIndex + 1] = currentPos - maxUp * scale;
                mVertices[vertexIndex + 2] = currentPos + trail.mRight * scale;
                mVertices[vertexIndex + 3] = currentPos - trail.mRight * scale;

                mUVs[vertexIndex] = new Vector2(0.0f, uvX / uvLenght);
                mUVs[vertexIndex + 1] = new Vector2(1.0f, uvX / uvLenght);
                mUVs[vertexIndex + 2] = new Vector2(0.0f, uvX / uvLenght);
                mUVs[vertexIndex + 3] = new Vector2(1.0f, uvX / uvLenght);

                alpha = currentAlpha * backAlpha;
                mAlphas[vertexIndex] = new Vector2(alpha, 0.0f);
                mAlphas[vertexIndex + 1] = new Vector2(alpha, 0.0f);
                mAlphas[vertexIndex + 2] = new Vector2(alpha, 0.0f);
                mAlphas[vertexIndex + 3] = new Vector2(alpha, 0.0f);

                // The 12 indices make four triangles: a vertical ribbon joining the up and down
                // vertices of the previous ring (or head cross) to this one, and a horizontal
                // ribbon doing the same for the right and left vertices.
                mTriangles[triangleIndex]     = vertexIndex - 4;
                mTriangles[triangleIndex + 1] = vertexIndex;
                mTriangles[triangleIndex + 2] = vertexIndex - 3;
                mTriangles[triangleIndex + 3] = vertexIndex;
                mTriangles[triangleIndex + 4] = vertexIndex + 1;
                mTriangles[triangleIndex + 5] = vertexIndex - 3;
                mTriangles[triangleIndex + 6] = vertexIndex - 2;
                mTriangles[triangleIndex + 7] = vertexIndex + 2;                
                mTriangles[triangleIndex + 8] = vertexIndex - 1;
                mTriangles[triangleIndex + 9] = vertexIndex + 2;
                mTriangles[triangleIndex +10] = vertexIndex + 3;
                mTriangles[triangleIndex +11] = vertexIndex - 1;

                vertexIndex += 4;
                triangleIndex += 12;

                if (endSegment)
                {
                    break;
                }

                lastPos = currentPos;
            }
        }

        mVertexIndex = vertexIndex;
        mTriangleIndex = triangleIndex;
    }

    private void CheckVertexBuffer(int needed)
    {
        // Doubling the request grows the arrays to twice the needed room past the cursor, so later
        // writes in the same pass usually need no further resize.
        needed *= 2;

        if (mVertexIndex + needed > mVertices.Length)
        {
            int newSize = mVertexIndex + needed;
            System.Array.Resize(ref mVertices, newSize);
            System.Array.Resize(ref mUVs, newSize);
            System.Array.Resize(ref mAlphas, newSize);
        }
    }

    private void CheckTriangleBuffer(int needed)
    {
        needed *= 2;

        if (mTriangleIndex + needed > mTriangles.Length)
        {
            System.Array.Resize(ref mTriangles, mTriangleIndex + needed);
        }
    }
}
