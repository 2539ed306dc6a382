/*
 * A scene singleton holding the shop's offers, products and date sales as set in the inspector.
 * Lookups search these lists by name, and BuyOffer credits an offer's products to the saved
 * counts.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop scene's catalogue: offers, products and date sales; BuyOffer adds the offer's products to the saved counts.
/// </summary>
public class PremiumShop : MonoBehaviour
{
    [SerializeField]
    private List<PremiumShopOffer> mOffers = new List<PremiumShopOffer>();
    [SerializeField]
    private List<PremiumShopProduct> mProducts = new List<PremiumShopProduct>();
    [SerializeField]
    private List<PremiumShopSpecialDateSale> mSales = new List<PremiumShopSpecialDateSale>();

    private static PremiumShop sInstance;
    public static PremiumShop Instance { get { return sInstance; } }

    private void Awake()
    {
        sInstance = this;
    }

    public PremiumShopOffer GetOfferByName(string name)
    {
        // Find returns null when no offer has the name; when names are duplicated, the first match
        // wins.
        return mOffers.Find(o => o.GetName() == name);
    }

    public List<PremiumShopOffer> GetOfferList()
    {
        return mOffers;
    }

    public PremiumShopProduct GetProduct(string name)
    {
        return mProducts.Find(p => p.GetName() == name);
    }

    public PremiumShopSpecialDateSale GetActiveSale()
    {
        // Returns the first sale in list order whose IsEnabledNow is true, or null if there is
        // none.
        return mSales.Find(s => s.IsEnabledNow());
    }

    public bool OfferIsPartOfSale(PremiumShopOffer offer)
    {
        return mSales.Exists(s => s.GetOfferList().Contains(offer.GetName()));
    }

    public void BuyOffer(PremiumShopOffer offer)
    {
        foreach (PremiumShopProductPlacement placement in offer.GetProductPlacements())
        {
            string key = SaveKeys.GetPremiumProductCount(placement.GetProductName());
            // Adds to the saved count, which starts from 0: an offer placing 3 of a product onto a
            // saved 2 leaves 5.
            SavedData.Instance.SetInt(key, SavedData.Instance.GetInt(key, 0) + placement.GetCount());
        }
    }
}
