/*
 * Each time the component is enabled, installs a single offer into one UI slot, looked up in
 * PremiumShop by its configured name.
 */
using UnityEngine;

public class PremiumShopSaleProductByName : MonoBehaviour
{
    [SerializeField]
    private string mOfferId;
    [SerializeField]
    private PremiumShopUiOffer mShopOffer;

    void OnEnable()
    {
        GenerateOffers();        
    }

    private void GenerateOffers()
    {
        mShopOffer.InstallOffer(PremiumShop.Instance.GetOfferByName(mOfferId));
    }
}
