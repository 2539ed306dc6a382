/*
 * Shows a daily offer in a single UI slot, with switcher dots when there are several. On enable,
 * ChacheDialyOffers picks a calendar day, either from the day of the month or from a saved counter
 * that advances on a new day. An active special-date sale's offer list replaces the calendar. Only
 * ready products are kept. GenerateOffers then installs the first offer and builds one dot per
 * offer when there is more than one and auto switching is allowed. Start subscribes
 * OnChangeSliderEvent to the switcher, which installs the offer at the selected index, and
 * OnDestroy removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PremiumShopDailySale : PremiumShopSaleBase
{
    [SerializeField]
    private List<PremiumShopDailySaleDay> mSaleCalendar;
    [SerializeField]
    private PremiumShopUiOffer mShopOffer;
    [SerializeField]
    private PremiumShopUiOfferSwitcher mSwitcher;

    [SerializeField]
    private PremiumShopDailySaleType mSaleType = PremiumShopDailySaleType.Manual;

    private List<PremiumShopOffer> mDialyOffers;

    void OnEnable()
    {
        UpdateOffer();
    }

    private void Start()
    {
        mShopOffer.SetPrefix("PremiumShopDailyOffer");
        mSwitcher.OnClicked += OnChangeSliderEvent;
    }

    private void OnDestroy()
    {
        mSwitcher.OnClicked -= OnChangeSliderEvent;
    }

    protected override void GenerateOffers()
    {
        base.GenerateOffers();

        bool hasDialyOffers = mDialyOffers.Count > 0;
        PremiumShopOffer offer = null;
        if (hasDialyOffers)
        {
            offer = mDialyOffers.First();
        }
        mShopOffer.InstallOffer(offer);
        mSwitcher.ClearSwitchers();
        int count = mDialyOffers.Count;
        // Dots are created only when auto switching is allowed. Without them the first offer stays
        // installed, because the switcher has no visible dots to select.
        if (count > 1 && mSwitcher.mAllowAutoSwitch)
        {
            mSwitcher.CreateSwitchers(count);
        }
        mShopOffer.gameObject.SetActive(hasDialyOffers);
    }

    protected override void ChacheDialyOffers()
    {
        base.ChacheDialyOffers();

        List<PremiumShopOffer> readyOffers = new List<PremiumShopOffer>();
        int dayIndex = 0;
        switch (mSaleType)
        {
            case PremiumShopDailySaleType.ByDate:
                // Uses the day of the month - 1 (day 1 is entry 0) as the calendar index, clamped to the last
                // entry when the calendar is shorter.
                dayIndex = Mathf.Clamp(DateTime.Now.Day - 1, 0, mSaleCalendar.Count - 1);
                break;
            // The saved index advances by one whenever the saved day of the month differs from
            // today, and wraps to 0 past the last calendar entry. For example, with a calendar of
            // 3, a saved index of 2, a saved day of 14 and today the 15th, the index becomes 0 and
            // 15 is saved.
            case PremiumShopDailySaleType.Manual:
                int today = DateTime.Now.Day;
                int storedDay = 0;
                if (SavedData.Instance.HasKey(SaveKeys.GetPremiumShopDialySalyDay()))
                {
                    storedDay = SavedData.Instance.GetInt(SaveKeys.GetPremiumShopDialySalyDay(), 0);
                    int realStoredDay = SavedData.Instance.GetInt(SaveKeys.GetPremiumShopDialySalyDayReal(), 0);
                    if (realStoredDay != today)
                    {
                        storedDay += 1;
                        if (storedDay > mSaleCalendar.Count - 1)
                        {
                            storedDay = 0;
                        }

                        SavedData.Instance.SetInt(SaveKeys.GetPremiumShopDialySalyDay(), storedDay);

                        SavedData.Instance.SetInt(SaveKeys.GetPremiumShopDialySalyDayReal(), today);
                    }
                }
                else
                {
                    // On the first run, with nothing saved, index 0 and today's day are stored, so
                    // the first calendar entry is shown.
                    SavedData.Instance.SetInt(SaveKeys.GetPremiumShopDialySalyDay(), storedDay);
                    SavedData.Instance.SetInt(SaveKeys.GetPremiumShopDialySalyDayReal(), today);
                }

                dayIndex = storedDay;
                break;
            default:
                CSLog.LogError("Unknown sale type: " + mSaleType.ToString());
                break;
        }

        List<PremiumShopOffer> candidateOffers = new List<PremiumShopOffer>();
        // An active special-date sale replaces the calendar day's offers completely.
        PremiumShopSpecialDateSale sale = PremiumShop.Instance.GetActiveSale();
        bool isSaleEnabled = sale != null;
        if (isSaleEnabled)
        {
            foreach (string offerName in sale.GetOfferList())
            {
                candidateOffers.Add(PremiumShop.Instance.GetOfferByName(offerName));
            }
        }
        else
        {
            // dayIndex is still 0 here if the sale type was not recognised.
            PremiumShopDailySaleDay saleDay = mSaleCalendar[dayIndex];
            foreach (string offerName in saleDay.GetOfferList())
            {
                candidateOffers.Add(PremiumShop.Instance.GetOfferByName(offerName));
            }
        }

        foreach (PremiumShopOffer offer in candidateOffers)
        {
            bool addOffer = true;
            if (!offer.IsReadyProduct())
            {
                addOffer = false;
            }

            if (addOffer)
            {
                readyOffers.Add(offer);
            }
        }

        // Offers keep the order of the calendar or sale list; no sorting is applied.
        mDialyOffers = readyOffers;
    }

    private void OnChangeSliderEvent(int index)
    {
        // The index is the position of the dot, which matches the position in mDialyOffers because
        // one dot was created per offer.
        mShopOffer.InstallOffer(mDialyOffers[index]);
    }
}
