/*
 * Bridges Unity to Android billing code on the current UnityPlayer activity. Public methods call
 * activity methods over JNI, and the activity is given this GameObject's name. The private
 * lowercase handlers, never called from C# here, take string results and forward them, or a parsed
 * int, to the public Action events. Initialize must run first, because the SKU list it stores is
 * what the price handlers use to key itemPrices and itemAmountPrices by position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VelrovoGoogleIAB : MonoBehaviour {

    /// <summary>
    /// Google Play In-app Billing response codes and IabHelper error codes; OnSetupFinished and
    /// OnError deliver ints that can be compared against them.
    /// </summary>
    public static int BILLING_RESPONSE_RESULT_OK = 0;
    public static int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
    public static int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
    public static int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;
    public static int BILLING_RESPONSE_RESULT_DEVELOPER_ERROR = 5;
    public static int BILLING_RESPONSE_RESULT_ERROR = 6;
    public static int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
    public static int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;
    public static int IABHELPER_ERROR_BASE = -1000;
    public static int IABHELPER_REMOTE_EXCEPTION = -1001;
    public static int IABHELPER_BAD_RESPONSE = -1002;
    public static int IABHELPER_VERIFICATION_FAILED = -1003;
    public static int IABHELPER_SEND_INTENT_FAILED = -1004;
    public static int IABHELPER_USER_CANCELLED = -1005;
    public static int IABHELPER_UNKNOWN_PURCHASE_RESPONSE = -1006;
    public static int IABHELPER_MISSING_TOKEN = -1007;
    public static int IABHELPER_UNKNOWN_ERROR = -1008;
    public static int IABHELPER_SUBSCRIPTIONS_NOT_AVAILABLE = -1009;
    public static int IABHELPER_INVALID_CONSUMPTION = -1010;
    public static int IABHELPER_ERROR_RECOVERY_PURCHASE = -1011;
    public static string RESPONSE_CODE = "RESPONSE_CODE";
    public static string RESPONSE_GET_SKU_DETAILS_LIST = "DETAILS_LIST";
    public static string RESPONSE_BUY_INTENT = "BUY_INTENT";
    public static string RESPONSE_INAPP_PURCHASE_DATA = "INAPP_PURCHASE_DATA";
    public static string RESPONSE_INAPP_SIGNATURE = "INAPP_DATA_SIGNATURE";
    public static string RESPONSE_INAPP_ITEM_LIST = "INAPP_PURCHASE_ITEM_LIST";
    public static string RESPONSE_INAPP_PURCHASE_DATA_LIST = "INAPP_PURCHASE_DATA_LIST";
    public static string RESPONSE_INAPP_SIGNATURE_LIST = "INAPP_DATA_SIGNATURE_LIST";
    public static string INAPP_CONTINUATION_TOKEN = "INAPP_CONTINUATION_TOKEN";

    public string GAME_ID = "0000";
    public string FREE_GAME = "0";
    public string CHARGE_GAME = "1";

    // 단일 객체 사용.
    private static VelrovoGoogleIAB _instance;
    /// <summary>
    /// Returns a component already in the scene if one exists; otherwise it creates a persistent
    /// GameObject named VelrovoGoogleIAB, and that name is what is later handed to native code.
    /// </summary>
    public static VelrovoGoogleIAB Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = FindObjectOfType(typeof(VelrovoGoogleIAB)) as VelrovoGoogleIAB;
                if (!_instance)
                {
                    GameObject obj = new GameObject();
                    obj.name = "VelrovoGoogleIAB";
                    _instance = obj.AddComponent(typeof(VelrovoGoogleIAB)) as VelrovoGoogleIAB;
                    DontDestroyOnLoad(obj);
                }
            }
            return _instance;
        }
    }


    public string ISOCurrencyCode { get; private set; }

    // 네이티브 접근객체 
    AndroidJavaClass unityJavaActClass;
    AndroidJavaObject unityJavaObject;
    AndroidJavaObject velrovoGoogleJavaObject;

    // 유니티 iap 이벤트 리스너.
    public Action<string> OnPurchaseStart = (a) => { };
    /// <summary>
    /// Every event starts as an empty lambda, so the handlers below can invoke it without a null
    /// check when nobody has subscribed.
    /// </summary>
    public Action<int> OnSetupFinished = (a) => { };
    public Action<int> OnError = (a) => { };
    public Action<string> OnPurchaseFinished = (a) => { };
    public Action<string> OnMessage = (a) => { };
    public Action<string> OnRecivedSKUPrice = (a) => { };
    public Action<string> OnRecivedSKUAmountPrice = (a) => { };
    public Action<string> OnRecoveryPurchaseStart = (a) => { };
    public Action OnInitializedEndSetup = () => { };

    /// <summary>
    /// Maps each SKU code to its display price text, and the next field maps each SKU code to its
    /// numeric amount after dividing by 1,000,000.
    /// </summary>
    public Dictionary<string, string> itemPrices = new Dictionary<string, string>();
    public Dictionary<string, float> itemAmountPrices = new Dictionary<string, float>();
    
    // SKU
    string[] skuCodes;
    
    void Awake()
    {
        // Attaches the calling thread to the Java VM before any JNI call is made.
        AndroidJNI.AttachCurrentThread();
    }

    // 네이티브 모비릭스 오브젝트.
    AndroidJavaObject GetVelrovoGoogleJavaObject()
    {
        // Created lazily on first use; the Java object is the current activity itself, and it is
        // told this GameObject's name as its event listener.
        if (velrovoGoogleJavaObject == null)
        {
            unityJavaActClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            velrovoGoogleJavaObject = unityJavaActClass.GetStatic<AndroidJavaObject>("currentActivity");
            velrovoGoogleJavaObject.Call("SetEventListenerObjectName", gameObject.name);
        }
        return velrovoGoogleJavaObject;
    }
    
    // 초기화
    public void Initialize(int gameID, bool isFreeGame, bool isDebugMode, string itemCodes, bool isUseVerifySvr)
    {
        // The comma-separated order decides which price belongs to which SKU in both price
        // handlers, so this must run before either result arrives.
        skuCodes = itemCodes.Split(',');

        GetVelrovoGoogleJavaObject().Call("Initilaize", gameID.ToString(), isFreeGame, isDebugMode, itemCodes, isUseVerifySvr);        
    }

    // 복구 퍼체이스 검증
    public void CheckRecoveryPurchase()
    {
        GetVelrovoGoogleJavaObject().Call("CheckRecoveryPurchase");
    }

    // 아이템 구입
    public void PurchaseItem(string itemCode)
    {
        GetVelrovoGoogleJavaObject().Call("PurchaseItem", itemCode);
    }

    // 아이템 가격 요청
    public void RequestItemPrice()
    {
        GetVelrovoGoogleJavaObject().Call("RequestSKUPrices");
    }

    // native callback 메소드
    private void onRecoveryPurchaseStart(string itemCode)
    {
        OnRecoveryPurchaseStart(itemCode);
    }

    /// <summary>
    /// int.Parse throws FormatException if the native result is not an integer.
    /// </summary>
    private void onSetupFinished(string resultCode)
    {
        OnSetupFinished(int.Parse(resultCode));   
    }

    private void onRecivedSKUPrice(string skuPricese)
    {
        // Prices arrive '@'-separated in SKU order, so with SKUs a,b and "$0.99@$1.99", a maps to
        // $0.99; the literal "Error" leaves the table unchanged but is still passed to listeners.
        string[] p_skuPricese = skuPricese.Split('@');   

        if(skuPricese != "Error")
        {
            // Needs at least as many prices as SKUs, or indexing p_skuPricese throws
            // IndexOutOfRangeException; extra prices are ignored.
            for (int i = 0; i < skuCodes.Length; i++)
            {
                if (!itemPrices.ContainsKey(skuCodes[i]))
                {
                    itemPrices.Add(skuCodes[i], p_skuPricese[i]);
                }
                else
                {
                    itemPrices[skuCodes[i]] = p_skuPricese[i];
                }
            }
        }
    
        DebugProductDisplayPrice();
        OnRecivedSKUPrice(skuPricese);
    }

    private void onRecivedSKUAmountPrice(string amountPricese)
    {
        if (amountPricese != "Error")
        {
            // The first token is the ISO currency code and the rest are amounts in SKU order;
            // "USD@990000@1990000" gives ISOCurrencyCode USD, a = 0.99 and b = 1.99.
            string[] p_amountPrices = amountPricese.Split('@');

            string[] amounts = new string[p_amountPrices.Length - 1];
            ISOCurrencyCode = p_amountPrices[0];
            Array.Copy(p_amountPrices, 1, amounts, 0, p_amountPrices.Length - 1);

            for (int i = 0; i < skuCodes.Length; i++)
            {
                string key = skuCodes[i];
                // float.Parse follows the current culture, and the raw value is divided by
                // 1,000,000 to get the price.
                float value = float.Parse(amounts[i]);
                value /= 1000000;

                if (!itemAmountPrices.ContainsKey(key))
                    itemAmountPrices.Add(key, value);
                else
                    itemAmountPrices[key] = value;
            }
        }
        DebugProductAmounts();
        // Listeners receive the raw string, including "Error".
        OnRecivedSKUAmountPrice(amountPricese);
    }    

    private void onPurchaseStart(string itemCode)
    {
        OnPurchaseStart(itemCode);   
    }

    private void onError(string errorCode)
    {
        OnError(int.Parse(errorCode));   
    }

    private void onPurchaseFinished(string skuID)
    {
        OnPurchaseFinished(skuID);   
    }

    private void onMessage(string messageWhat)
    {
        OnMessage(messageWhat);   
    }

    void DebugProductAmounts()
    {
        foreach (var entry in itemAmountPrices)
        {
        }
    }

    void DebugProductDisplayPrice()
    {
        foreach( var entry in itemPrices)
        {        
        }
    }
}
