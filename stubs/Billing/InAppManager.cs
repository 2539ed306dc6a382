// Stand-in for the store billing manager: a purchase answers unpaid (logged, no callback) unless a test set it to confirm.
using System;
using UnityEngine;

public class InAppManager
{
    private static InAppManager sInstance;
    private bool mConfirmPurchases;

    public static InAppManager Instance
    {
        get
        {
            if (sInstance == null) sInstance = new InAppManager();
            return sInstance;
        }
    }

    public void SetConfirmPurchases(bool confirm) { mConfirmPurchases = confirm; }

    public void Purchase(string productId, Action onPurchased)
    {
        if (!mConfirmPurchases)
        {
            Debug.Log("InAppManager: purchase of '" + productId + "' not paid.");
            return;
        }
        Debug.Log("InAppManager: purchase of '" + productId + "' confirmed.");
        onPurchased();
    }
}
