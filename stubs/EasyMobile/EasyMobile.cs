// Stand-in for EasyMobile's in-app purchase and game services, and Unity IAP's ProductMetadata.
// A billing and sign-in stand-in: every purchase answers unpaid (PurchaseFailed) unless a test's
// own call lets the next one complete. The product catalogue is the game's own settings.
using System;
using System.Linq;

namespace EasyMobile
{
    [Serializable]
    public class IAPProduct
    {
        public string Name;
        public string Price;
    }

    public class IAPSettings
    {
        public IAPProduct[] Products = new IAPProduct[0];
    }

    public static class EM_Settings
    {
        public static readonly IAPSettings InAppPurchasing = new IAPSettings();
    }

    public static class InAppPurchasing
    {
        internal static bool completeNext;

        public static event Action<IAPProduct> PurchaseCompleted;
        public static event Action<IAPProduct> PurchaseFailed;

        /// <summary>For tests only: the next purchase is paid.</summary>
        public static void CompleteNextPurchaseForTest()
        {
            completeNext = true;
        }

        public static UnityEngine.Purchasing.ProductMetadata GetProductLocalizedData(string productName)
        {
            IAPProduct product = Find(productName);
            return product == null ? null : new UnityEngine.Purchasing.ProductMetadata(product.Price);
        }

        /// <summary>
        /// Purchase here reaches no store, unlike EasyMobile, which goes through Unity IAP: it
        /// completes only right after CompleteNextPurchaseForTest and for a product in the settings
        /// catalogue, and otherwise raises PurchaseFailed, for an unknown name with a new product
        /// carrying just that name.
        /// </summary>
        public static void Purchase(string productName)
        {
            IAPProduct product = Find(productName);
            bool paid = completeNext && product != null;
            completeNext = false;
            Console.WriteLine("[purchase] " + productName + ": " + (paid ? "paid" : "unpaid"));
            if (paid)
                PurchaseCompleted?.Invoke(product);
            else
                PurchaseFailed?.Invoke(product ?? new IAPProduct { Name = productName });
        }

        private static IAPProduct Find(string productName)
        {
            return EM_Settings.InAppPurchasing.Products.FirstOrDefault(p => p.Name == productName);
        }
    }

    public static class GameServiceManager
    {
        private static bool initialized;

        public static bool IsInitialized() { return initialized; }

        /// <summary>
        /// Init only marks the service ready, where EasyMobile signs the user in to the platform's
        /// game service.
        /// </summary>
        public static void Init()
        {
            initialized = true;
            Console.WriteLine("[game services] init");
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[game services] show leaderboard");
        }
    }
}

namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        public ProductMetadata(string priceString)
        {
            localizedPriceString = priceString;
        }

        public string localizedPriceString { get; private set; }
    }
}
