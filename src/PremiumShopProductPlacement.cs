using UnityEngine;

/// <summary>
/// A product and how many of it an offer grants.
/// </summary>
[System.Serializable]
public class PremiumShopProductPlacement
{
    [SerializeField]
    private string mProductName;
    [SerializeField]
    private int mCount = 1;

    public string GetProductName()
    {
        return mProductName;
    }

    public int GetCount()
    {
        return mCount;
    }

    public string GetCountString()
    {
        return "x" + StringUtils.GetFormatedInt(mCount);
    }
}
