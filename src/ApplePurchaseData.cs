/*
 * Reads the Payload field of a JSON purchase receipt with Unity's JsonUtility, and stores an empty
 * string in inAppPurchasePayload when parsing throws.
 */
using UnityEngine;

public class ApplePurchaseData
{
    [System.Serializable]
    struct ApplePurchaseReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    public string inAppPurchasePayload;

    public ApplePurchaseData(string receipt)
    {
        try
        {
            // A receipt without a Payload field parses without an exception, leaving the payload
            // null.
            var parsedReceipt = UnityEngine.JsonUtility.FromJson<ApplePurchaseReceipt>(receipt);
            this.inAppPurchasePayload = parsedReceipt.Payload;
        }
        catch
        {
            Debug.Log("Could not parse receipt: " + receipt);
            this.inAppPurchasePayload = string.Empty;
        }
    }
}
