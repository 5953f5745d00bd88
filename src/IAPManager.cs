using System.Collections.Generic;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine;
using UnityEngine.Purchasing.Security;
/// <summary>
/// iap manager.
/// </summary>
public class IAPManager : IStoreListener {
    private static IStoreController m_StoreController; // The store-specific Purchasing subsystem.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystem.
    public static string kProductIDConsumable = "consumable";
    public static string kProductIDNonConsumable = "nonconsumable";
    public static string kProductIDSubscription = "subscription";
    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";
    private List<IAPItem> _items;

    private Action<IAPItem> _onPurchaseSuccess;
    private Action _onPurchaseFailed;

 

    public static IAPManager _instance;
    public static IAPManager instance { get { _instance = _instance == null ? new IAPManager() : _instance; return _instance; } }

    public void Init(List<IAPItem> items) {
        if (m_StoreController == null)
        {
            InitializePurchasing(items);
        }
    }

    private void InitializePurchasing(List<IAPItem>  items) {
        if (IsInitialized())
        {
            return;
        }
        _items = items;
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        for (int i = 0; i < items.Count; i++)
        {
            IAPItem itemTmp = items[i];
            builder.AddProduct(itemTmp.productId,itemTmp.productType , new IDs()
            {
                { itemTmp.idAppleStore, AppleAppStore.Name },
                { itemTmp.idGooglePlayStore, GooglePlay.Name },
            });
        }

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId,Action<IAPItem > onPurchaseSuccess,Action onPurchaseFailed)
    {
        if (IsInitialized())
        {
 
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);
      
            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
 
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                _onPurchaseSuccess = onPurchaseSuccess;
                _onPurchaseFailed = onPurchaseFailed;
                m_StoreController.InitiatePurchase(product);
        
            }
            else  {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }

        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting for longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// 初始化成功回调
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// 初始化失败回调
    /// </summary>
    /// <param name="error"> The reason why initialization failed.</param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        //请求失败
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public IAPItem  GetItem(string productId)
    {
        for (int i = 0; i < _items.Count; i++)
        {
            if (_items[i].productId.Equals(productId))
            {
                return _items[i];
            }
        }
        return null;
    }

    /// <summary>
    /// ios google验证购买是否成功.
    /// </summary>
    /// <returns><c>true</c>, 验证成功 <c>false</c> 失败 .</returns>
    /// <param name="args">Arguments.</param>
    bool ValidPurchase(PurchaseEventArgs args)
    {
        bool validPurchase = true;
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
            AppleTangle.Data(), Application.identifier);
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);

            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }		
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }
        return validPurchase;
    }



    /// <summary>
    /// Processes the purchase.
    /// </summary>
    /// <returns>The purchase.</returns>
    /// <param name="args">Arguments.</param>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
            string productID = args.purchasedProduct.definition.id;
            IAPItem itemComplete = GetItem( productID );
            if (itemComplete != null && ValidPurchase(args))
            {

                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", productID));
                //记日志
                ClientCore.GameRecord.User.purchaseCount++;
                PlayerWatcher.instance.playerInfo.purchaseCount = ClientCore.GameRecord.User.purchaseCount;
  
                var data = new Dictionary<StatEventParam,string>();
                data.Add(StatEventParam.Level,ClientCore.GameRecord.User.level.ToString());
                data.Add(StatEventParam.Purchase_Money,itemComplete.price);
                data.Add(StatEventParam.TransactionId,args.purchasedProduct.transactionID);
                StatManager.instance.Event(StatEvent.Purchase_Completed,data);
                
                if (ClientCore.GameRecord.User.purchaseCount == 2)
                { //firstevent
                    StatManager.instance.FirstEvent(StatEvent.SecondPurchase);
                }
                StatManager.instance.FirstEvent(StatEvent.FirstPurchase_Completed,data);
                if (_onPurchaseSuccess != null)
                {
                    _onPurchaseSuccess(itemComplete );
                }
            }
            else
            {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                if (_onPurchaseFailed != null)
                {
                    _onPurchaseFailed();
                }
            }

        // Return a flag indicating wither this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }
    /// <summary>
    /// Raises the purchase failed event.
    /// </summary>
    /// <param name="product">Product.</param>
    /// <param name="failureReason">失败原因 Failure reason.</param>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        if (_onPurchaseFailed != null)
        {
            _onPurchaseFailed();
        }
    }
}
