using UnityEngine;

/// <summary>
/// Spawns a splash effect of the given size on the water; it is removed after its life time.
/// </summary>
public class GamePlayWaterImpactManager : MonoBehaviour
{
    private static GamePlayWaterImpactManager sInstance;

    [SerializeField]
    private GameObject mPrefab;
    [SerializeField]
    private float mLifeTime = 2.0f;

    public static GamePlayWaterImpactManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    void Awake()
    {
        sInstance = this;
    }

    public void InstantiateWaterImpact(Vector3 position, float size)
    {
        GameObject fx = Instantiate(mPrefab);
        fx.transform.position = position;
        fx.transform.localScale = Vector3.one * size;
        Destroy(fx, mLifeTime);
    }
}
