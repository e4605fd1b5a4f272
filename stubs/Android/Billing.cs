// Stand-in for the Java side of Google Play billing (mobi.garnodor.tools.Billing): every purchase is unpaid
// and answers purchaseFailed. Only a test's own call (PayNextPurchase) makes the next one succeed. The inventory
// gives the prices of its own small product table and owns nothing.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Android
{
    [JavaClass("mobi.garnodor.tools.Billing")]
    public static class Billing
    {
        private static bool paid;

        /// <summary>What this store sells: product id, price and title (tickets_20 is not on sale).</summary>
        private static readonly Dictionary<string, (string price, string title)> products = new Dictionary<string, (string, string)>
        {
            ["coins_1000"] = ("$0.99", "1,000 coins"), ["coins_5000"] = ("$3.99", "5,000 coins"), ["coins_20000"] = ("$9.99", "20,000 coins"),
            ["tickets_5"] = ("$0.99", "5 tickets"), ["tankbrown"] = ("$1.99", "Tank"),
        };

        public static void queryInventory(string[] skus)
        {
            var found = skus.Where(products.ContainsKey).Select(id => new { productId = id, products[id].price, products[id].title }).ToList();
            if (found.Count == 0)
                AndroidJavaObject.UnitySendMessage("GarnodorManager", "queryInventoryFailed", "No product of " + string.Join(", ", skus) + " is on sale");
            else
                AndroidJavaObject.UnitySendMessage("GarnodorManager", "queryInventorySucceeded", JsonConvert.SerializeObject(new { purchases = new object[0], skus = found }));
        }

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
