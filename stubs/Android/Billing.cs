// Stand-in for the Java side of Google Play billing (mobi.garnodor.tools.Billing): every purchase is unpaid
// and answers purchaseFailed. Only a test's own call (PayNextPurchase) makes the next one succeed.
using Newtonsoft.Json;
using UnityEngine;

namespace Android
{
    [JavaClass("mobi.garnodor.tools.Billing")]
    public static class Billing
    {
        private static bool paid;

        /// <summary>For tests only: the next purchase is paid.</summary>
        public static void PayNextPurchase() { paid = true; }

        public static void purchase(string productId)
        {
            if (paid)
            {
                paid = false;
                string json = JsonConvert.SerializeObject(new { productId, orderId = "order-" + productId, purchaseToken = "token-" + productId });
                AndroidJavaObject.UnitySendMessage("GarnodorManager", "purchaseSucceeded", json);
            }
            else
            {
                AndroidJavaObject.UnitySendMessage("GarnodorManager", "purchaseFailed", "{\"result\":\"User canceled\",\"response\":1}");
            }
        }

        internal static void Reset() { paid = false; }
    }
}
