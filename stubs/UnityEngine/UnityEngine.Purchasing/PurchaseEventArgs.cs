// Stand-in for the Unity in-app purchasing plug-in: the store answers unpaid, so a purchase asked for fails unless a test approves purchases.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("JaltaBex.Tests")]

namespace UnityEngine.Purchasing
{
    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(string productId, string receipt)
        {
            this.productId = productId;
            this.receipt = receipt;
        }

        public string productId { get; }

        public string receipt { get; }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);

        void ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(string productId, string reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Set only by a test's own call; then a purchase succeeds with a made-up receipt.
        /// </summary>
        internal static bool ApprovePurchases { get; set; }

        private sealed class Store : IStoreController
        {
            private readonly IStoreListener _listener;
            private readonly HashSet<string> _products;

            internal Store(IStoreListener listener, IEnumerable<string> productIds)
            {
                _listener = listener;
                _products = new HashSet<string>(productIds);
            }

            public void InitiatePurchase(string productId)
            {
                Engine.AtNextFrame(() =>
                {
                    if (!_products.Contains(productId))
                        _listener.OnPurchaseFailed(productId, "ProductUnavailable");
                    else if (!ApprovePurchases)
                        _listener.OnPurchaseFailed(productId, "PaymentDeclined");
                    else
                        _listener.ProcessPurchase(new PurchaseEventArgs(productId, "test-receipt-" + productId));
                });
            }
        }

        public static void Initialize(IStoreListener listener, IEnumerable<string> productIds)
        {
            var store = new Store(listener, productIds.ToList());
            Engine.AtNextFrame(() => listener.OnInitialized(store));
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    // Stand-in for the receipt validation namespace, which the client only imports.
    internal static class ReceiptValidation
    {
    }
}
