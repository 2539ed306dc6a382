using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the rank icon of a player level (Resources/Ranks/<level>).
/// </summary>
public class RankIconController : MonoBehaviour
{
    [SerializeField]
    private Image mIcon;

    public void SetLevel(int level)
    {
        mIcon.sprite = Resources.Load<Sprite>("Ranks/" + level);
    }
}
