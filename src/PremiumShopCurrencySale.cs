/*
 * Shows a configured list of products as shop offers. Each time the component is enabled,
 * UpdateOffer first looks up every name in mProductsForSell through PremiumShop, keeps the ready
 * products and sorts them by discount. It then fills the UI slots in that order and hides any slot
 * left without an offer.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

public class PremiumShopCurrencySale : PremiumShopSaleBase
{
    [SerializeField]
    private List<PremiumShopUiOffer> mShopOffers;
    [SerializeField]
    private List<string> mProductsForSell;

    private List<PremiumShopOffer> mOffers;

    void OnEnable()
    {
        UpdateOffer();
    }

    protected override void GenerateOffers()
    {
        base.GenerateOffers();

        for(int i = 0; i < mShopOffers.Count; i++)
        {
            PremiumShopUiOffer ui = mShopOffers[i];
            int index = i;
            // Slots past the end of mOffers get a null offer and are deactivated, so there may be
            // more UI slots than offers. For example, with 4 slots and 2 ready offers, slots 2 and
            // 3 are hidden.
            if(index >= mOffers.Count)
            {
                index = -1;
            }

            PremiumShopOffer offer = index == -1 ? null : mOffers[index];
            ui.InstallOffer(offer);
            ui.gameObject.SetActive(offer != null);
        }
    }

    protected override void ChacheDialyOffers()
    {
        base.ChacheDialyOffers();

        List<PremiumShopOffer> sortedOffers = new List<PremiumShopOffer>();
        List<PremiumShopOffer> realOffers = new List<PremiumShopOffer>();
        foreach (string productName in mProductsForSell)
        {
            realOffers.Add(PremiumShop.Instance.GetOfferByName(productName));
        }

        foreach (PremiumShopOffer offer in realOffers)
        {
            bool add = true;
            if (!offer.IsReadyProduct())
            {
                add = false;
            }

            if (add)
            {
                sortedOffers.Add(offer);
            }
        }        

        // The offer with the highest discount goes into the first UI slot.
        mOffers = sortedOffers.OrderByDescending(offer => offer.GetDiscountValue()).ToList();
    }
}
