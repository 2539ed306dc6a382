using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of an offer's contents in the popup: product icon, name and count.
/// </summary>
public class PremiumShopItemDetailsWidget : MonoBehaviour
{
    [SerializeField]
    private Image mIcon;
    [SerializeField]
    private Text mName;
    [SerializeField]
    private Text mCount;

    public void SetProduct(PremiumShopProduct product, string count)
    {
        mIcon.sprite = product.GetIcon();
        mName.text = product.GetLocalizedName();
        mCount.text = count;
    }
}
