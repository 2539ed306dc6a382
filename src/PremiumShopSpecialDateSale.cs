/*
 * Describes a dated sale: a list of offer names plus start and end dates stored as obscured
 * strings. IsEnabledNow parses both dates with Convert.ToDateTime under the current culture. It
 * reports whether local now falls between them, inclusive at both ends.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[System.Serializable]
public class PremiumShopSpecialDateSale
{
    [Header("Inpurt Offers for sale here:")]
    [SerializeField]
    private List<string> mOfferList;

    [Header("Inpurt START date here:")]
    [SerializeField]
    private ObscuredString mStartDate;
    [Header("Inpurt END date here:")]
    [SerializeField]
    private ObscuredString mEndDate;

    public List<string> GetOfferList()
    {
        return mOfferList;
    }
    public string GetStartDate()
    {
        return mStartDate;
    }
    public string GetEndDate()
    {
        return mEndDate;
    }

    public bool IsEnabledNow()
    {
        DateTime start = Convert.ToDateTime(GetStartDate());
        DateTime end = Convert.ToDateTime(GetEndDate());
        DateTime current = DateTime.Now;

        // An end date written without a time part parses as midnight, so the sale stops at the
        // start of that day.
        bool isTime = current >= start && current <= end;

        return isTime;
    }
}
