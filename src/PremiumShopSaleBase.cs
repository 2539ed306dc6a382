/*
 * Base for shop sale panels. UpdateOffer runs the caching hook before the UI-building hook, and
 * subclasses override both.
 */
using UnityEngine;

public abstract class PremiumShopSaleBase : MonoBehaviour
{
    public virtual void UpdateOffer()
    {
        ChacheDialyOffers();
        GenerateOffers();
    }

    protected virtual void ChacheDialyOffers()
    {

    }

    protected virtual void GenerateOffers()
    {

    }
}
