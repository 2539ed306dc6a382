/*
 * Detail popup for one shop offer. A caller sets the offer with SetOffer and then calls
 * GenerateInfo. That fills in the name, icon, rarity glow, description, timer, sale end date,
 * prices, screenshots and one widget per product. The screenshot switcher reports the chosen index
 * back through OnScreenChanged. BuyClick starts a store purchase whose callback grants the offer
 * and closes the popup. Enabling the popup plays a sound and sets the scrollbar value to 1; Escape
 * or Close deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class PremiumShopUiOfferPopup : MonoBehaviour
{
    [Header("Info")]
    [SerializeField]
    private Text mOfferHeader;
    [SerializeField]
    private Text mOfferName;
    [SerializeField]
    private Image mOfferIcon;
    [SerializeField]
    private Image mOfferGlow;

    [Header("Timer")]
    [SerializeField]
    private PremiumShopOfferTimer mOfferTimer;
    [SerializeField]
    private PremiumShopOfferExpiresDate mOfferDates;

    [Header("Description")]
    [SerializeField]
    private RectTransform mDescriptionField;
    [SerializeField]
    private Text mOfferDescription;

    [Header("Item Details")]
    [SerializeField]
    private RectTransform mDetailsField;
    [SerializeField]
    private RectTransform mDetailsWidgetGrid;
    [SerializeField]
    private PremiumShopItemDetailsWidget mDetailsWidget;
    private List<PremiumShopItemDetailsWidget> mDetailsWidgetList;

    [Header("Pricing")]
    [SerializeField] private Text mOfferDiscountText;
    [SerializeField] private Text mOfferRegularPriceText;
    [SerializeField]
    private Text mOfferPriceText;

    [Header("Screenshots")]
    [SerializeField]
    private RectTransform mScreenshotField;
    [SerializeField]
    private Image mScreeshotImage;
    [SerializeField]
    private PremiumShopUiOfferSwitcher mScreenshotSwitcher;
    [SerializeField]
    private Button mLeftSideButton;
    [SerializeField]
    private Button mRightSideButton;

    [SerializeField]
    private Scrollbar Scroll;

    private PremiumShopOffer mCurrentOffer;
    [SerializeField]
    private AudioClip mShowSound;

    private PremiumShop mPremiumShop;
    /// <summary>
    /// Caches the shop singleton on first access.
    /// </summary>
    private PremiumShop PremiumShop
    {
        get
        {
            if (mPremiumShop == null)
            {
                mPremiumShop = PremiumShop.Instance;
            }
            return mPremiumShop;
        }
    }

    private void Start()
    {
        mScreenshotSwitcher.OnClicked += OnScreenChanged;
    }

    private void OnDestroy()
    {
        mScreenshotSwitcher.OnClicked -= OnScreenChanged;
    }

    private void OnEnable()
    {
        // Stops any scroll coroutine left over from a previous showing, so only one runs at a
        // time.
        StopAllCoroutines();
        StartCoroutine(UpdateScroll());
        Sound2DManager.Instance.PlaySFX(mShowSound);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private IEnumerator UpdateScroll()
    {
        // Waits three end-of-frame points so the layout of the newly shown content can settle
        // before the scrollbar value is set.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Scroll.value = 1;
    }

    /// <summary>
    /// Only stores the offer. GenerateInfo must be called afterwards to refresh the UI, and the
    /// other methods except BuyClick assume an offer has been set.
    /// </summary>
    public void SetOffer(PremiumShopOffer offer)
    {
        mCurrentOffer = offer;
    }

    public void GenerateInfo()
    {
        LanguageManager localizationManager = LanguageManager.Instance;
        mOfferHeader.text = mCurrentOffer.GetLocalizedName();
        mOfferName.text = mCurrentOffer.GetLocalizedName();
        mOfferIcon.sprite = mCurrentOffer.GetIcon();
        mOfferGlow.color = mCurrentOffer.GetRarity().GetColor();

        string longDescription = mCurrentOffer.GetLocalizedLongDescription();
        // The description panel is hidden when the long description is null or empty.
        mDescriptionField.gameObject.SetActive(!string.IsNullOrEmpty(longDescription));
        mOfferDescription.text = longDescription;

        // The countdown appears only for offers with a timer and starts from
        // GetUnbiasedTimerValue.
        bool isDate = mCurrentOffer.EnableTimer();
        mOfferTimer.gameObject.SetActive(isDate);
        if (isDate)
        {
            mOfferTimer.StartTimer(mCurrentOffer.GetUnbiasedTimerValue());
        }

        PremiumShopSpecialDateSale sale = PremiumShop.Instance.GetActiveSale();
        // The end date is shown only when the offer belongs to a sale and an active sale exists.
        bool isSaleOffer = PremiumShop.Instance.OfferIsPartOfSale(mCurrentOffer);
        mOfferDates.gameObject.SetActive(isSaleOffer);
        if (isSaleOffer && sale != null)
        {
            mOfferDates.SetDate(sale.GetEndDate());
        }


        // Removes the previous offer's dots before rebuilding them for this offer.
        mScreenshotSwitcher.ClearSwitchers();

        mOfferDiscountText.text = mCurrentOffer.GetDiscount(false);
        mOfferRegularPriceText.text = localizationManager.GetTextValue("RegularPriceForThisOffer") + " <color=orange>" + mCurrentOffer.GetOldPrice()+ "</color>";
        mOfferPriceText.text = mCurrentOffer.GetPrice();
        List<Sprite> screenshots = mCurrentOffer.GetScreenshots();
        // With exactly one screenshot, the image is shown but the dots and arrow buttons stay
        // hidden.
        bool haveManyScreenshots = screenshots.Count > 1;
        bool haveScreenshots = screenshots.Count > 0;
        mScreenshotField.gameObject.SetActive(haveScreenshots);
        if (screenshots != null && haveScreenshots)
        {
            mScreenshotSwitcher.gameObject.SetActive(haveManyScreenshots);
            mScreenshotSwitcher.CreateSwitchers(mCurrentOffer.GetScreenshots().Count);
            // Shows the first screenshot; CreateSwitchers has already reset the switcher index to
            // 0 through ClearSwitchers.
            OnScreenChanged(0);
            mScreenshotSwitcher.UpdateSwitchers();
            mLeftSideButton.gameObject.SetActive(haveManyScreenshots);
            mRightSideButton.gameObject.SetActive(haveManyScreenshots);
        }


        GenerateWidgets();
    }

    /// <summary>
    /// Called by the switcher with the selected dot index. It indexes the screenshot list directly,
    /// so the index must be below the screenshot count.
    /// </summary>
    public void OnScreenChanged(int number)
    {
        List<Sprite> screenshots = mCurrentOffer.GetScreenshots();
        bool haveScreenshots = screenshots.Count > 0;
        if (haveScreenshots)
        {
            mScreeshotImage.sprite = mCurrentOffer.GetScreenshots()[number];
        }
    }


    public void SwitchNextScreenshot()
    {
        mScreenshotSwitcher.ChangeToNextSlide();
    }

    public void SwitchPrevScreenshot()
    {
        mScreenshotSwitcher.ChangeToPrevSlide();
    }


    private void GenerateWidgets()
    {
        // The list is created on first use. Previously spawned widgets are destroyed so that
        // repeated GenerateInfo calls do not pile them up.
        if (mDetailsWidgetList == null)
        {
            mDetailsWidgetList = new List<PremiumShopItemDetailsWidget>();
        }

        foreach (PremiumShopItemDetailsWidget widget in mDetailsWidgetList)
        {
            Destroy(widget.gameObject);
        }
        mDetailsWidgetList.Clear();

        List<PremiumShopProductPlacement> placements = mCurrentOffer.GetProductPlacements();
        foreach (PremiumShopProductPlacement placement in placements)
        {
            PremiumShopProduct product = PremiumShop.GetProduct(placement.GetProductName());
            // Each product placement gets a clone of the template widget. It is parented with
            // worldPositionStays false so the grid's layout positions it.
            GameObject widgetObject = Instantiate(mDetailsWidget.gameObject, mDetailsWidgetGrid.transform.position, mDetailsWidgetGrid.transform.rotation);
            widgetObject.transform.SetParent(mDetailsWidgetGrid.transform, false);
            PremiumShopItemDetailsWidget widget = widgetObject.GetComponent<PremiumShopItemDetailsWidget>();
            widget.SetProduct(product, placement.GetCountString());
            widget.gameObject.SetActive(true);

            mDetailsWidgetList.Add(widget);
        }

        // The details section is hidden when the offer has no product placements.
        mDetailsField.gameObject.SetActive(placements.Count > 0);
    }

    public void BuyClick()
    {
        if (mCurrentOffer == null)
        {
            CSLog.LogError("No offer loaded");
            return;
        }

        // The offer is granted in Aquire, which is passed as the purchase callback.
        InAppManager.Instance.Purchase(mCurrentOffer.GetProductID(), Aquire);
    }

    private void Aquire()
    {
        // Grants the offer through PremiumShop, then hides the popup.
        PremiumShop.BuyOffer(mCurrentOffer);
        Close();
    }
}
