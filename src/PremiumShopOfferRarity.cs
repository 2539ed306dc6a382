using UnityEngine;

/// <summary>
/// Rarity of a premium offer, lowest first; it gives the offer's glow colour.
/// </summary>
public enum PremiumShopOfferRarity
{
    Common,
    Rare,
    Epic,
    Legendary
}

public static class PremiumShopOfferRarityMethods
{
    public static Color GetColor(this PremiumShopOfferRarity rarity)
    {
        switch (rarity)
        {
            case PremiumShopOfferRarity.Rare:
                return new Color(0.2f, 0.5f, 1f, 1f);
            case PremiumShopOfferRarity.Epic:
                return new Color(0.6f, 0.2f, 0.9f, 1f);
            case PremiumShopOfferRarity.Legendary:
                return new Color(1f, 0.6f, 0f, 1f);
            default:
                return Color.white;
        }
    }
}
