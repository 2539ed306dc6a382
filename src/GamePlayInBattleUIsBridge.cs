using UnityEngine;

/// <summary>
/// Hides the in-battle controls when the player's ship dies or the battle ends.
/// </summary>
public class GamePlayInBattleUIsBridge : MonoBehaviour
{
    private static GamePlayInBattleUIsBridge sInstance;

    [SerializeField]
    private GameObject mContent;

    public static GamePlayInBattleUIsBridge Instance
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

    public void OnShipDie()
    {
        mContent.SetActive(false);
    }

    public void OnBattleFinished()
    {
        mContent.SetActive(false);
    }
}
