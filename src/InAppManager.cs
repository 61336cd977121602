using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;

public class InAppProduct
{
    public InAppProduct(string _Id, float _price, string localizedPrice, string displayName, string currecnyCode)
    {
        Id = _Id;
        Price = _price;
        LocalizedPrice = localizedPrice;
        DisplayName = displayName;
        isoCurrencyCode = currecnyCode;
    }

    public string Id { get; private set; }
    public float Price { get; set; }
    public string LocalizedPrice { get; private set; }
    public string DisplayName { get; private set; }
    public string isoCurrencyCode { get; set; }
}

public class InAppPurchaseManager : MonoBehaviour
{
    public enum ConnectState
    {
        Unknown,
        Connected,
        Failed,
    }

    private Action<bool> cbOnBuySuccess;
    private Action cbOnIapCancel;
    private Action<string> cbOnRecoveryIAPProduct;
    private bool isRecoveryStart = false;

    private VelrovoGoogleIAB velrovoIAB;
    private bool isCallRecoveryStart = false;

    public ConnectState ConnectStatus { get; private set; }

    public bool IsConnected
    {
        get { return ConnectStatus == ConnectState.Connected; }
    }

    public Dictionary<string, InAppProduct> InAppProductList { get; private set; }


    public bool IsRemoveAdsUser { get; set; } = false;

    private int velrovoGameID = 1279;
    void OnEnable()
    {
        velrovoIAB = VelrovoGoogleIAB.Instance;
        velrovoIAB.OnSetupFinished = new Action<int>(onSetupFinished);
        velrovoIAB.OnPurchaseStart = new Action<string>(onPurchaseStart);
        velrovoIAB.OnError = new Action<int>(onError);
        velrovoIAB.OnPurchaseFinished = new Action<string>(onPurchaseFinished);
        velrovoIAB.OnMessage = new Action<string>(onMessage);
        velrovoIAB.OnRecivedSKUPrice = new Action<string>(onRecivedSKUPrice);
        velrovoIAB.OnRecivedSKUAmountPrice = new Action<string>(onRecivedAmountPrice);
        velrovoIAB.OnRecoveryPurchaseStart = new Action<string>(onRecoveryPurchaseStart);
    }

    void OnDisable()
    {
        velrovoIAB.OnSetupFinished = new Action<int>((a) => { });
        velrovoIAB.OnPurchaseStart = new Action<string>((a) => { });
        velrovoIAB.OnError = new Action<int>((a) => { });
        velrovoIAB.OnPurchaseFinished = new Action<string>((a) => { });
        velrovoIAB.OnMessage = new Action<string>((a) => { });
        velrovoIAB.OnRecivedSKUPrice = new Action<string>((a) => { });
        velrovoIAB.OnRecivedSKUAmountPrice = new Action<string>((a) => { });
        velrovoIAB.OnRecoveryPurchaseStart = new Action<string>((a) => { });
    }

    public void Initialize()
    {
        if (ConnectStatus == ConnectState.Connected)
            return;

        if (InAppProductList == null)
        {
            InAppProductList = new Dictionary<string, InAppProduct>();
        }
        else
        {
            InAppProductList.Clear();
        }

        ConnectStatus = ConnectState.Unknown;

        string itemGroup = "com.wzc.price2000,com.wzc.price5000,com.wzc.price10000,com.wzc.price30000," +
                           "com.wzc.price50000,com.wzc.price100000,com.wzc.removeads.price10000," +
                           "com.wzc.removeads.price30000";

        velrovoIAB.Initialize(velrovoGameID, true, false, itemGroup, true);
    }

    void onSetupFinished(int resultCode)
    {
        if (VelrovoGoogleIAB.BILLING_RESPONSE_RESULT_OK != resultCode)
        {
            ConnectStatus = ConnectState.Failed;
        }
        else
        {
            if (false == PhoneInfo.IsEnableNetwork)
            {
                ConnectStatus = ConnectState.Failed;
            }
            else
            {
                velrovoIAB.RequestItemPrice();
            }
        }
    }

    void onRecivedSKUPrice(string skuPricese)
    {
        if (null != velrovoIAB.itemPrices && velrovoIAB.itemPrices.Count > 0)
        {
            foreach (var itemPrice in velrovoIAB.itemPrices)
            {
                InAppProduct inAppProduct = new InAppProduct(itemPrice.Key, 0, itemPrice.Value, GetProductDisplayName(itemPrice.Key), "KRW");
                if (!InAppProductList.ContainsKey(itemPrice.Key))
                {
                    InAppProductList.Add(itemPrice.Key, inAppProduct);
                }
                else
                {
                    InAppProductList[itemPrice.Key] = inAppProduct;
                }

            }
        }
        else
        {
            ConnectStatus = ConnectState.Failed;
        }
    }

    void onRecivedAmountPrice(string amountPrices)
    {
        ConnectStatus = ConnectState.Connected;

        if (null != velrovoIAB.itemAmountPrices && velrovoIAB.itemAmountPrices.Count > 0)
        {
            foreach (var amountItem in velrovoIAB.itemAmountPrices)
            {
                if (InAppProductList.ContainsKey(amountItem.Key))
                {
                    var inAppKey = amountItem.Key;
                    var inAppProduct = InAppProductList[inAppKey];
                    inAppProduct.Price = amountItem.Value;
                    inAppProduct.isoCurrencyCode = velrovoIAB.ISOCurrencyCode;
                    InAppProductList[inAppKey] = inAppProduct;
                }
            }

#if DEV_QA
            foreach (var inApp in InAppProductList)
            {
                Debug.Log("Key: " + inApp.Key + " Price: " + inApp.Value.Price + " localPrice:" + inApp.Value.LocalizedPrice);
            }
#endif
        }
        else
        {
            ConnectStatus = ConnectState.Failed;
        }
    }

