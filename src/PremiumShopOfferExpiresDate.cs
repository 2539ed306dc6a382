using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the end date of the sale an offer belongs to.
/// </summary>
public class PremiumShopOfferExpiresDate : MonoBehaviour
{
    [SerializeField]
    private Text mDateText;

    public void SetDate(string date)
    {
        mDateText.text = LanguageManager.Instance.GetTextValue("PremiumShopOfferExpires") + " " + date;
    }
}
