/*
 * Serializable inspector data for one shop offer, describing what it grants and how it is shown.
 * Getters hand these values back, turning the name and description keys into text through the
 * localization manager. IsReadyProduct checks the offer's products against PremiumShop.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// A store offer: its texts, art, prices and the products it grants; the timer runs to the end of the local day.
/// </summary>
[System.Serializable]
public class PremiumShopOffer
{
    [SerializeField]
    private string mName;
    [SerializeField]
    private string mProductID;
    [SerializeField]
    private PremiumShopSaleType mSaleType;
    [SerializeField]
    private PremiumShopOfferRarity mRarity;
    [SerializeField]
    private string mNameKey;
    [SerializeField]
    private string mDescriptionKey;
    [SerializeField]
    private Sprite mIcon;
    [SerializeField]
    private List<Sprite> mScreenshots = new List<Sprite>();
    [SerializeField]
    private bool mEnableTimer;
    [SerializeField]
    private string mPrice;
    [SerializeField]
    private string mOldPrice;
    [SerializeField]
    private int mDiscount;
    [SerializeField]
    private List<PremiumShopProductPlacement> mProductPlacements = new List<PremiumShopProductPlacement>();

    public string GetName()
    {
        return mName;
    }

    public string GetProductID()
    {
        return mProductID;
    }

    public bool IsReadyProduct()
    {
        // An offer is ready only with a non-empty product id and when every placement names a
        // product PremiumShop knows; an offer with no placements passes the second test.
        return !string.IsNullOrEmpty(mProductID) && mProductPlacements.TrueForAll(p => PremiumShop.Instance.GetProduct(p.GetProductName()) != null);
    }

    public PremiumShopSaleType GetSaleType()
    {
        return mSaleType;
    }

    public PremiumShopOfferRarity GetRarity()
    {
        return mRarity;
    }

    public string GetLocalizedName()
    {
        return LanguageManager.Instance.GetTextValue(mNameKey);
    }

    public string GetLocalizedLongDescription()
    {
        // An empty or missing key gives an empty string instead of a lookup.
        return string.IsNullOrEmpty(mDescriptionKey) ? "" : LanguageManager.Instance.GetTextValue(mDescriptionKey);
    }

    public Sprite GetIcon()
    {
        return mIcon;
    }

    public List<Sprite> GetScreenshots()
    {
        return mScreenshots;
    }

    public bool EnableTimer()
    {
        return mEnableTimer;
    }

    public DateTime GetUnbiasedTimerValue()
    {
        // Returns midnight at the start of tomorrow in local time, so a countdown to it ends with
        // the current day.
        return DateTime.Today.AddDays(1);
    }

    public string GetPrice()
    {
        return mPrice;
    }

    public string GetOldPrice()
    {
        return mOldPrice;
    }

    public int GetDiscountValue()
    {
        return mDiscount;
    }

    public string GetDiscount(bool withSign)
    {
        // Example: a discount of 30 gives "-30%" with the sign and "30%" without.
        return (withSign ? "-" : "") + mDiscount + "%";
    }

    public List<PremiumShopProductPlacement> GetProductPlacements()
    {
        return mProductPlacements;
    }

    public PremiumShopProductPlacement GetMainProductPlacement()
    {
        // The first placement counts as the main one; an offer with no placements throws here.
        return mProductPlacements[0];
    }
}
