using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UniRx;

public partial class LobbyPage : App.Page
{
    void setButtonEvents()
    {
        bool gpgsBttnOpen = false;
        Button gsBttn = bind.GPGS_Button;
        Vector3 gpgsViewportOffset = bind.GPGSGroup.content.localPosition;
        
        bind.ToBattleButton.onClick.AddListener(() => 
        { 
            if (up.Dispatch.IsDispatched && App.GetCurrentZombies().Count == dispatchZombies.Count)
            {
                App.ShowSplash(App.Lang.Word(1000901));
                return;
            }
            SetZombieDisableTouch();
            bind.ToBattleButton.enabled = false;
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            int length = stageBttnDic.Keys.Count;
            List<Button> stages = new List<Button>(stageBttnDic.Keys);
            for(int i = 0;i < length;i ++)
            {
                var button = stages[i];
                int stageNumber = stageBttnDic[button];
                if(stageNumber > App.UserProperty.MaxClearedStage)
                {
                    stageBttnLockIconDic[button].SetActive(true);
                    continue;
                }
                else
                {
                    stageBttnLockIconDic[button].SetActive(false);
                }
                var bttnCanceler = button.OnClickAsObservable().First().Subscribe(beforeFadeIn =>
                {
                    App.GameData.RequestStartStage = stageNumber;
                    App.Sound.Fx.Play(eSFXType.UI, "UI_SelectBattleStage");
                    App.AdbrixMgr.SendEnterStageNumber(stageNumber);
                    App.UserProperty.SaveAllData();
                    mainAsset.GetUnloadObservable().DoOnCompleted(()=>
                    {
                        disposeStageBttns();
                        App.BackKeyExecute.Clear();
                        App.RequestWaitBackkey = 0;
                        new BattlePage(App);
                    }).Subscribe();
                });
                popupBttnCancelers.Add(bttnCanceler);
            }
            App.FadeInWindow(bind.StageSelectUI.gameObject).Subscribe(next =>
            {
                Action closeAction = () =>
                {
                    App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                    bind.StageSelectUI.gameObject.SetActive(false);
                    App.FadeOutWindow(bind.StageSelectUI.gameObject).Subscribe(close => {
                        bind.ToBattleButton.enabled = true;
                        });
                    disposeStageBttns();
                    SetZombieEnableTouch();
                };
                App.BackKeyExecute.Push(closeAction);
                var bttnCanceler = bind.StageSelectUI.BackgroundBttn.OnClickAsObservable().First().Subscribe(back =>
                {
                    App.BackKeyExecute.Pop();
                    closeAction();
                });
                popupBttnCancelers.Add(bttnCanceler);
            });
        });


        bind.ShowdownButton.Button.OnClickAsObservable().Subscribe(_ => {

            SetZombieDisableTouch();
            bind.ShowdownButton.Button.enabled = false;
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            var bttns = bind.ShowdownWindow.Items;
            for(int i = 0;i < bttns.Count;i ++) {
                var item = bttns[i];
                int stageID = item.StartStageID;
                DateTime lastDate = up.ShowdownClearDateDic[stageID];
                if(lastDate >= bind.ShowdownButton.OpenTime) {
                    item.ClearMask.SetActive(true);
                    continue;
                } else {
                    item.ClearMask.SetActive(false);
                }
            }

            App.AdbrixMgr.SendPlayInfo(eAdbrixType.ShowdownUIOpen);
            App.FadeInWindow(bind.ShowdownWindow.gameObject, 16f, true).Subscribe(next =>
            {
                for(int i = 0;i < bttns.Count;i ++) {
                    var item = bttns[i];
                    if(item.ClearMask.activeSelf) continue;
                    var itemCanceler = item.Button.OnClickAsObservable().First().Subscribe(click =>
                    {
                        App.GameData.RequestStartShowdownStage = item.StartStageID;
                        App.Sound.Fx.Play(eSFXType.UI, "UI_SelectBattleStage");
                        App.UserProperty.SaveAllData();
                        mainAsset.GetUnloadObservable().DoOnCompleted(()=>
                        {
                            disposeStageBttns();
                            App.BackKeyExecute.Clear();
                            App.RequestWaitBackkey = 0;
                            new ShowdownPage(App);
                        }).Subscribe();
                    });
                    popupBttnCancelers.Add(itemCanceler);
                }
                Action closeAction = () =>
                {
                    App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                    bind.ShowdownWindow.gameObject.SetActive(false);
                    App.FadeOutWindow(bind.ShowdownWindow.gameObject).Subscribe(close => {
                        bind.ShowdownButton.Button.enabled = true;
                    });
                    disposeStageBttns();
                    SetZombieEnableTouch();
                };
                App.BackKeyExecute.Push(closeAction);
                var bttnCanceler = bind.ShowdownWindow.BackgroundBttn.OnClickAsObservable().First().Subscribe(back =>
                {
                    App.BackKeyExecute.Pop();
                    closeAction();
                });
                popupBttnCancelers.Add(bttnCanceler);
            });
        });

        bind.NewbieButton.onClick.AddListener(() => 
        {
            int maxCount = App.GameData.MaxZombieInvenCount;
            if(up.NewbieStackCount > 0 && up.ZombieList.Count < maxCount)
            {
                createNewbie();
            }
            else if(up.NewbieStackCount > 0 && up.ZombieList.Count >= maxCount)
            {
                App.ShowSplash(App.Lang.Word(1000101));
                App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
            }
            else if(up.NewbieStackCount == 0)
            {
                bind.NewbieButtonAni.SetBool("Empty", true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ZombieEmpty");
            }
        });

        bind.RewardsNowButton.onClick.AddListener(() => 
        { 
            GameObject rewardGO = bind.RewardsParent;
            rewardGO.SetActive(true);
            App.SetCameraFarClipCrop();
            firmingUIClear();
            bind.AchieveButton.onClick.Invoke();
            App.BackKeyExecute.Push(()=>bind.RewardsBackButton.onClick.Invoke());
        });

        bind.AchieveButton.onClick.AddListener(() => 
        { 
            if(bind.AchieveUI.gameObject.activeSelf == false)
            {
                firmingUIClear();
                SetZombieDisableTouch();
                App.AddAchieveValuePlayTime();
                achievementInfoRefresh();
                bind.AchieveUI.gameObject.SetActive(true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            }
        });

        bind.LibraryZombieButton.onClick.AddListener(() => 
        { 
            if(bind.LibraryZombieUI.gameObject.activeSelf == false)
            {
                Action showLib = () =>{
                    firmingUIClear();
                    SetZombieDisableTouch();
                    bind.LibraryZombieUI.RefreshUI();
                    bind.LibraryZombieUI.gameObject.SetActive(true);
                    App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
                };
                if(bind.LibraryZombieUI.Initialized)
                {
                    showLib();
                }
                else
                {
                    App.RequestWaitBackkey ++; 
                    App.Blocker.SetActive(true);
                    bind.LibraryZombieUI.ChangeGem = changeGem;
                    var cancel = Observable.FromMicroCoroutine(bind.LibraryZombieUI.Initialize, false, FrameCountType.Update)
                    .Subscribe(end => {
                        App.Blocker.SetActive(false);
                        showLib();
                        App.RequestWaitBackkey --;
                    });
                    OnDisposed.SubscribeOnce(cancel.Dispose);
                }
            }
        });

        bind.LibraryMonsterButton.onClick.AddListener(() => 
        { 
            if(bind.LibraryMonsterUI.gameObject.activeSelf == false)
            {
                Action showLib = () =>{
                    firmingUIClear();
                    SetZombieDisableTouch();
                    bind.LibraryMonsterUI.RefreshUI();
                    bind.LibraryMonsterUI.gameObject.SetActive(true);
                    App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
                };
                if(bind.LibraryMonsterUI.Initialized)
                {
                    showLib();
                }
                else
                {
                    App.RequestWaitBackkey ++; 
                    App.Blocker.SetActive(true);
                    bind.LibraryMonsterUI.ChangeGold = changeGold;
                    var cancel = Observable.FromCoroutine(bind.LibraryMonsterUI.Initialize)
                    .Subscribe(end => {
                        App.Blocker.SetActive(false);
                        showLib();
                        App.RequestWaitBackkey --;
                    });
                    OnDisposed.SubscribeOnce(cancel.Dispose);
                }
            }
        });

        bind.ShopButton.onClick.AddListener(() => 
        { 
            if(bind.CandyShopUI.gameObject.activeSelf == false)
            {
                firmingUIClear();
                SetZombieDisableTouch();
                App.SetCameraFarClipCrop();
                bind.CandyShopUI.gameObject.SetActive(true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
                initializeCandyShopGoods(true);
                candyShopInfoRefresh();
                App.BackKeyExecute.Push(()=>bind.CandyBackButton.onClick.Invoke());
            }
        });

    #if UNITY_EDITOR || UNITY_IOS || UNITY_ANDROID

        bind.GPGS_Button.onClick.AddListener(() =>
        {

            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                App.ShowSplash(App.Lang.Word(90000031));
                App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
                return;
            }

            IDisposable checkMove = null;
            gpgsBttnOpen = !gpgsBttnOpen;
            if(gpgsBttnOpen)
            {
                gsBttn.image.color = gsBttn.colors.disabledColor;
                bind.GPGSGroup.enabled = true;
                bind.GPGSGroup.gameObject.SetActive(true);
                RectTransform content = bind.GPGSGroup.content;
                checkMove = bind.GPGSGroup.OnValueChangedAsObservable()
                .Where(vec => content.localPosition.y < 0.1f).First().Subscribe(x => {
                    bind.GPGSGroup.enabled = false;
                    if(checkMove != null) checkMove.Dispose();
                });
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
            }
            else
            {
                gsBttn.image.color = gsBttn.colors.normalColor;
                bind.GPGSGroup.gameObject.SetActive(false);
                bind.GPGSGroup.content.localPosition = gpgsViewportOffset;
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");
            }

        });
        
        bind.GPGS_Leaderboard_Button.onClick.AddListener(() => 
        {
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                App.ShowSplash(App.Lang.Word(90000031));
                App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
                return;
            }
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            App.GameServiceMgr.OpenGameServiceUI(GameServiceManager.ServiceType.Leaderboard);
        });
        bind.GPGS_Achievement_Button.onClick.AddListener(() => 
        {
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                App.ShowSplash(App.Lang.Word(90000031));
                App.Sound.Fx.Play(eSFXType.UI, "UI_Error");
                return;
            }
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            App.GameServiceMgr.OpenGameServiceUI(GameServiceManager.ServiceType.Acheivement);
        });
    #endif
        bind.GPGS_CPI_More_Application_Button.onClick.AddListener(() =>
        {
            if (App.IsLoadedCrossPromotion_MoreGame == true && App.CrossPromotionMoreWindow.IsConditionAllGreen == true)
            {
                App.RequestCrossPromotionMoreGame();
                return;
            }
            App.OpenVelrovoMoreGames();
        });

        bind.ConfigButton.onClick.AddListener(() =>
        {

            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            bind.ConfigButton.enabled = false;
            SetZombieDisableTouch();
            bind.OptionUI.SpriteColorInitialize();
            App.FadeInWindow(bind.OptionUI.gameObject, 16f, true).Subscribe(next =>
            {
                Action closeAction = () =>
                {
                    App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                    bind.OptionUI.gameObject.SetActive(false);
                    App.FadeOutWindow(bind.OptionUI.gameObject).Subscribe(close => {
                        bind.ConfigButton.enabled = true;
                    });
                    SetZombieEnableTouch();
                };
                App.BackKeyExecute.Push(closeAction);
                var bttnCanceler = bind.OptionUI.BackgroundBttn.OnClickAsObservable().First().Subscribe(back =>
                {
                    App.BackKeyExecute.Pop();
                    closeAction();
                });
                popupBttnCancelers.Add(bttnCanceler);
                bind.OptionUI.OpenWindow();
            });
        });

        Action autoProductBttn = () =>
        {
            if(!up.PauseAutoProduct)
            {
                bind.AutoProductSlider.fillRect.GetComponent<Image>().color = new UnityEngine.Color(229/255f, 81/255f, 81/255f, 1f);
            }
            else
            {
                bind.AutoProductSlider.fillRect.GetComponent<Image>().color = UnityEngine.Color.gray;
            };
        };

        bind.ButtonAutoToggle.onClick.AddListener(() =>
        {
            up.PauseAutoProduct = !up.PauseAutoProduct;
            autoProductBttn();
        });
        Action autoCompBttn = () =>
        {
            if(!up.PauseAutoComposite)
            {
                bind.AutoCompositeSlider.fillRect.GetComponent<Image>().color = new UnityEngine.Color(44/255f, 234/255f, 33/255f, 1f);
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOn");
            }
            else
            {
                bind.AutoCompositeSlider.fillRect.GetComponent<Image>().color = UnityEngine.Color.gray;
                App.Sound.Fx.Play(eSFXType.UI, "UI_TurnOff");
            }
        };
        bind.ButtonAutoCompositeToggle.onClick.AddListener(() =>
        {
            up.PauseAutoComposite = !up.PauseAutoComposite;
            autoCompBttn();
        });

        bind.ResearchButton.onClick.AddListener(() =>
        {
            bind.ResearchAnimation.playAutomatically = true;
            GameObject subWindow = bind.SubResearchButtonParent;
                App.SetCameraFarClipCrop();
            firmingUIClear();
            subWindow.SetActive(true);
            bind.FZombieLevelUpButton.onClick.Invoke();
            App.BackKeyExecute.Push(()=>bind.FirmingBackButton.onClick.Invoke());
            App.RequestInterstitialAD(0, App.Intermezzo.EnterResearch, ()=>{});
        });

        Action backButton = () =>
        {
            if(App.UserProperty.CurrentQuest.Count > 0) bind.QuestUI.CheckQuestComplete();
            App.AddAchieveValuePlayTime();
            App.SetCameraFarClipRestore();
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
            firmingUIClear();
            SetZombieEnableTouch();
            App.BackKeyExecute.Clear();
            App.UserProperty.SaveAllData();
        };

        bind.FirmingBackButton.onClick.AddListener(() => { backButton(); });
        bind.RewardsBackButton.onClick.AddListener(() => { backButton();});
        bind.AchieveBackButton.onClick.AddListener(() => { backButton(); });
        bind.AchieveRestGemButton.onClick.AddListener(() => { backButton(); 
        checkRewardNotice(); bind.RewardsParent.SetActive(false);});
        bind.CandyBackButton.onClick.AddListener(() => 
        {
            backButton(); 
            App.AdbrixMgr.SendPlayInfo(eAdbrixType.CloseShop);
        });

        bind.FZombieLevelUpButton.onClick.AddListener(() =>
        {
            if(bind.FirmingZombieUI.gameObject.activeSelf == false)
            {
                firmingUIClear();
                SetZombieDisableTouch();
                bind.SubResearchButtonParent.SetActive(true);
                zombieLevelUpButtonRefresh();
                bind.FirmingZombieUI.gameObject.SetActive(true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
                bind.ResearchAnimation.playAutomatically = false;
                App.AdbrixMgr.SendPlayInfo(eAdbrixType.ZombieResearchUIOpen);
            }
        });

        bind.FBattleLevelUpButton.onClick.AddListener(() =>
        {
            if(bind.FirmingBattleUI.gameObject.activeSelf == false)
            {
                firmingUIClear();
                SetZombieDisableTouch();
                bind.SubResearchButtonParent.SetActive(true);
                battleLevelUpButtonRefresh();
                bind.FirmingBattleUI.gameObject.SetActive(true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            }
        });
        bind.FProductLevelUpButton.onClick.AddListener(() =>
        {
            if(bind.FirmingProductUI.gameObject.activeSelf == false)
            {
                firmingUIClear();
                SetZombieDisableTouch();
                bind.SubResearchButtonParent.SetActive(true);
                productLevelUpButtonRefresh();
                bind.FirmingProductUI.gameObject.SetActive(true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            }
        });

        bind.InventionButton.onClick.AddListener(() =>
        {
            if(bind.InventionUI.ScrollView.activeSelf == false)
            {
                firmingUIClear();
                SetZombieDisableTouch();
                bind.SubResearchButtonParent.SetActive(true);
                inventionListRefresh();
                bind.InventionUI.ScrollView.SetActive(true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
                App.AdbrixMgr.SendPlayInfo(eAdbrixType.InventionUIOpen);
            }
        });

        bind.DispatchButton.onClick.AddListener(() =>
        {
            if(up.Dispatch.IsDispatched)
            {
                firmingUIClear();
                SetZombieDisableTouch();
                GameObject window = bind.DispatchCancelUI.gameObject;
                window.SetActive(true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
                Action closeWindow = () => {
                    window.SetActive(false);
                    backButton();
                };
                App.BackKeyExecute.Push(closeWindow);
                var yesBttn = bind.DispatchCancelUI.Yes.OnClickAsObservable().Subscribe(y=>{
                    App.BackKeyExecute.Pop();
                    cancelDispatch();
                    closeWindow();
                });
                var noBttn = bind.DispatchCancelUI.No.OnClickAsObservable().Subscribe(n=>{
                    App.BackKeyExecute.Pop();
                    closeWindow();
                });
                var backgroundBttn = bind.DispatchCancelUI.BackgroundBttn.OnClickAsObservable().Subscribe(b=>{
                    App.BackKeyExecute.Pop();
                    closeWindow();
                });
                scrollviewBttnCancelers.Add(yesBttn);
                scrollviewBttnCancelers.Add(noBttn);
                scrollviewBttnCancelers.Add(backgroundBttn);
            }
            else
            {
                firmingUIClear();
                SetZombieDisableTouch();
                bind.DispatchUI.gameObject.SetActive(true);
                App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
                dispatchUIRefresh();   
                App.SetCameraFarClipCrop();
                var goBttn = bind.DispatchUI.GoButton.OnClickAsObservable().First().Repeat().Subscribe(go =>
                {
                    List<Zombie> candidZombie = bind.DispatchUI.CandidZombie;
                    int dispatchMin = bind.DispatchUI.CurrentSetMinute;
                    if(candidZombie.Count == 0 || dispatchMin <= 0) return;

                    App.SetCameraFarClipRestore();
                    startDispatch(dispatchMin, candidZombie);

                    firmingUIClear();
                    SetZombieEnableTouch();
                    App.Sound.Fx.Play(eSFXType.UI, "UI_StartDispatch");
                    isDispatchWindowOpen = false;
                });
                scrollviewBttnCancelers.Add(goBttn);
                App.BackKeyExecute.Push(()=>bind.DispatchBackButton.onClick.Invoke());
                isDispatchWindowOpen = true;
                App.AdbrixMgr.SendPlayInfo(eAdbrixType.DispatchUIOpen);
            }
        });

        Action quitDispatchUI = () => 
        {
            backButton(); 
            isDispatchWindowOpen = false;
        };
        bind.DispatchBackButton.onClick.AddListener(() => { quitDispatchUI();});


        bind.DropReportButton.onClick.AddListener(() =>
        {
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            bind.ReportUI.Refresh();
        });

        bind.DropTableButton.onClick.AddListener(() =>
        {
            App.Sound.Fx.Play(eSFXType.UI, "UI_ListOpen");
            App.ShowOneButtonPopup(App.Lang.Word(310001), App.Lang.Word(310002), App.Lang.Word(90004), ()=>{});
        });

        bind.StandInLineButton.onClick.AddListener(() => 
        {
            App.Sound.Fx.Play(eSFXType.UI, "UI_StandInLine");
            zombieStandInLine();
        });
    }
}