    void onPurchaseStart(string itemCode)
    {

    }

    void onRecoveryPurchaseStart(string itemCode)
    {
        if (isCallRecoveryStart) return;
        isCallRecoveryStart = true;
        if (0 == itemCode.Length)
        {
            if (null != cbOnRecoveryIAPProduct)
            {
                cbOnRecoveryIAPProduct(string.Empty);
                cbOnRecoveryIAPProduct = null;
                isRecoveryStart = false;
                isCallRecoveryStart = false;
            }
        }
        else
        {

        }
    }

    void onPurchaseFinished(string skuID)
    {
        if (null != cbOnRecoveryIAPProduct)
        {
            updateRemoveAdsPurchaseInfo(skuID);
            cbOnRecoveryIAPProduct(skuID);
            cbOnRecoveryIAPProduct = null;
            isRecoveryStart = false;
            isCallRecoveryStart = false;

            if (!isRemoveAdsProduct(skuID))
            {
                App.Instance.AdbrixMgr.AdbrixPurchase(skuID);

                float cost = 0f;
                string isoCaurrencyCode = string.Empty;
                if (InAppProductList.ContainsKey(skuID))
                {
                    cost = InAppProductList[skuID].Price;
                    isoCaurrencyCode = InAppProductList[skuID].isoCurrencyCode;

                    App.Instance.FBAppEventMgr.LogPurchase(FBAppEventManager.EventName.SpentCredits, cost, isoCaurrencyCode);
                }
            }
            return;
        }

        if (null != cbOnBuySuccess)
        {
            updateRemoveAdsPurchaseInfo(skuID);
            cbOnBuySuccess(true);
            cbOnBuySuccess = null;
            cbOnIapCancel = null;
            isRecoveryStart = false;

            float cost = 0f;
            string isoCaurrencyCode = string.Empty;
            if (InAppProductList.ContainsKey(skuID))
            {
                cost = InAppProductList[skuID].Price;
                isoCaurrencyCode = InAppProductList[skuID].isoCurrencyCode;
                App.Instance.AdbrixMgr.AdbrixPurchase(skuID);

                App.Instance.FBAppEventMgr.LogPurchase(FBAppEventManager.EventName.SpentCredits, cost, isoCaurrencyCode);
            }
            return;
        }
    }

    void onMessage(string messageWhat)
    {
    }

    void onError(int errorCode)
    {
        if (VelrovoGoogleIAB.IABHELPER_USER_CANCELLED == errorCode)
        {
            if (null != cbOnIapCancel)
            {
                cbOnIapCancel();
                cbOnBuySuccess = null;
                cbOnIapCancel = null;
            }
        }
        else if (VelrovoGoogleIAB.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED == errorCode)
        {
            if (null != cbOnBuySuccess)
            {
                cbOnBuySuccess(false);
                cbOnBuySuccess = null;
                cbOnIapCancel = null;
            }
        }
        else
        {
            ConnectStatus = ConnectState.Failed;

            if (null != cbOnBuySuccess)
            {
                cbOnBuySuccess(false);
                cbOnBuySuccess = null;
                cbOnIapCancel = null;
            }
        }
    }

    public void CheckRecoveryPurchase(Action<string> onRecoveryIAPProduct)
    {
        if (ConnectStatus != ConnectState.Connected || isRecoveryStart)
            return;

        cbOnRecoveryIAPProduct = onRecoveryIAPProduct;
        isRecoveryStart = true;
        isCallRecoveryStart = false;
        velrovoIAB.CheckRecoveryPurchase();
    }

    public void BuyInAppProduct(string productID, Action<bool> onBuySuccess, Action onIAPCancel = null)
    {
        if (ConnectStatus != ConnectState.Connected)
            return;

        if (InAppProductList.Count > 0 && !InAppProductList.ContainsKey(productID))
        {
#if DEV_QA
            Debug.LogError("등록 되지 않은 productID 입니다! 확인 해주세요." + productID);
#endif
        }

        cbOnIapCancel = onIAPCancel;
        cbOnBuySuccess = onBuySuccess;

        velrovoIAB.PurchaseItem(productID);
    }

    public string GetProductDisplayName(string productID)
    {
        string productName = string.Empty;
        switch (productID)
        {
            case "com.wzc.price2000": productName = "캔디구매-2000원"; break;
            case "com.wzc.price5000": productName = "캔디구매-5000원"; break;
            case "com.wzc.price10000": productName = "캔디구매-10000원"; break;
            case "com.wzc.price30000": productName = "캔디구매-30000원"; break;
            case "com.wzc.price50000": productName = "캔디구매-50000원"; break;
            case "com.wzc.price100000": productName = "캔디구매-100000원"; break;
            case "com.wzc.removeads.price10000": productName = "광고제거-10000원"; break;
            case "com.wzc.removeads.price30000": productName = "광고제거-30000원"; break;
        }
        return productName;
    }

    void updateRemoveAdsPurchaseInfo(string productID)
    {
        if (isRemoveAdsProduct(productID))
        {
            IsRemoveAdsUser = true;
        }
    }

    bool isRemoveAdsProduct(string productID)
    {
        if (productID == "com.wzc.removeads.price10000" || productID == "com.wzc.removeads.price30000")
        {
            return true;
        }
        return false;
    }
}
