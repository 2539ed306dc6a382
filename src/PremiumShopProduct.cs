using SmartLocalization;
using UnityEngine;

/// <summary>
/// One thing the shop can grant (currency or a ship, named by its ship key).
/// </summary>
[System.Serializable]
public class PremiumShopProduct
{
    [SerializeField]
    private string mName;
    [SerializeField]
    private string mNameKey;
    [SerializeField]
    private Sprite mIcon;

    public string GetName()
    {
        return mName;
    }

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(mNameKey);
    }

    public Sprite GetIcon()
    {
        return mIcon;
    }
}
