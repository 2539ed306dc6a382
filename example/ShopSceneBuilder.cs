/*
 * Builds the premium shop scene in code and runs the `shop` example against it. Register passes
 * Build to EngineHost.RegisterScene under the premium shop scene id. Build creates the PremiumShop
 * data: four products, seven offers and one date sale. It also builds a parentless canvas holding
 * the offer popup and four sale panels, and fills their private fields by name through Set. Build
 * keeps the canvas and the daily slot in static fields, and Run reads them after loading the
 * scene, so Run depends on Build having run. Run prints every slot of each panel, opens the popup
 * from the daily slot and prints it, then presses Buy and prints the popup state and the saved
 * Gold count before and after.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The premium shop scene built in code (catalogue, sale panels with their slots, offer popup) and the `shop` example run.
/// </summary>
public static class ShopSceneBuilder
{
    /// <summary>
    /// Root of the built UI, null until Build runs; Run walks its direct children as panels.
    /// </summary>
    private static Transform sCanvas;
    /// <summary>
    /// The daily sale panel's only slot; Run takes the popup from it and clicks it.
    /// </summary>
    private static PremiumShopUiOffer sDailySlot;

    public static void Register()
    {
        EngineHost.RegisterScene(Scenes.PREMIUM_SHOP_SCENE, Build);
    }

    private static void Build()
    {
        PremiumShop shop = new GameObject("PremiumShop").AddComponent<PremiumShop>();
        // Offer arguments: name, product id, sale type, rarity, price, old price, discount, timer,
        // description, screenshots, then product and count pairs. Each discount is the
        // whole-percent cut from old price to price, e.g. 1.99 against 4.99 is 60.
        Set(shop, "mProducts", new List<PremiumShopProduct> { Product("Gold"), Product("Credits"), Product("Cruiser"), Product("Battleship") },
            "mOffers", new List<PremiumShopOffer> {
                Offer("DailyStarterPack", "shop.dailystarterpack", PremiumShopSaleType.Bundle, PremiumShopOfferRarity.Rare, "$1.99", "$4.99", 60, true, true,
                    new[] { "DailyStarterPack1", "DailyStarterPack2" }, "Gold", 500, "Credits", 10000),
                Offer("DailyCaptainPack", "shop.dailycaptainpack", PremiumShopSaleType.Bundle, PremiumShopOfferRarity.Epic, "$4.99", "$9.99", 50, true, false,
                    new string[0], "Gold", 1200, "Credits", 50000),
                Offer("GoldSmall", "shop.goldsmall", PremiumShopSaleType.Currency, PremiumShopOfferRarity.Common, "$0.99", "$0.99", 0, false, false, new string[0], "Gold", 100),
                Offer("GoldLarge", "shop.goldlarge", PremiumShopSaleType.Currency, PremiumShopOfferRarity.Rare, "$9.99", "$14.99", 33, false, false, new string[0], "Gold", 1500),
                Offer("GoldHuge", "", PremiumShopSaleType.Currency, PremiumShopOfferRarity.Epic, "$49.99", "$99.99", 50, false, false, new string[0], "Gold", 10000),
                Offer("ShipCruiser", "shop.shipcruiser", PremiumShopSaleType.Ship, PremiumShopOfferRarity.Epic, "$6.99", "$9.99", 30, false, true,
                    new[] { "ShipCruiser1" }, "Cruiser", 1),
                Offer("ShipBattleship", "shop.shipbattleship", PremiumShopSaleType.Ship, PremiumShopOfferRarity.Legendary, "$12.99", "$19.99", 35, false, false,
                    new string[0], "Battleship", 1, "Gold", 200) });
        // Lists the two daily packs under one date sale, with a start and end far apart.
        PremiumShopSpecialDateSale sale = new PremiumShopSpecialDateSale();
        Set(sale, "mOfferList", new List<string> { "DailyStarterPack", "DailyCaptainPack" },
            "mStartDate", (ObscuredString)"2000-01-01", "mEndDate", (ObscuredString)"2099-12-31");
        Set(shop, "mSales", new List<PremiumShopSpecialDateSale> { sale });

        // A null parent leaves the canvas as a root object.
        sCanvas = Ui<RectTransform>("Canvas", null);
        // The popup is built before any slot so that every slot can get it as mPopup. It is also a
        // canvas child, which is why Run skips it by its component.
        PremiumShopUiOfferPopup popup = Popup(sCanvas);

        PremiumShopDailySale daily = Ui<PremiumShopDailySale>("DailySale", sCanvas);
        sDailySlot = Slot("DailySlot", daily.transform, popup);
        // A two-day calendar: the first day holds one offer and the second holds two.
        Set(daily, "mSaleCalendar", new List<PremiumShopDailySaleDay> { Day("DailyStarterPack"), Day("DailyCaptainPack", "DailyStarterPack") },
            "mShopOffer", sDailySlot, "mSwitcher", Switcher("Switcher", daily.transform), "mSaleType", PremiumShopDailySaleType.ByDate);
        PremiumShopCurrencySale currency = Ui<PremiumShopCurrencySale>("CurrencySale", sCanvas);
        // Three slots for the three gold offers named in mProductsForSell.
        Set(currency, "mShopOffers", Slots(currency.transform, 3, popup), "mProductsForSell", new List<string> { "GoldSmall", "GoldLarge", "GoldHuge" });
        PremiumShopShipSale ships = Ui<PremiumShopShipSale>("ShipSale", sCanvas);
        // Three slots and no product list; Run prints any slot the panel leaves inactive as
        // "(hidden)".
        Set(ships, "mShopOffers", Slots(ships.transform, 3, popup));
        PremiumShopSaleProductByName byName = Ui<PremiumShopSaleProductByName>("ProductByName", sCanvas);
        // One slot, tied to the offer named GoldLarge.
        Set(byName, "mOfferId", "GoldLarge", "mShopOffer", Slot("Slot", byName.transform, popup));
    }

    public static void Run()
    {
        SceneManager.LoadScene(Scenes.PREMIUM_SHOP_SCENE);
        // Runs three frames before the walk, so the panels' own frame code has had frames to fill
        // their slots.
        EngineHost.RunFrames(3);
        // Iterates only the direct children of the canvas, which are the popup and the four
        // panels.
        foreach (Transform panel in sCanvas)
        {
            if (panel.GetComponent<PremiumShopUiOfferPopup>() != null)
            {
                continue;
            }
            Console.WriteLine(panel.name + ":");
            // Only children with a PremiumShopUiOffer are printed, so the daily panel's switcher
            // row is passed over.
            foreach (Transform slot in panel)
            {
                if (slot.GetComponent<PremiumShopUiOffer>() != null)
                {
                    // An active slot prints its Dump lines from an empty root path, e.g. Name="…"
                    // or Icon=[sprite].
                    Console.WriteLine("  " + slot.name + (slot.gameObject.activeSelf ? ": " + string.Join(", ", Dump(slot, "")) : " (hidden)"));
                }
            }
        }

        // The same popup that Slot stored in the slot's mPopup.
        PremiumShopUiOfferPopup popup = EngineHost.Get<PremiumShopUiOfferPopup>(sDailySlot, "mPopup");
        sDailySlot.OnClick();
        // Four frames after the click let the popup fill before it is dumped.
        EngineHost.RunFrames(4);
        Console.WriteLine("Popup of the first daily offer:");
        foreach (string line in Dump(popup.transform, ""))
        {
            Console.WriteLine("  " + line);
        }

        string goldKey = SaveKeys.GetPremiumProductCount("Gold");
        // Gold count before the purchase; 0 when the key has no value.
        int gold = SavedData.Instance.GetInt(goldKey, 0);
        popup.BuyClick();
        EngineHost.RunFrames(2);
        Console.WriteLine("Buy pressed: popup " + (popup.gameObject.activeSelf ? "still open" : "closed") + ", saved Gold "
            + gold + " -> " + SavedData.Instance.GetInt(goldKey, 0));
    }

    /// <summary>Texts and sprite names under an active object, as "path=value".</summary>
    private static List<string> Dump(Transform t, string path, List<string> lines = null)
    {
        // A single list is shared down the recursion; callers pass none.
        lines = lines ?? new List<string>();
        Text text = t.GetComponent<Text>();
        // Empty texts are skipped, so blank fields add no line.
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            lines.Add(path + "=\"" + text.text + "\"");
        }
        Image image = t.GetComponent<Image>();
        if (image != null && image.sprite != null)
        {
            lines.Add(path + "=[" + image.sprite.name + "]");
        }
        foreach (Transform child in t)
        {
            // Inactive children are not entered, so the hidden details widget and dot templates
            // never print. The root's own activity is not checked, which is why Run checks the
            // slot first.
            if (child.gameObject.activeSelf)
            {
                // The root's children get bare names and deeper objects get slash paths, e.g.
                // "Timer/Text".
                Dump(child, (path == "" ? "" : path + "/") + child.name, lines);
            }
        }
        return lines;
    }

    private static PremiumShopUiOfferPopup Popup(Transform parent)
    {
        PremiumShopUiOfferPopup popup = Ui<PremiumShopUiOfferPopup>("OfferPopup", parent);
        Transform p = popup.transform;
        RectTransform description = Ui<RectTransform>("Description", p);
        RectTransform details = Ui<RectTransform>("Details", p);
        PremiumShopItemDetailsWidget widget = Ui<PremiumShopItemDetailsWidget>("DetailsWidget", details);
        Set(widget, "mIcon", Ui<Image>("Icon", widget.transform), "mName", Ui<Text>("Name", widget.transform), "mCount", Ui<Text>("Count", widget.transform));
        // The widget is kept inactive as a template.
        widget.gameObject.SetActive(false);
        PremiumShopOfferTimer timer = Ui<PremiumShopOfferTimer>("Timer", p);
        Set(timer, "mTimerText", Ui<Text>("Text", timer.transform));
        PremiumShopOfferExpiresDate dates = Ui<PremiumShopOfferExpiresDate>("ExpiresDate", p);
        Set(dates, "mDateText", Ui<Text>("Text", dates.transform));
        RectTransform screenshots = Ui<RectTransform>("Screenshots", p);
        // Every serialized reference the popup uses is wired here by field name, with each UI part
        // parented under the popup or its fields.
        Set(popup, "mOfferHeader", Ui<Text>("Header", p), "mOfferName", Ui<Text>("Name", p), "mOfferIcon", Ui<Image>("Icon", p),
            "mOfferGlow", Ui<Image>("Glow", p), "mOfferTimer", timer, "mOfferDates", dates,
            "mDescriptionField", description, "mOfferDescription", Ui<Text>("Text", description),
            "mDetailsField", details, "mDetailsWidgetGrid", Ui<RectTransform>("Grid", details), "mDetailsWidget", widget,
            "mOfferDiscountText", Ui<Text>("Discount", p), "mOfferRegularPriceText", Ui<Text>("RegularPrice", p), "mOfferPriceText", Ui<Text>("Price", p),
            "mScreenshotField", screenshots, "mScreeshotImage", Ui<Image>("Image", screenshots),
            "mScreenshotSwitcher", Switcher("Switcher", screenshots),
            "mLeftSideButton", Ui<Button>("Left", screenshots), "mRightSideButton", Ui<Button>("Right", screenshots),
            "Scroll", Ui<Scrollbar>("Scrollbar", p), "mShowSound", Resources.Load<AudioClip>("Sounds/PremiumShopPopupShow"));
        // Inactive until an offer opens it.
        popup.gameObject.SetActive(false);
        return popup;
    }

    /// <summary>A dot row whose child 0 is the inactive dot template (Button and Image).</summary>
    private static PremiumShopUiOfferSwitcher Switcher(string name, Transform parent)
    {
        PremiumShopUiOfferSwitcher switcher = Ui<PremiumShopUiOfferSwitcher>(name, parent);
        // Half-grey, fully opaque.
        Set(switcher, "mDisableColor", new Color(0.5f, 0.5f, 0.5f, 1f));
        Button dot = Ui<Button>("Dot", switcher.transform);
        dot.gameObject.AddComponent<Image>();
        // The template dot becomes child 0 and stays inactive.
        dot.gameObject.SetActive(false);
        return switcher;
    }

    private static PremiumShopUiOffer Slot(string name, Transform parent, PremiumShopUiOfferPopup popup)
    {
        PremiumShopUiOffer slot = Ui<PremiumShopUiOffer>(name, parent);
        Transform t = slot.transform;
        // Each slot shares the single popup passed in.
        Set(slot, "mName", Ui<Text>("Name", t), "mIcon", Ui<Image>("Icon", t), "mPrice", Ui<Text>("Price", t),
            "mDiscount", Ui<Text>("Discount", t), "mPopup", popup);
        return slot;
    }

    private static List<PremiumShopUiOffer> Slots(Transform parent, int count, PremiumShopUiOfferPopup popup)
    {
        List<PremiumShopUiOffer> slots = new List<PremiumShopUiOffer>();
        for (int i = 0; i < count; i++)
        {
            // Names run Slot0, Slot1, Slot2 for a count of 3.
            slots.Add(Slot("Slot" + i, parent, popup));
        }
        return slots;
    }

    private static T Ui<T>(string name, Transform parent) where T : Component
    {
        // Created with a RectTransform, so every object is a UI object.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            // With worldPositionStays false, the local layout values are kept as set instead of
            // being adjusted to keep the world position.
            go.transform.SetParent(parent, false);
        }
        // The RectTransform already exists from the constructor, and a second transform cannot be
        // added, so it is fetched.
        return typeof(T) == typeof(RectTransform) ? go.GetComponent<T>() : go.AddComponent<T>();
    }

    private static PremiumShopOffer Offer(string name, string productId, PremiumShopSaleType type, PremiumShopOfferRarity rarity, string price,
        string oldPrice, int discount, bool timer, bool description, string[] screenshots, params object[] placements)
    {
        PremiumShopOffer offer = new PremiumShopOffer();
        // Keys come from the name, e.g. GoldLarge gives "PremiumShopOfferGoldLarge". The
        // description key is empty when description is false.
        Set(offer, "mName", name, "mProductID", productId, "mSaleType", type, "mRarity", rarity, "mNameKey", "PremiumShopOffer" + name,
            "mDescriptionKey", description ? "PremiumShopOffer" + name + "Description" : "", "mIcon", Resources.Load<Sprite>("PremiumShop/Icons/" + name),
            "mEnableTimer", timer, "mPrice", price, "mOldPrice", oldPrice, "mDiscount", discount);
        foreach (string screenshot in screenshots)
        {
            // Each screenshot is loaded from Resources by name into the offer's list.
            offer.GetScreenshots().Add(Resources.Load<Sprite>("PremiumShop/Screenshots/" + screenshot));
        }
        // Placements alternate product name and count, e.g. ("Battleship", 1, "Gold", 200) makes
        // two placements.
        for (int i = 0; i < placements.Length; i += 2)
        {
            PremiumShopProductPlacement placement = new PremiumShopProductPlacement();
            Set(placement, "mProductName", placements[i], "mCount", placements[i + 1]);
            offer.GetProductPlacements().Add(placement);
        }
        return offer;
    }

    private static PremiumShopProduct Product(string name)
    {
        PremiumShopProduct product = new PremiumShopProduct();
        // Name key and icon both derive from the product name.
        Set(product, "mName", name, "mNameKey", "PremiumShopProduct" + name, "mIcon", Resources.Load<Sprite>("PremiumShop/Icons/" + name));
        return product;
    }

    private static PremiumShopDailySaleDay Day(params string[] offers)
    {
        PremiumShopDailySaleDay day = new PremiumShopDailySaleDay();
        // Copies the names into a new list.
        Set(day, "mOfferList", new List<string>(offers));
        return day;
    }

    private static void Set(object target, params object[] pairs)
    {
        // Pairs alternate field name and value, and each is forwarded to EngineHost.Set.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            EngineHost.Set(target, (string)pairs[i], pairs[i + 1]);
        }
    }
}
