/*
 * Shows ship offers ordered by how close they are to the player's level. On enable, it collects
 * every shop offer whose sale type is Ship and whose product is ready. These are sorted by the
 * distance between the ship's unlock level and the current player level, then by rarity. The UI
 * slots are filled in that order, and slots past the end of the list are hidden.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

public class PremiumShopShipSale : PremiumShopSaleBase
{
    [SerializeField]
    private List<PremiumShopUiOffer> mShopOffers;

    private List<PremiumShopOffer> mOffers;

    void OnEnable()
    {
        UpdateOffer();
    }

    protected override void GenerateOffers()
    {
        base.GenerateOffers();

        for (int i = 0; i < mShopOffers.Count; i++)
        {
            PremiumShopUiOffer ui = mShopOffers[i];
            int index = i;
            if (index >= mOffers.Count)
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

        List<PremiumShopOffer> realOffers = PremiumShop.Instance.GetOfferList();
        foreach (PremiumShopOffer offer in realOffers)
        {
            bool add = true;
            if (offer.GetSaleType() != PremiumShopSaleType.Ship)
            {
                add = false;
            }

            if (!offer.IsReadyProduct())
            {
                add = false;
            }

            if (add)
            {
                sortedOffers.Add(offer);
            }
        }

        int playerLevel = GameData.Instance.GetPlayerData().CurrentLevel();

        // The sort key is the absolute difference between the player's level and the unlock level
        // of the ship named by the offer's main product. For example, at player level 10, ships
        // unlocking at 9 and 11 (distance 1) come before one at 15 (distance 5), and ties are
        // ordered by GetRarity().
        sortedOffers = sortedOffers.OrderBy(offer => Mathf.Abs(ShipsData.Instance.GetShipData(PremiumShop.Instance.GetProduct(offer.GetMainProductPlacement().GetProductName()).GetName()).GetMinimumLevelToUnlock() - playerLevel))
            .ThenBy(offer => offer.GetRarity())
            .ToList();

        mOffers = sortedOffers;
    }
}
