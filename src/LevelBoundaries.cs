/*
 * Enforces and shows the square play area centred on the world origin. SetSize fixes the
 * half-width. LateUpdate clamps every ship from GamePlayShipsManager back inside the area after
 * the frame's movement, then fades the border mesh in as the camera or the player ship nears an
 * edge. SetSize and Start must both have run before LateUpdate, since a zero half-width would
 * clamp every ship to the origin.
 */
using UnityEngine;

public class LevelBoundaries : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer mMeshRenderer;

    private Material mMat;
    private float mHalf;

	void Start()
    {
        // Reading .material gives this renderer its own material instance, so the _Alpha changes
        // affect only this border.
        mMat = mMeshRenderer.material;
        transform.position = Vector3.zero;

    }
    void LateUpdate()
    {
        GamePlayShipsManager shipsManager = GamePlayShipsManager.Instance;
        for (int i = 0; i < shipsManager.ShipsCount(); ++i)
        {
            ClampObject(shipsManager.GetShip(i).transform);
        }

        CheckAlpha();
    }

    public void SetSize(int size)
    {
        mHalf = size * 0.5f;
        // A size of 2000 gives mHalf 1000 and a scale of 200 on x and z. Dividing by 5 makes a
        // 10-unit mesh span the full width, while y stays at 5.
        float planeScale = mHalf / 5.0f;
        transform.localScale = new Vector3(planeScale, 5, planeScale);
    }

    public Vector3 ClampPoint(Vector3 point)
    {
        // Returns a copy of point clamped to the square on x and z, leaving y untouched.
        if (point.x < -mHalf)
        {
            point.x = -mHalf;
        }
        if (point.x > mHalf)
        {
            point.x = mHalf;
        }
        if (point.z < -mHalf)
        {
            point.z = -mHalf;
        }
        if (point.z > mHalf)
        {
            point.z = mHalf;
        }

        return point;
    }

    public void ClampObject(Transform t)
    {
        Vector3 point = t.position;
        bool changed = false;

        if (point.x < -mHalf)
        {
            point.x = -mHalf;
            changed = true;
        }
        if (point.x > mHalf)
        {
            point.x = mHalf;
            changed = true;
        }
        if (point.z < -mHalf)
        {
            point.z = -mHalf;
            changed = true;
        }
        if (point.z > mHalf)
        {
            point.z = mHalf;
            changed = true;
        }

        // The position is written only when an axis was out of range, so ships inside the area are
        // not touched.
        if (changed)
        {
            t.position = point;
        }
    }
    
    private void CheckAlpha()
    {
        Ship playerShip = GamePlayShipsManager.Instance.GetPlayerShip();
        
        if (playerShip == null)
            return;

        float cameraDist = GetMinDitanceToBorder(GamePlayGlobalData.Instance.GetWorldCameraPos());
        float shipDist = GetMinDitanceToBorder(playerShip.transform.position);

        float minDist = Mathf.Min(cameraDist, shipDist);

        // Worked values: at 250 units from the nearest edge the alpha is 0.5, and from 500 upward
        // it is 0 though still drawn. At 1000 or more the renderer is switched off.
        if (minDist >= 1000)
        {
            mMeshRenderer.enabled = false;
        }
        else
        {
            mMeshRenderer.enabled = true;

            mMat.SetFloat("_Alpha", 1 - Mathf.Clamp01(minDist / 500));
        }
    }

    private float GetMinDitanceToBorder(Vector3 pos)
    {
        // These are the distances to the two x edges and the two z edges, and the smallest is the
        // nearest edge. For example, with mHalf 1000 a point at x = 900, z = 0 gives 100.
        float dx1 = Mathf.Abs(mHalf - pos.x);
        float dx2 = Mathf.Abs(-mHalf - pos.x);

        float dz1 = Mathf.Abs(mHalf - pos.z);
        float dz2 = Mathf.Abs(-mHalf - pos.z);

        return Mathf.Min(Mathf.Min(dx1, dx2), Mathf.Min(dz1, dz2));
    }
}
