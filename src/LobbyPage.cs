/*
 * Runs the lobby page's candy shop, its four rewarded-ad offers and the start of a zombie
 * dispatch. The constructor starts loading the lobby scene and runs initializeUIs once it has
 * loaded. Paid goods are built once from CandyShopDic, but only after the store reports a
 * connection, and controlOrderProduct reorders them whenever ad removal or the language changes.
 * Purchases and ad rewards grant gems and gold through changeGem and changeGold, and every ad
 * offer goes through requestRewardAD. Each click and language subscription is handed to OnDisposed
 * so that it ends with the page.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public partial class LobbyPage : App.Page 
{
	/// <summary>
	/// Set once the paid goods have been built, so later calls to initializeCandyShopGoods return
	/// at once and buyCandyItems.Add never sees the same key twice.
	/// </summary>
	private bool candyShopInitialized = false;
	private bool adBuffsInitialized = false;
	/// <summary>
	/// Used both as the gem amount granted by the fourth ad offer and as the number shown in its
	/// label, so the two always match.
	/// </summary>
	private const int candyADReward = 100;

	private GameObject zombieParent;
    private float newbieProductSliderTic = 0f;
    private float autoProductSliderTic = 0f;
    private float autoCompositeSliderTic = 0f;
    private IDisposable dispatchCancel;
    private long startGold = 0;

    private bool inGoldChange = false;

    /// <summary>
    /// Fires with the time spent in each reward-ad attempt, including attempts that end at once
    /// without showing an ad, in which case the span is close to zero.
    /// </summary>
    private Broadcaster<TimeSpan>.MIC onFinishADMIC = new Broadcaster<TimeSpan>.MIC();
    public Broadcaster<TimeSpan> OnFinishAD { get { return onFinishADMIC.Broadcaster; } }

    /// <summary>
    /// Keyed by store product id and filled only by initializeCandyShopGoods; controlOrderProduct
    /// indexes the four fixed ids directly and throws if any of them is missing from the data.
    /// </summary>
    private Dictionary<string, UICandyShopItem> buyCandyItems = new Dictionary<string, UICandyShopItem>();
    private Broadcaster.MIC onAddMoney = new Broadcaster.MIC();
    private Dictionary<Button, UIInventionItem> inventionSellBttnDic = new Dictionary<Button, UIInventionItem>();

    private SceneAsset<Scene_Lobby> mainAsset = new SceneAsset<Scene_Lobby>("Scene_Lobby");
    private Dictionary<Button, int> stageBttnDic = new Dictionary<Button, int>();
    private Dictionary<Button, GameObject> stageBttnLockIconDic = new Dictionary<Button, GameObject>();
    private Dictionary<Button, UIFirmingZombieItem> zomFirmLvUpBttnDic = new Dictionary<Button, UIFirmingZombieItem>();
    private List<Zombie> dispatchZombies = new List<Zombie>();
    private List<IDisposable> popupBttnCancelers = new List<IDisposable>();
    private List<IDisposable> scrollviewBttnCancelers = new List<IDisposable>();

    private bool isAccountLevelUp = false;
    private Scene_Lobby bind;
    private UserProperty up;
    private bool isDispatchWindowOpen;
    private Transform LobbyPoolParent;

    public LobbyPage(App app) : base(app) 
	{
        // DoOnCompleted only runs initializeUIs once the load observable completes, and the empty
        // Subscribe is what starts the load.
        IObservable<Unit> whenMainSceneLoaded = mainAsset.GetLoadObservable().DoOnCompleted(initializeUIs);
        whenMainSceneLoaded.Subscribe();

        this.App.CurrentScene = eScene.Lobby;
        Input.multiTouchEnabled = false;
		this.App.SetCameraFarClipRestore();

		this.App.VerticalScroller.IsAllowed = false;
		this.App.VerticalScroller.SetScrollReset();
    }

    /// <summary>
    /// Shows a rewarded ad or skips it, then calls onSuccess for result codes 0 and 4. The blocker
    /// and the back-key wait counter are raised here and lowered only inside executeAction, so
    /// every branch below has to end in exactly one executeAction call.
    /// </summary>
    private void requestRewardAD(eRewardAD _type, Action onSuccess)
    {
        App.Blocker.SetActive(true);
        App.RequestWaitBackkey++;
        DateTime adStartTime = App.CurrentTime;
        Action<int> executeAction = (eCode) =>
        {
            // The same timestamp is stored as the last interstitial time and used for the elapsed
            // span, so both agree. For example, a start at 12:00:00 and a callback at 12:00:31
            // broadcast 31 seconds.
            DateTime now = App.CurrentTime;
            this.App.LastSeenInterstitialADTime = now;

            TimeSpan elapsedTime = now - adStartTime;
            onFinishADMIC.Say(elapsedTime);

            // Codes 0 and 4 both grant the reward, and code 4 also shows a splash. Codes 1 and 3
            // and any other value show an error splash and play the error sound without calling
            // onSuccess.
            if (eCode == 0)
            {
                onSuccess();
            }
            else if (eCode == 1)
            {
                App.ShowSplash(App.Lang.Word(401000));
                App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
            }
            else if (eCode == 3)
            {
                App.ShowSplash(App.Lang.Word(401001));
                App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
            }
            else if (eCode == 4)
            {
                App.ShowSplash(App.Lang.Word(401002));
                onSuccess();
            }
            else
            {
                App.ShowSplash(App.Lang.Word(401001));
                App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
            }
            global::App.Instance.Sound.Bgm.Resume(0.1f);
            App.Blocker.SetActive(false);
            App.RequestWaitBackkey--;
        };

        // When ad banners are not allowed, the reward is granted with no ad shown. With no
        // network, code 2 is passed, which falls to the final else branch of executeAction. The
        // editor always succeeds.
        if (!App.UserProperty.AllowADBanner)
        {
            executeAction(0);
        }
        else if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            executeAction(2);
        }
        else if (Application.isEditor)
        {
            executeAction(0);
        }
        else
        {
            App.ADs.ShowRewardAD(executeAction);
        }
    }

    /// <summary>
    /// Builds the paid goods list from the prototype item, at most once. byButton says whether a
    /// click called this; without one, a store that is not connected ends the call quietly instead
    /// of starting a connection attempt.
    /// </summary>
    private void initializeCandyShopGoods(bool byButton)
    {
        GameObject goodsItem = this.bind.CandyShopUI.BuyBaseItem.gameObject;
        if (candyShopInitialized)
            return;

        // The prototype stays hidden on every early return, so the shop shows no paid goods until
        // they have been built.
        goodsItem.SetActive(false);
        if (PhoneInfo.IsEnableNetwork == false)
            return;

        // The ad buffs are wired on the first attempt that gets past the network check, and only
        // then, so a retry while the store is not connected yet adds no more click subscriptions.
        if (adBuffsInitialized == false)
        {
            setADBuffs();
            adBuffsInitialized = true;
        }

        if (this.App.InAppMgr.IsConnected == false)
        {
            if (byButton == false)
                return;

            this.App.InAppMgr.Initialize();
            this.App.Blocker.SetActive(true);
            // Helper object whose per-frame update stream waits until ConnectStatus leaves
            // Unknown. First ends the wait after one match, and the object is destroyed in that
            // handler, so the polling stops.
            GameObject initObj = new GameObject("ForCandyshopInit");
            initObj.transform.SetParent(bind.transform);
            initObj.UpdateAsObservable().Where(x => this.App.InAppMgr.ConnectStatus != InAppPurchaseManager.ConnectState.Unknown).First().Subscribe(_ =>
            {
                this.App.Blocker.SetActive(false);
                if (this.App.InAppMgr.IsConnected)
                {
                    // Calls this method again with byButton true. It now passes the connection
                    // check, or it runs after App.CheckNetwork invokes the retry.
                    initializeCandyShopGoods(true);
                }
                else
                {
                    App.CheckNetwork(() => { initializeCandyShopGoods(true); });
                }
                UnityEngine.Object.Destroy(initObj);
            });
            return;
        }
        goodsItem.SetActive(true);
        Dictionary<string, CandyShopDB> goodsDic = this.App.GameData.CandyShopDic;
        Transform baseParent = goodsItem.transform.parent;
        UIElements elements = this.App.UIElements;

        List<string> sortedGoodsKeyList = new List<string>(goodsDic.Keys);
        // Goods are ordered by ascending GoodsCount. The item at index 0 reuses the prototype
        // itself and the rest are clones, so n goods give one prototype plus n − 1 copies.
        sortedGoodsKeyList.Sort((g1, g2) => goodsDic[g1].GoodsCount.CompareTo(goodsDic[g2].GoodsCount));
        for (int i = 0; i < sortedGoodsKeyList.Count; i++)
        {
            string id = sortedGoodsKeyList[i];
            CandyShopDB db = goodsDic[id];
            GameObject item = null;
            if (i > 0)
            {
                item = GameObject.Instantiate(goodsItem);
                item.name = string.Format("Goods Item {0}", i);
                item.transform.SetParent(baseParent);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
            }
            else
            {
                item = goodsItem;
                item.name = string.Format("Goods Item {0}", i);
            }
            
            UICandyShopItem itemInfo = item.GetComponent<UICandyShopItem>();
            // The base sibling position that controlOrderProduct restores. For example, the third
            // good after sorting (i = 2) gets 8.
            itemInfo.SortOrder = 6 + i;
            int goodsCount = db.GoodsCount;
            int goodsBonus = db.GoodsBonusCount;
            int sumCount = goodsCount + goodsBonus;
            // Rebuilt on every language change, because each label is formatted from localized
            // words. The removeads ids, the 2000 id and all other ids each take a different
            // format.
            Action applyWord = () =>
            {
                if (id == "com.wzc.removeads.price10000" || id == "com.wzc.removeads.price30000")
                    itemInfo.GoodsName.text = string.Format(this.App.Lang.Word(490020), db.GoodsCount);
                else if (id == "com.wzc.price2000")
                    itemInfo.GoodsName.text = string.Format(this.App.Lang.Word(490010), db.GoodsCount);
                else
                {
                    // The gold placeholder is moved to the second argument so it can follow the
                    // count word's {0}. With GoodsCount 1000 and GoodsBonusCount 200, the count
                    // word gets 1000 and the gold part gets 200.
                    string goldFormat = this.App.Lang.Word(490011).Replace("{0:#,###}", "{1:#,###}");
                    string goodsStringFormat = string.Format("{0} + {1}", this.App.Lang.Word(490010), goldFormat);
                    itemInfo.GoodsName.text = string.Format(goodsStringFormat, db.GoodsCount, db.GoodsBonusCount);
                }

                if (id == "com.wzc.price2000")
                {
                    itemInfo.GoodsDiscript.text = string.Empty;
                }
                else
                { 
                    if (id == "com.wzc.price10000" || id == "com.wzc.price30000")
                    {
                        // Every '0' character in the word becomes '1', so its placeholder reads
                        // the second format argument, the gold string, while sumCount fills {0} of
                        // word 490012.
                        string goldString = this.App.Lang.Word(490022).Replace("0", "1");
                        itemInfo.GoodsDiscript.text = string.Format(this.App.Lang.Word(490012) + goldString, sumCount, App.Lang.Gold(db.GoldBonusCount));
                        itemInfo.GoodsDiscript.alignment = TextAnchor.MiddleRight;
                    }
                    else if (id == "com.wzc.removeads.price10000" || id == "com.wzc.removeads.price30000")
                    {
                        string goldString = this.App.Lang.Word(490022).Replace("0", "1");
                        itemInfo.GoodsDiscript.text = string.Format(this.App.Lang.Word(490021) + "\n" + goldString + " " + this.App.Lang.Word(490023), db.GoodsBonusCount, App.Lang.Gold(db.GoldBonusCount));
                        itemInfo.GoodsDiscript.alignment = TextAnchor.MiddleLeft;
                    }
                    else
                    {
                        itemInfo.GoodsDiscript.text = string.Format(this.App.Lang.Word(490012), sumCount);
                        itemInfo.GoodsDiscript.alignment = TextAnchor.MiddleRight;
                    }
                }
            };
            var langCancel = this.App.OnChangeLang.Subscribe(lang =>
            {
                applyWord();
            });
            applyWord();

            // The subscription is disposed together with the page, so labels stop updating after
            // it closes.
            OnDisposed.SubscribeOnce(langCancel);
            itemInfo.Icon.sprite = elements.GetIconCandyShop(id);
            itemInfo.Icon.SetNativeSize();
            itemInfo.Deco.SetActive(false);
            buyCandyItems.Add(id, itemInfo);
            
            // Price text is read once at build time; an id the store did not list shows "Error".
            itemInfo.Price.text = getPriceString(id);
        }
        // These lookups need both removeads products in the data; they are flagged with the
        // decoration before the ordering pass.
        buyCandyItems["com.wzc.removeads.price10000"].Deco.SetActive(true);
        buyCandyItems["com.wzc.removeads.price30000"].Deco.SetActive(true);
        var langCancel1 = this.App.OnChangeLang.Subscribe(lang =>
        {
            controlOrderProduct();
        });
        controlOrderProduct();
        OnDisposed.SubscribeOnce(langCancel1);
        setCandyShopGoods();
        candyShopInitialized = true;
    }

    /// <summary>
    /// When ads are still allowed, the two removeads goods go to the top (10000 first) and the
    /// plain 10000/30000 goods go back to their SortOrder slots without decoration. Otherwise the
    /// plain 10000/30000 goods take the top, marked, and the removeads goods are hidden.
    /// </summary>
    private void controlOrderProduct()
    {
        bool isRemoveAD = false;
        if (App.UserProperty.AllowADBanner)
        {
            buyCandyItems["com.wzc.removeads.price30000"].transform.SetAsFirstSibling();
            buyCandyItems["com.wzc.removeads.price10000"].transform.SetAsFirstSibling();
            buyCandyItems["com.wzc.removeads.price10000"].gameObject.SetActive(true);
            buyCandyItems["com.wzc.removeads.price30000"].gameObject.SetActive(true);

            isRemoveAD = false;
        }
        else
        {
            isRemoveAD = true;
        }

        if (isRemoveAD)
        {
            buyCandyItems["com.wzc.price30000"].transform.SetAsFirstSibling();
            buyCandyItems["com.wzc.price10000"].transform.SetAsFirstSibling();
            buyCandyItems["com.wzc.price30000"].Deco.SetActive(true);
            buyCandyItems["com.wzc.price10000"].Deco.SetActive(true);
            buyCandyItems["com.wzc.removeads.price10000"].gameObject.SetActive(false);
            buyCandyItems["com.wzc.removeads.price30000"].gameObject.SetActive(false);

        }
        else
        {
            // SetSiblingIndex uses the index fixed at build time, 6 + sorted position, so the item
            // returns to its sorted slot relative to the siblings before it.
            int order = buyCandyItems["com.wzc.price10000"].SortOrder;
            buyCandyItems["com.wzc.price10000"].transform.SetSiblingIndex(order);
            order = buyCandyItems["com.wzc.price30000"].SortOrder;
            buyCandyItems["com.wzc.price30000"].transform.SetSiblingIndex(order);
            buyCandyItems["com.wzc.price30000"].Deco.SetActive(false);
            buyCandyItems["com.wzc.price10000"].Deco.SetActive(false);
        }
        // Button titles also depend on AllowADBanner, so they are refreshed after every reorder.
        setADButtonTitle();
    }

    private string getPriceString(string id)
    {
        // Without a network or store connection, the price is left blank instead of showing
        // "Error".
        if (PhoneInfo.IsEnableNetwork == false || this.App.InAppMgr.IsConnected == false)
            return string.Empty;

        string priceString = string.Empty;
        if (this.App.InAppMgr.InAppProductList.ContainsKey(id))
            priceString = this.App.InAppMgr.InAppProductList[id].LocalizedPrice;
        else priceString = "Error";
        return priceString;
    }

    private void setCandyShopGoods()
    {
        foreach (var item in buyCandyItems)
        {
            // First followed by Repeat takes one click, then subscribes again, so the button keeps
            // working while each purchase is handled as one event. The button is grayed and the
            // blocker raised until the success or failure callback restores them.
            IDisposable cancel = item.Value.BuyButton.OnClickAsObservable().First().Repeat().Subscribe(_ =>
            {
                item.Value.BuyButton.enabled = false;
                item.Value.BuyButton.image.color = Color.gray;
                this.App.Blocker.SetActive(true);
                Action<bool> buySuccessAction = (isBuySuccess) =>
                {
                    if (isBuySuccess)
                    {
                        // Gems are granted only when the store reports success. A false result
                        // just restores the button, the same as whenFail.
                        buyCandyProcess(item.Key);
                        this.App.AdbrixMgr.SendPlayInfo(eAdbrixType.FirstPurchaseComplete);
                    }
                    item.Value.BuyButton.enabled = true;
                    item.Value.BuyButton.image.color = enableColor;
                    this.App.Blocker.SetActive(false);
                };

                Action whenFail = () =>
                {
                    item.Value.BuyButton.enabled = true;
                    item.Value.BuyButton.image.color = enableColor;
                    this.App.Blocker.SetActive(false);
                };

                this.App.InAppMgr.BuyInAppProduct(item.Key, buySuccessAction, whenFail);
                this.App.AdbrixMgr.SendPlayInfo(eAdbrixType.FirstPurchaseTry);
                this.App.AdbrixMgr.SendPlayInfo(eAdbrixType.BuyItemInShop);
            });

            OnDisposed.SubscribeOnce(cancel.Dispose);
        }
    }

    private void setCandyShopButtonState()
    {
        foreach (var item in buyCandyItems)
            item.Value.gameObject.SetActive(true);
    }

    /// <summary>
    /// Grants a restored purchase again, except for the two removeads products, which
    /// RestoreRemoveAD handles without granting gems.
    /// </summary>
    public void RecoveryPurchase(string key)
    {
        if (key == "com.wzc.removeads.price10000" || key == "com.wzc.removeads.price30000")
            return;
        buyCandyProcess(key);
    }

    /// <summary>
    /// Turns ad removal back on and hides the removeads goods. Other keys are ignored.
    /// </summary>
    public void RestoreRemoveAD(string key)
    {
        if (key == "com.wzc.removeads.price10000" || key == "com.wzc.removeads.price30000")
        {
            App.SetRemoveBannerAD();
            controlOrderProduct();
            App.ShowSplash(App.Lang.Word(490024));
        }
    }

    /// <summary>
    /// Grants the gems and gold a product is worth, then saves. For example, GoodsCount 1000,
    /// GoodsBonusCount 200 and GoldBonusCount 0 give 1200 gems and no gold call. An id missing from
    /// CandyShopDic grants nothing and saves nothing.
    /// </summary>
    private void buyCandyProcess(string key)
    {
        var dic = this.App.GameData.CandyShopDic;
        if (dic.ContainsKey(key))
        {
            int buyCandy = dic[key].GoodsCount + dic[key].GoodsBonusCount;
            changeGem(buyCandy, true, false);
            long buyGold = dic[key].GoldBonusCount;
            if (buyGold > 0)
            {
                changeGold(buyGold, true, false);
            }

            if (key == "com.wzc.removeads.price10000" || key == "com.wzc.removeads.price30000")
            {
                showBuyCandyResultPopup(buyCandy, buyGold, true);
                // Removing ads changes shop order and lobby layout, so the order pass and
                // zombieStandInLine run after the flag is set.
                App.SetRemoveBannerAD();
                controlOrderProduct();
                zombieStandInLine();
            }
            else
            {
                showBuyCandyResultPopup(buyCandy, buyGold, false);
            }

            this.App.UserProperty.SaveAllData();
        }
    }

    private void showBuyCandyResultPopup(int candyCount, long goldCount, bool removeAD)
    {
        UIBuyCandyCompletePopup popup = bind.CandyReceivePopup;
        // "#,###" prints 1200 as "1,200", and prints a count of 0 as an empty string.
        popup.Gem.text = string.Format("{0:#,###}", candyCount);
        if (goldCount > 0)
        {
            popup.Gold.text = App.Lang.Gold(goldCount);
            popup.GoldObj.SetActive(true);
        }
        else
        {
            popup.GoldObj.SetActive(false);
        }

        popup.RemoveADText.gameObject.SetActive(removeAD);
        // Input handling is set up only after the fade-in finishes. Both the back key and the Okay
        // button run closeAction, which hides the popup and disposes the Okay subscription
        // collected in disposer.
        this.App.FadeInWindow(popup.gameObject, 16, true).Subscribe(_ =>
        {
            List<IDisposable> disposer = new List<IDisposable>();
            Action closeAction = () =>
            {
                popup.gameObject.SetActive(false);
                for (int i = 0; i < disposer.Count; i++)
                    disposer[i].Dispose();
            };

            App.BackKeyExecute.Push(closeAction);
            var okayClick = popup.Okay.OnClickAsObservable().First().Subscribe(back =>
            {
                // The pushed close action is popped first, so a later back-key press does not
                // close this popup a second time.
                App.BackKeyExecute.Pop();
                closeAction();
            });
            disposer.Add(okayClick);
        });
    }

    /// <summary>
    /// Wires the four ad offers at fixed indexes 0 to 3: gold buff, attack buff, speed buff and
    /// free candy. Each click grays its button and requests an ad. On success, the cooldown end in
    /// up.CoolTimeDic is set to now plus the configured span, and checkButton with the same index
    /// disables the button again.
    /// </summary>
    private void setADBuffs()
    {
        var buyBuff = this.bind.CandyShopUI.Item[0].BuyButton.OnClickAsObservable().First().Repeat().Subscribe(can =>
        {
            this.bind.CandyShopUI.Item[0].BuyButton.enabled = false;
            this.bind.CandyShopUI.Item[0].BuyButton.image.color = Color.gray;
            Action successCallback = () =>
            {
                CommonResources.IsUnderBuffGold = true;
                this.bind.BuffIconGold.gameObject.SetActive(true);
                this.App.ShowSplash(this.App.Lang.Word(400011));
                this.App.Sound.Fx.Play(eSFXType.UI, "UI_GetBuff");

                this.up.CoolTimeDic[eCoolTime.ADGoldBuff] = this.App.CurrentTime + this.App.GameData.CoolTimeADBuff[eCoolTime.ADGoldBuff];
                this.checkButton(eCoolTime.ADGoldBuff, 0);

                this.App.AdbrixMgr.SendPlayInfo(eAdbrixType.ADGoldBuff);
            };
            requestRewardAD(eRewardAD.BuffGold, successCallback);
        });
        OnDisposed.SubscribeOnce(buyBuff.Dispose);

        var buyBuff2 = this.bind.CandyShopUI.Item[1].BuyButton.OnClickAsObservable().First().Repeat().Subscribe(can =>
        {
            this.bind.CandyShopUI.Item[1].BuyButton.enabled = false;
            this.bind.CandyShopUI.Item[1].BuyButton.image.color = Color.gray;
            Action successCallback = () =>
            {
                CommonResources.IsUnderBuffAttack = true;
                
                this.bind.BuffIconAttack.gameObject.SetActive(true);
                this.App.ShowSplash(this.App.Lang.Word(400021));
                this.App.Sound.Fx.Play(eSFXType.UI, "UI_GetBuff");

                this.up.CoolTimeDic[eCoolTime.ADAttBuff] = this.App.CurrentTime + this.App.GameData.CoolTimeADBuff[eCoolTime.ADAttBuff];
                this.checkButton(eCoolTime.ADAttBuff, 1);

                this.App.AdbrixMgr.SendPlayInfo(eAdbrixType.ADATKBuff);
            };
            requestRewardAD(eRewardAD.BuffAtt, successCallback);
        });
        OnDisposed.SubscribeOnce(buyBuff2.Dispose);

        var buyBuff3 = this.bind.CandyShopUI.Item[2].BuyButton.OnClickAsObservable().First().Repeat().Subscribe(can =>
        {
            this.bind.CandyShopUI.Item[2].BuyButton.enabled = false;
            this.bind.CandyShopUI.Item[2].BuyButton.image.color = Color.gray;
            Action successCallback = () =>
            {
                CommonResources.IsUnderBuffSpeed = true;
                this.bind.BuffIconSpeed.gameObject.SetActive(true);
                this.App.ShowSplash(this.App.Lang.Word(400031));
                this.App.Sound.Fx.Play(eSFXType.UI, "UI_GetBuff");

                this.up.CoolTimeDic[eCoolTime.ADSpeedBuff] = this.App.CurrentTime + this.App.GameData.CoolTimeADBuff[eCoolTime.ADSpeedBuff];
                this.checkButton(eCoolTime.ADSpeedBuff, 2);                

                this.App.AdbrixMgr.SendPlayInfo(eAdbrixType.ADSpeedBuff);
            };
            requestRewardAD(eRewardAD.BuffSpeed, successCallback);
        });
        OnDisposed.SubscribeOnce(buyBuff3.Dispose);

        // Replaces one substring of the localized word with another, then fills in the candy
        // amount.
        string goodsDisplay = this.App.Lang.Word(1000001).Replace("FABCBCFF", "C73F75FF");
        this.bind.CandyShopUI.Item[3].GoodsName.text = string.Format(goodsDisplay, candyADReward);
        var buyBuff4 = this.bind.CandyShopUI.Item[3].BuyButton.OnClickAsObservable().First().Repeat().Subscribe(can =>
        {
            this.bind.CandyShopUI.Item[3].BuyButton.enabled = false;
            this.bind.CandyShopUI.Item[3].BuyButton.image.color = Color.gray;
            Action successCallback = () =>
            {
                this.changeGem(candyADReward, true, true);
                this.up.CoolTimeDic[eCoolTime.ADCandy] = this.App.CurrentTime + this.App.GameData.CoolTimeADBuff[eCoolTime.ADCandy];
                this.checkButton(eCoolTime.ADCandy, 3);
                this.App.AdbrixMgr.SendPlayInfo(eAdbrixType.ADCandyBuff);
            };
            requestRewardAD(eRewardAD.GetCandy, successCallback);
        });
        OnDisposed.SubscribeOnce(buyBuff4.Dispose);

        // Sets each ad button's state from the saved cooldowns as soon as the handlers are in
        // place.
        refreshButton();
    }

    /// <summary>
    /// Recomputes the four ad buttons, rewrites the candy-offer label for the current language and,
    /// once the paid goods exist, shows or hides them all according to the network.
    /// </summary>
    private void refreshButton()
    {
        checkButton(eCoolTime.ADGoldBuff, 0);
        checkButton(eCoolTime.ADAttBuff, 1);
        checkButton(eCoolTime.ADSpeedBuff, 2);
        checkButton(eCoolTime.ADCandy, 3);

        string goodsDisplay = this.App.Lang.Word(1000001).Replace("FABCBCFF", "C73F75FF");
        this.bind.CandyShopUI.Item[3].GoodsName.text = string.Format(goodsDisplay, candyADReward);

        if (candyShopInitialized && PhoneInfo.IsEnableNetwork)
        {
            foreach (var item in buyCandyItems)
                item.Value.gameObject.SetActive(true);
            controlOrderProduct();
        }
        else if (candyShopInitialized && PhoneInfo.IsEnableNetwork == false)
        {
            foreach (var item in buyCandyItems)
                item.Value.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows every paid good before refreshButton runs, so the offline branch there is what hides
    /// them again.
    /// </summary>
    private void candyShopInfoRefresh()
    {
        setCandyShopButtonState();
        refreshButton();
        setADButtonTitle();
        this.App.AdbrixMgr.SendPlayInfo(eAdbrixType.OpenShop);
    }

    /// <summary>
    /// Enables one ad button only when the time check has passed, a network is present and its
    /// cooldown has expired. Any failed check grays and disables it. The index i must be the same
    /// item the cooldown belongs to, and CoolTimeDic must already contain the key.
    /// </summary>
    private void checkButton(eCoolTime coolTime, int i)
    {
        if (App.TimeErrorCode != eErrorTime.Passed)
        {
            this.bind.CandyShopUI.Item[i].BuyButton.enabled = false;
            this.bind.CandyShopUI.Item[i].BuyButton.image.color = Color.gray;
            return;
        }

        if (PhoneInfo.IsEnableNetwork == false)
        {
            this.bind.CandyShopUI.Item[i].BuyButton.enabled = false;
            this.bind.CandyShopUI.Item[i].BuyButton.image.color = Color.gray;
            return;
        }

        if (this.up.CoolTimeDic[coolTime] > this.App.CurrentTime)
        {
            this.bind.CandyShopUI.Item[i].BuyButton.enabled = false;
            this.bind.CandyShopUI.Item[i].BuyButton.image.color = Color.gray;
        }
        else
        {
            this.bind.CandyShopUI.Item[i].BuyButton.enabled = true;
            this.bind.CandyShopUI.Item[i].BuyButton.image.color = enableColorG;
        }
    }

    private void setADButtonTitle()
    {
        // The loop covers exactly the four ad items, and each gets one of two titles depending on
        // AllowADBanner.
        for (int i = 0; i < 4; i++)
        {
            if (this.App.UserProperty.AllowADBanner)
            {
                this.bind.CandyShopUI.Item[i].ButtonTitle.text = this.App.Lang.Word(400000);
            }
            else
            {
                this.bind.CandyShopUI.Item[i].ButtonTitle.text = this.App.Lang.Word(400002);
            }
        }
    }

    /// <summary>
    /// Starts a dispatch of zomList for the given minutes. It does nothing while a previous
    /// dispatch's LastFinishTime is still ahead or one is already running, so only one dispatch is
    /// active at a time.
    /// </summary>
    private void startDispatch(int minutes, List<Zombie> zomList)
    {
        if (up.Dispatch.LastFinishTime > App.CurrentTime)
            return;
        if (up.Dispatch.IsDispatched)
            return;

        up.Dispatch.IsDispatched = true;
        up.Dispatch.Duration = minutes;
        up.Dispatch.ScheduledFinishTime = App.CurrentTime + TimeSpan.FromMinutes(minutes);
        dispatchZombies.Clear();

        long goldMaxValue = 0;
        for (int i = 0; i < zomList.Count; i++)
        {
            zomList[i].LobbyData.IsDispatched = true;
            // Each sent zombie is hidden, stopped and parked at x = 10 with no rotation, and kept
            // in dispatchZombies so it can be brought back later.
            zomList[i].gameObject.SetActive(false);
            zomList[i].Rb.velocity = Vector2.zero;
            zomList[i].transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            zomList[i].transform.position = new Vector3(10f, 0f, 0f);
            dispatchZombies.Add(zomList[i]);

            int zomID = zomList[i].ZombieID;
            int gold = App.GameData.ZombieDic[zomID].Dispatch1mReward;
            // The level factor is one eighth of the zombie level, truncated, with a minimum of 1.
            // Level 20 gives 2 and level 5 gives 1.
            int lv = (int)Mathf.Max(1f, up.ZombieLevelDic[zomID] * 0.125f);
            long finValue = gold * lv;
            goldMaxValue += finValue;
        }
        // The reward is fixed at start. For example, zombies worth 30 × 2 = 60 and 30 × 1 = 30 per
        // minute, sent for 30 minutes, give (60 + 30) × 30 = 2700 gold.
        up.Dispatch.GoldReward = goldMaxValue * minutes;

        App.ShowSplash(App.Lang.Word(9000023));
        // The countdown coroutine's subscription is kept in dispatchCancel and also disposed with
        // the page.
        dispatchCancel = Observable.FromCoroutine(dispatchTimeCount).Subscribe();
        OnDisposed.SubscribeOnce(dispatchCancel.Dispose);
    }
}
