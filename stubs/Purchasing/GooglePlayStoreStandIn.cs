// Stand-in for the Google Play store behind Unity IAP: its product catalogue (prices, titles), the
// purchase flow and the ledger of the purchases it issued. A purchase is answered UNPAID
// (OnPurchaseFailed, PaymentDeclined) unless a test called PayNextPurchase() first - nothing in the
// game or the host may call it. A paid purchase carries a Google Play style receipt whose signed data
// and signature the backend (GameSparksServer) checks against the ledger. A purchase not yet finished
// (ProcessPurchase answered Pending and no ConfirmPendingPurchase) is handed to ProcessPurchase again
// after the next initialization, as Unity IAP does. Everything answers on a later frame.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing
{
    public static partial class GooglePlayStoreStandIn
    {
        /// <summary>
        /// The catalogue is fixed in this stub, with every price in USD, whereas Google Play sends
        /// the titles and prices set for the app in its console, in each buyer's local currency.
        /// </summary>
        private static readonly Dictionary<string, ProductMetadata> Catalogue = new Dictionary<string, ProductMetadata>(StringComparer.OrdinalIgnoreCase)
        {
            { "gemchest1", new ProductMetadata("$0.99", "Handful of Gems", "A handful of gems", "USD", 0.99m) },
            { "gemchest2", new ProductMetadata("$4.99", "Pouch of Gems", "A pouch of gems", "USD", 4.99m) },
            { "gemchest3", new ProductMetadata("$9.99", "Bag of Gems", "A bag of gems", "USD", 9.99m) },
            { "gemchest4", new ProductMetadata("$19.99", "Box of Gems", "A box of gems", "USD", 19.99m) },
            { "gemchest5", new ProductMetadata("$49.99", "Chest of Gems", "A chest of gems", "USD", 49.99m) },
        };

        private static readonly List<IssuedPurchase> Ledger = new List<IssuedPurchase>();
        private static readonly List<Action> NextFrame = new List<Action>();
        private static int s_paidPurchases;
        private static IStoreListener s_listener;
        private static Controller s_controller;

        static GooglePlayStoreStandIn()
        {
            Engine.BeforeFrame += RunQueued;
            Engine.OnReset += OnEngineReset;
        }

        /// <summary>TESTS ONLY: the next purchase the game starts is paid.</summary>
        public static void PayNextPurchase()
        {
            s_paidPurchases++;
        }

        // For the backend: the product of an issued purchase whose signed data and signature match
        // the ledger, else null.
        internal static string VerifiedProductId(string signedData, string signature)
        {
            IssuedPurchase purchase = Ledger.FirstOrDefault(p => p.SignedData == signedData && p.Signature == signature);
            return purchase == null ? null : purchase.ProductId;
        }

        internal static void Initialize(IStoreListener listener, List<ProductDefinition> definitions)
        {
            Queue(() =>
            {
                Product[] products = definitions
                    .Where(d => Catalogue.ContainsKey(d.id))
                    .Select(d => new Product(d, Catalogue[d.id]))
                    .ToArray();
                if (products.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }

                s_listener = listener;
                s_controller = new Controller(new ProductCollection(products));
                listener.OnInitialized(s_controller, new Extensions());

                foreach (IssuedPurchase unfinished in Ledger.Where(p => !p.Finished).ToList())
                {
                    Product product = s_controller.products.WithID(unfinished.ProductId);
                    if (product != null)
                    {
                        Deliver(product, unfinished);
                    }
                }
            });
        }

        private static void Purchase(Product product)
        {
            Queue(() =>
            {
                if (product == null)
                {
                    s_listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                    return;
                }

                if (Ledger.Any(p => !p.Finished && p.ProductId == product.definition.id))
                {
                    s_listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                    return;
                }

                if (s_paidPurchases == 0)
                {
                    s_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                s_paidPurchases--;
                IssuedPurchase purchase = Issue(product.definition.id);
                Ledger.Add(purchase);
                Deliver(product, purchase);
            });
        }

        private static void Deliver(Product product, IssuedPurchase purchase)
        {
            product.transactionID = purchase.OrderId;
            product.receipt = new JObject
            {
                ["Store"] = "GooglePlay",
                ["TransactionID"] = purchase.OrderId,
                ["Payload"] = new JObject { ["json"] = purchase.SignedData, ["signature"] = purchase.Signature }.ToString(Formatting.None),
            }.ToString(Formatting.None);

            if (s_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
            {
                purchase.Finished = true;
            }
        }

        private static IssuedPurchase Issue(string productId)
        {
            var random = new System.Random();
            string orderId = string.Format(CultureInfo.InvariantCulture, "GPA.{0:D4}-{1:D4}-{2:D4}-{3:D5}",
                random.Next(10000), random.Next(10000), random.Next(10000), random.Next(100000));
            string signedData = new JObject
            {
                ["orderId"] = orderId,
                ["productId"] = productId,
                ["purchaseTime"] = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds,
                ["purchaseState"] = 0,
                ["purchaseToken"] = Guid.NewGuid().ToString("N"),
            }.ToString(Formatting.None);

            // No keys here: the signature is an opaque token that only the ledger can vouch for.
            string signature;
            using (var sha = SHA256.Create())
            {
                signature = Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(signedData + Guid.NewGuid())));
            }

            return new IssuedPurchase { OrderId = orderId, ProductId = productId, SignedData = signedData, Signature = signature };
        }

        private static void Queue(Action action)
        {
            NextFrame.Add(action);
        }

        private static void RunQueued()
        {
            List<Action> batch = new List<Action>(NextFrame);
            NextFrame.Clear();
            foreach (Action action in batch)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // An app restart: the store forgets the game's listener; Google keeps its ledger.
        private static void OnEngineReset()
        {
            NextFrame.Clear();
            s_listener = null;
            s_controller = null;
            s_paidPurchases = 0;
        }

        private class IssuedPurchase
        {
            public string OrderId;
            public string ProductId;
            public string SignedData;
            public string Signature;
            public bool Finished;
        }

        private class Controller : IStoreController
        {
            public Controller(ProductCollection products)
            {
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                Purchase(product);
            }

            public void InitiatePurchase(string productId)
            {
                Purchase(products.WithID(productId));
            }

            public void ConfirmPendingPurchase(Product product)
            {
                foreach (IssuedPurchase purchase in Ledger.Where(p => p.OrderId == product.transactionID))
                {
                    purchase.Finished = true;
                }
            }
        }

        /// <summary>
        /// This provider offers no store extensions, whereas Unity IAP's provider hands out
        /// store-specific extensions through GetExtension.
        /// </summary>
        private class Extensions : IExtensionProvider
        {
        }
    }
}
