/*
 * Fills a shop slot's name, icon, price and discount texts from an offer, or blanks them when the
 * offer is null. A non-empty prefix is a localization key whose text is put before the name with a
 * space. SetPrefix re-runs InstallOffer with the stored offer, so the prefix can be set before or
 * after the offer. OnClick opens the popup only while an offer is installed.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop slot: shows one offer (or clears itself for none); OnClick (its button) opens the offer popup.
/// </summary>
public class PremiumShopUiOffer : MonoBehaviour
{
    [SerializeField]
    private Text mName;
    [SerializeField]
    private Image mIcon;
    [SerializeField]
    private Text mPrice;
    [SerializeField]
    private Text mDiscount;
    [SerializeField]
    private PremiumShopUiOfferPopup mPopup;

    private PremiumShopOffer mOffer;
    private string mPrefix;

    public void InstallOffer(PremiumShopOffer offer)
    {
        mOffer = offer;
        string name = offer == null ? "" : offer.GetLocalizedName();
        mName.text = string.IsNullOrEmpty(mPrefix) ? name : LanguageManager.Instance.GetTextValue(mPrefix) + " " + name;
        mIcon.sprite = offer == null ? null : offer.GetIcon();
        mPrice.text = offer == null ? "" : offer.GetPrice();
        // A discount value of 0 leaves the badge empty, as does a null offer.
        mDiscount.text = offer == null || offer.GetDiscountValue() == 0 ? "" : offer.GetDiscount(true);
    }

    public void SetPrefix(string prefix)
    {
        mPrefix = prefix;
        InstallOffer(mOffer);
    }

    public void OnClick()
    {
        if (mOffer == null)
        {
            return;
        }
        mPopup.gameObject.SetActive(true);
        mPopup.SetOffer(mOffer);
        mPopup.GenerateInfo();
    }
}
