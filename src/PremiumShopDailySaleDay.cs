/*
 * One calendar entry: the names of the offers shown on that sale day.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PremiumShopDailySaleDay
{
    [SerializeField]
    private List<string> mOfferList;

    public List<string> GetOfferList()
    {
        return mOfferList;
    }
}
