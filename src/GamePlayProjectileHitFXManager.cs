using UnityEngine;

/// <summary>
/// Spawns a shell explosion effect at a hit point; it is removed after its life time.
/// </summary>
public class GamePlayProjectileHitFXManager : MonoBehaviour
{
    private static GamePlayProjectileHitFXManager sInstance;

    [SerializeField]
    private GameObject mPrefab;
    [SerializeField]
    private float mLifeTime = 2.0f;

    public static GamePlayProjectileHitFXManager Instance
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

    public void InstantiateExplosion(Vector3 position)
    {
        GameObject fx = Instantiate(mPrefab);
        fx.transform.position = position;
        Destroy(fx, mLifeTime);
    }
}
