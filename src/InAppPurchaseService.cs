using GameSparks.Api.Requests;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Cloud;
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif

/// <summary>
/// Sells the gem chests through the store (Unity IAP); a paid purchase's receipt goes to the
/// backend (GooglePlayBuyGoodsRequest), which credits the gems.
/// </summary>
public class InAppPurchaseService : IInAppPurchaseService
#if UNITY_PURCHASING
    , IStoreListener
#endif
{
    /// <summary>
    /// Gems the backend credits for each chest, in Purchasable order.
    /// </summary>
    private static readonly long[] GemsPerChest = { 80, 500, 1200, 2500, 6500 };

    private Subject<Unit> _gemChestPurchasedSubject;
    private ICloudLoadSaveService _cloudLoadSaveService;
#if UNITY_PURCHASING
    private IStoreController _storeController;
#endif

    public ReactiveProperty<bool> HasInitialized { get; private set; }

    public void Init()
    {
        HasInitialized = new ReactiveProperty<bool>(false);
        _gemChestPurchasedSubject = new Subject<Unit>();
        _cloudLoadSaveService = Singleton<ServiceLocator>.Instance.GetService<ICloudLoadSaveService>();
#if UNITY_PURCHASING
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (Purchasable purchasable in Enum.GetValues(typeof(Purchasable)))
        {
            builder.AddProduct(ProductId(purchasable), ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
#endif
    }

    public void Purchase(Purchasable p)
    {
#if UNITY_PURCHASING
        if (!HasInitialized.Value)
        {
            Debug.LogWarning("#IAP# Store not initialized, cannot buy " + p);
            return;
        }
        _storeController.InitiatePurchase(ProductId(p));
#endif
    }

    public HardCurrencyItem[] GetProducts()
    {
#if UNITY_PURCHASING
        if (HasInitialized.Value)
        {
            var iconSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<IconSettings>();
            var items = new System.Collections.Generic.List<HardCurrencyItem>();
            foreach (Purchasable purchasable in Enum.GetValues(typeof(Purchasable)))
            {
                var product = _storeController.products.WithID(ProductId(purchasable));
                if (product == null)
                {
                    continue;
                }
                items.Add(new HardCurrencyItem
                {
                    ID = purchasable,
                    Name = product.metadata.localizedTitle,
                    Cost = product.metadata.localizedPriceString,
                    Description = product.metadata.localizedDescription,
                    Icon = iconSettings.GetGemItemSprite(product.metadata.localizedTitle),
                    HardCurrencyToGain = GemsPerChest[(int) purchasable]
                });
            }
            return items.ToArray();
        }
#endif
        return new HardCurrencyItem[0];
    }

    public IObservable<Unit> OnGemChestPurchased()
    {
        return _gemChestPurchasedSubject;
    }

    /// <summary>
    /// Store product ids are the lower-case enum names, e.g. "gemchest1".
    /// </summary>
    private static string ProductId(Purchasable p)
    {
        return p.ToString().ToLower();
    }

#if UNITY_PURCHASING
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _storeController = controller;
        HasInitialized.Value = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("#IAP# Store initialization failed: " + error);
    }

    /// <summary>
    /// The purchase stays pending in the store until the backend has answered, so a receipt the
    /// backend never saw is handed over again on the next start.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var product = e.purchasedProduct;
        var receipt = JsonConvert.DeserializeObject<StoreReceipt>(product.receipt);
        var payload = JsonConvert.DeserializeObject<GooglePlayPayload>(receipt.Payload);

        var request = _cloudLoadSaveService.GetRequest<GooglePlayBuyGoodsRequest>();
        request.Execute(payload.json, payload.signature)
            .Take(1)
            .Subscribe(_ =>
            {
                if (request.Success)
                {
                    _gemChestPurchasedSubject.OnNext(Unit.Default);
                }
                _storeController.ConfirmPendingPurchase(product);
            });

        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogWarning("#IAP# Purchase of " + (product != null ? product.definition.id : "?") + " failed: " + failureReason);
    }

    private class StoreReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    private class GooglePlayPayload
    {
        public string json;
        public string signature;
    }
#endif
}
