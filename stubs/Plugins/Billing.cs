// Stand-in for the store's in-app billing: no store is reached, so every purchase is answered as not paid.
// Only a test's own call to AnswerPaid may make it pay.
using System;
using UnityEngine;

public static class Billing
{
    private static bool paid;

    public static void AnswerPaid(bool value) { paid = value; }

    public static void Purchase(string productId, Action<string> onPurchased)
    {
        Debug.Log("billing: " + productId + (paid ? " paid" : " not paid"));
        if (paid) onPurchased(productId);
    }
}
