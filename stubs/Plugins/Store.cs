// Stand-in for the app store's billing service, kept plain: the app registers the products it
// sells; a purchase is answered a moment later as paid, as cancelled, or as unavailable for a
// product the app did not register. Nobody pays here, so purchases are cancelled unless a test's
// own call to SetPaying(true) makes them go through.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
    public enum PurchaseResult
    {
        Paid,
        Cancelled,
        Unavailable
    }

    public static class Store
    {
        private const float Delay = 0.5f;
        private static readonly HashSet<string> s_Products = new HashSet<string>();
        private static bool s_Paying;

        /// <summary>For tests only: whether the buyer pays.</summary>
        public static void SetPaying(bool paying) { s_Paying = paying; }

        public static void Register(IEnumerable<string> productIds) { s_Products.UnionWith(productIds); }

        public static void Purchase(string productId, Action<string, PurchaseResult> done)
        {
            Engine.Later(Delay, () =>
            {
                PurchaseResult result = !s_Products.Contains(productId) ? PurchaseResult.Unavailable
                    : s_Paying ? PurchaseResult.Paid : PurchaseResult.Cancelled;
                done(productId, result);
            });
        }
    }
}
