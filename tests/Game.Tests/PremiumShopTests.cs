/*
 * Opens the premium shop before every test and checks how its sale panels choose, order and show
 * offers, plus the offer popup and the slide switcher. Helpers find panels by name, read and write
 * private fields through EngineHost, and turn a slot into its offer name, or "-" when the slot is
 * hidden. UpdateDaily can swap in a new daily calendar; it then clears the special-date sales so
 * the calendar alone decides, and in both cases it refreshes the daily panel and runs a frame.
 * OpenPopup puts an offer in the daily slot and clicks it, returning the slot's popup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PremiumShopTests
{
    public PremiumShopTests() { TestScenes.OpenShop(); }

    /// <summary>
    /// Unity's tag search returns only active objects, so panels must be active to be found.
    /// </summary>
    static GameObject Find(string n) => Array.Find(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == n);
    static T Get<T>(object o, string f) => EngineHost.Get<T>(o, f);
    static PremiumShopDailySale Daily => Find("DailySale").GetComponent<PremiumShopDailySale>();
    static PremiumShopUiOffer Slot => Get<PremiumShopUiOffer>(Daily, "mShopOffer");
    static PremiumShopUiOfferSwitcher Switcher => Get<PremiumShopUiOfferSwitcher>(Daily, "mSwitcher");
    static PremiumShopOffer Offer(string n) => PremiumShop.Instance.GetOfferByName(n);
    static List<PremiumShopSpecialDateSale> Sales => Get<List<PremiumShopSpecialDateSale>>(PremiumShop.Instance, "mSales");
    static string Shown(PremiumShopUiOffer s) => s.gameObject.activeSelf ? Get<PremiumShopOffer>(s, "mOffer").GetName() : "-";
    /// <summary>
    /// Counts only active children, so hidden dots or widgets are not counted.
    /// </summary>
    static List<Transform> Dots(object o, string f = "mSwitcher") => Get<Component>(o, f).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
    static int Saved(string key) => SavedData.Instance.GetInt(key, 0);

    static string Panel(string n)
    {
        var p = Find(n).GetComponent<PremiumShopSaleBase>();
        // Refreshes the panel before reading its slots so changed offer fields take effect.
        p.UpdateOffer();
        return string.Join(",", Get<List<PremiumShopUiOffer>>(p, "mShopOffers").Select(Shown));
    }

    static void UpdateDaily(params string[][] days)
    {
        if (days.Length > 0)
        {
            Sales.Clear();
            EngineHost.Set(Daily, "mSaleCalendar", days.Select(d => { var day = new PremiumShopDailySaleDay(); EngineHost.Set(day, "mOfferList", d.ToList()); return day; }).ToList());
        }
        Daily.UpdateOffer();
        EngineHost.RunFrame();
    }

    static PremiumShopUiOfferPopup OpenPopup(string offer)
    {
        Slot.InstallOffer(Offer(offer));
        Slot.OnClick();
        EngineHost.RunFrame();
        return Get<PremiumShopUiOfferPopup>(Slot, "mPopup");
    }

    [Fact]
    public void DailyManualAdvancesOneEntryOnAnotherDayAndWraps()
    {
        string day = SaveKeys.GetPremiumShopDialySalyDay(), real = SaveKeys.GetPremiumShopDialySalyDayReal();
        // In manual mode the daily panel moves one calendar entry each time the saved real day
        // differs from today.
        EngineHost.Set(Daily, "mSaleType", PremiumShopDailySaleType.Manual);
        UpdateDaily(new[] { "DailyStarterPack" }, new[] { "DailyCaptainPack" });
        foreach (var (offer, entry) in new[] { ("DailyStarterPack", 0), ("DailyCaptainPack", 1), ("DailyStarterPack", 0) })
        {
            UpdateDaily();
            Assert.Equal(offer, Shown(Slot));
            Assert.Equal(new[] { entry, DateTime.Now.Day }, new[] { Saved(day), Saved(real) });
            // Zeroing the saved real day stands for another day, so the next update moves on:
            // entry 0, then 1, then wraps back to 0.
            SavedData.Instance.SetInt(real, 0);
        }
    }

    [Fact]
    public void DailyByDateUsesDayOfMonthMinusOne()
    {
        // Calendar entry d - 1 holds day d, so only today's entry has GoldLarge; 32 entries cover
        // any day of the month.
        UpdateDaily(Enumerable.Range(1, 32).Select(d => new[] { d == DateTime.Now.Day ? "GoldLarge" : "GoldSmall" }).ToArray());
        Assert.Equal("GoldLarge", Shown(Slot));
    }

    [Theory]
    [InlineData(true, true, "GoldLarge,GoldHuge,DailyCaptainPack", "GoldLarge", 2)]
    [InlineData(false, true, "GoldHuge", "-", 0)]
    [InlineData(false, true, "GoldHuge,GoldSmall", "GoldSmall", 0)]
    [InlineData(false, false, "GoldSmall,GoldLarge", "GoldSmall", 0)]
    public void DailyShowsReadyOffersOfDateSaleOrDay(bool sale, bool auto, string offers, string shown, int dots)
    {
        Switcher.mAllowAutoSwitch = auto;
        // The first special-date sale gets the offer list; with sale false, the same names form a
        // one-day calendar, which also clears the sales.
        EngineHost.Set(Sales[0], "mOfferList", offers.Split(',').ToList());
        if (sale) UpdateDaily(); else UpdateDaily(offers.Split(','));
        Assert.Equal(shown, Shown(Slot));
        // In the cases, GoldHuge is never shown: the first case shows GoldLarge with two dots, and
        // a list holding only GoldHuge hides the slot.
        Assert.Equal(dots, Dots(Daily).Count);
    }

    [Theory]
    [InlineData(0, "GoldLarge,GoldSmall,-")]
    [InlineData(33, "GoldSmall,GoldLarge,-")]
    public void CurrencySaleOrdersByDiscountKeepingTies(int discount, string slots)
    {
        // With GoldSmall at 0 discount GoldLarge comes first; at 33 GoldSmall moves ahead, and the
        // third slot stays empty.
        EngineHost.Set(Offer("GoldSmall"), "mDiscount", discount);
        Assert.Equal(slots, Panel("CurrencySale"));
    }

    [Theory]
    [InlineData(1, 10, "x", "ShipCruiser,ShipBattleship,-")]
    [InlineData(10, 10, "x", "ShipBattleship,ShipCruiser,-")]
    [InlineData(1, 5, "x", "ShipBattleship,ShipCruiser,-")]
    [InlineData(10, 10, "", "ShipCruiser,-,-")]
    public void ShipSaleOrdersByLevelDistanceThenRarity(int level, int unlock, string id, string slots)
    {
        SavedData.Instance.SetInt(SaveKeys.GetPlayerLevel(), level);
        // Battleship's unlock level against the player level sets the order; with its rarity made
        // Common and an empty product id it drops out of the panel.
        EngineHost.Set(ShipsData.Instance.GetShipData("Battleship"), "mMinimumLevelToUnlock", unlock);
        EngineHost.Set(Offer("ShipBattleship"), "mRarity", PremiumShopOfferRarity.Common);
        EngineHost.Set(Offer("ShipBattleship"), "mProductID", id);
        Assert.Equal(slots, Panel("ShipSale"));
    }

    [Fact]
    public void ProductByNameShowsItsOfferOnEnable()
    {
        var panel = Find("ProductByName").GetComponent<PremiumShopSaleProductByName>();
        var slot = Get<PremiumShopUiOffer>(panel, "mShopOffer");
        Assert.Equal("GoldLarge", Shown(slot));
        EngineHost.Set(panel, "mOfferId", "GoldSmall");
        panel.gameObject.SetActive(false);
        // Toggling the panel off and on makes it read the offer id again.
        panel.gameObject.SetActive(true);
        Assert.Equal("GoldSmall", Shown(slot));
    }

    [Theory]
    [InlineData(-1, 1, true)]
    [InlineData(1, 2, false)]
    [InlineData(-2, -1, false)]
    public void DateSaleIsActiveBetweenItsCultureDates(int start, int end, bool active)
    {
        var old = CultureInfo.CurrentCulture;
        // Dates are stored as strings written in the current culture, so the test fixes one
        // culture and restores the old one after.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            EngineHost.Set(Sales[0], "mStartDate", (ObscuredString)DateTime.Now.AddHours(start).ToString());
            EngineHost.Set(Sales[0], "mEndDate", (ObscuredString)DateTime.Now.AddHours(end).ToString());
            // A sale runs only while now lies between its dates: from -1 h to +1 h is active, +1
            // to +2 h has not started, -2 to -1 h is over.
            Assert.Equal(active, PremiumShop.Instance.GetActiveSale() != null);
        }
        finally { CultureInfo.CurrentCulture = old; }
    }

    [Theory]
    [InlineData("DailyStarterPack", true, true, true, 2, 2)]
    [InlineData("ShipCruiser", true, false, false, 0, 1)]
    [InlineData("GoldLarge", false, false, false, 0, 1)]
    public void PopupShowsTheOfferAndEscapeHidesIt(string name, bool description, bool timer, bool inSale, int dots, int widgets)
    {
        // Opening another offer first checks that the popup resets fields left over from the
        // previous offer.
        OpenPopup("DailyStarterPack");
        var p = OpenPopup(name);
        var o = Offer(name);
        Func<string, bool> on = f => Get<Component>(p, f).gameObject.activeInHierarchy;
        Assert.Equal(new[] { o.GetLocalizedName(), o.GetDiscount(false), o.GetPrice() }, new[] { "mOfferName", "mOfferDiscountText", "mOfferPriceText" }.Select(f => Get<Text>(p, f).text));
        Assert.Contains(o.GetOldPrice(), Get<Text>(p, "mOfferRegularPriceText").text);
        Assert.Equal(o.GetRarity().GetColor(), Get<Image>(p, "mOfferGlow").color);
        // Description, timer, sale dates, screenshots and the left button each show only in the
        // cases listed; the left button needs more than one screenshot.
        Assert.Equal(new[] { description, timer, inSale, o.GetScreenshots().Count > 0, dots > 1 },
            new[] { "mDescriptionField", "mOfferTimer", "mOfferDates", "mScreenshotField", "mLeftSideButton" }.Select(on));
        Assert.Equal(dots, on("mScreenshotSwitcher") ? Dots(p, "mScreenshotSwitcher").Count : 0);
        Assert.Equal(o.GetScreenshots().FirstOrDefault(), on("mScreenshotField") ? Get<Image>(p, "mScreeshotImage").sprite : null);
        Assert.Equal(widgets, Dots(p, "mDetailsWidgetGrid").Count);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrame();
        Assert.False(p.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(false, 0, 0, true)]
    [InlineData(true, 500, 10000, false)]
    public void BuyGrantsAndClosesOnlyWhenConfirmed(bool confirm, int gold, int credits, bool open)
    {
        var popup = OpenPopup("DailyStarterPack");
        // Unconfirmed purchases grant nothing and leave the popup open; confirmed ones add 500
        // gold and 10000 credits and close it.
        InAppManager.Instance.SetConfirmPurchases(confirm);
        popup.BuyClick();
        Assert.Equal(new[] { gold, credits }, new[] { "Gold", "Credits" }.Select(n => Saved(SaveKeys.GetPremiumProductCount(n))));
        Assert.Equal(open, popup.gameObject.activeSelf);
    }

    [Fact]
    public void SwitcherWrapsSelectsAndRestartsAutoSwitchOnlyWhenAllowed()
    {
        // Adding GoldLarge gives the daily sale three slides.
        Sales[0].GetOfferList().Add("GoldLarge");
        UpdateDaily();
        // Going back from the first slide wraps to the last, and only the third dot turns white.
        Switcher.ChangeToPrevSlide();
        Assert.Equal("GoldLarge", Shown(Slot));
        Assert.Equal(new[] { false, false, true }, Dots(Daily).Select(d => d.GetComponent<Image>().color == Color.white));
        Switcher.ChangeToNextSlide();
        Assert.Equal("DailyStarterPack", Shown(Slot));
        Switcher.OnSwitchClick(Dots(Daily)[1].GetComponent<Button>());
        Assert.Equal("DailyCaptainPack", Shown(Slot));
        // After a manual step the automatic switch waits again: 0.6 s after it GoldLarge still
        // shows, and by 1.1 s it has moved on, wrapping to the first slide.
        EngineHost.RunFrames(6, 0.1f);
        Switcher.ChangeToNextSlide();
        EngineHost.RunFrames(6, 0.1f);
        Assert.Equal("GoldLarge", Shown(Slot));
        EngineHost.RunFrames(5, 0.1f);
        Assert.Equal("DailyStarterPack", Shown(Slot));
        // With auto-switching off, 1.5 s passes after a manual step with no further change.
        Switcher.mAllowAutoSwitch = false;
        Switcher.ChangeToNextSlide();
        EngineHost.RunFrames(15, 0.1f);
        Assert.Equal("DailyCaptainPack", Shown(Slot));
    }
}
