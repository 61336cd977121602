/*
 * Handles the lobby page's upgrade purchases: zombie trait rerolls, battle and production factor
 * levels, inventions, and the account level-up reward popup. Each purchase takes the currency
 * first through changeGold or changeGem and then runs a level-up delegate picked by a switch. If
 * the delegate returns false the cost is refunded; on success the derived status values are
 * recomputed and the matching button row is redrawn. Account level-ups are queued as actions in
 * accountLevelUpQueue and shown one popup at a time, with isAccountLevelUp marking that a chain is
 * running. The battle panel helpers read levels from up.BattleLevelDic and look up values and
 * prices in the App.GameData tables by that level.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using System.Linq;

public partial class LobbyPage : App.Page
{
    /// <summary>
    /// Charges gemCost first, and only if changeGem succeeds replaces the zombie's trait with a
    /// random one. The current trait is passed as the excluded type, so a successful pick always
    /// differs from it. When the gems can't be paid it returns false and nothing changes.
    /// </summary>
    bool changeZombieTrait(int zomID, int gemCost)
    {
        if (changeGem(-gemCost)){
            var type = up.ZombieTraitDic[zomID];
            up.ZombieTraitDic[zomID] = selectRandomZombieTrait(type, zomID);
            zombieLevelUpButtonRefresh();
            App.AdbrixMgr.SendPlayInfo(eAdbrixType.ZombieTraitChange);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Weighted pick over the trait enum. It rolls a value scaled by chanceSum and walks the enum
    /// in declaration order, skipping None and the excluded type, adding each trait's PickChance to
    /// a running total. The first trait whose running total reaches the roll is returned. Example:
    /// with weights 30, 50 and 20 and a roll of 60, the totals go 30 then 80, so the second trait
    /// wins. If the loop finishes without a pick, the method calls itself again with repeatCount
    /// incremented.
    /// </summary>
    eTraitType selectRandomZombieTrait(eTraitType exceptType, int zomID, int repeatCount = 0)
    {
        // Reseeds Unity's global random state from the low 32 bits of the current UTC tick count.
        // Later UnityEngine.Random calls anywhere in the game continue from this seed.
        UnityEngine.Random.InitState( (int)DateTime.UtcNow.Ticks );
        // The factor grows linearly from 0 at id 100 to 1 at id 120. Example: id 110 gives (110 -
        // 100) / 20 = 0.5, and any id of 120 or above gives 1.0.
        float chanceValue = (zomID < 120) ? (zomID - 100) / 20.0f : 1.0f;
        // The total that scales the roll comes from game data, given the excluded type, Death and
        // the factor above.
        float chanceSum = App.GameData.TraitChanceSum(exceptType, eTraitType.Death, chanceValue);
        // Random.value is in the range 0 to 1 inclusive, so the roll falls between 0 and
        // chanceSum.
        float rand = UnityEngine.Random.value * chanceSum;

        // Integer running total of PickChance weights, compared against the float roll.
        int chanceTotal = 0;
        var dic = App.GameData.TraitDic;
        foreach (eTraitType type in Enum.GetValues( typeof(eTraitType) ) )
        {
            if(type == eTraitType.None || type == exceptType) continue;

            chanceTotal += dic[type].PickChance;
            if (rand <= chanceTotal)
                return type;
        }

        // Retries with the same arguments and a fresh seed.
        return selectRandomZombieTrait(exceptType, zomID, ++repeatCount);
    }

    /// <summary>
    /// Maps the factor to its App level-up delegate and its currency: the four Gold types pay gold
    /// and the five Gem types pay gems. A factor no case matches keeps the default delegate, which
    /// returns false. In that case the cost is taken, then refunded, and the method returns false.
    /// </summary>
    bool levelUpBattleFactor(eBattleFirmType factor, long cost)
    {
        #region Switch
        Func<bool> func = () => { return false; };
        var useGem = false;
        switch (factor)
        {
            case eBattleFirmType.AttackPowerGold:
                func = App.LevelUpAddAttackPowerRatio;
                break;
            case eBattleFirmType.CriticalChanceGold:
                func = App.LevelUpCriticalChance;
                break;
            case eBattleFirmType.CriticalRatioGold:
                func = App.LevelUpCriticalRatio;
                break;
            case eBattleFirmType.AddGoldGold:
                func = App.LevelUpAddMoney;
                break;
            case eBattleFirmType.AttackPowerGem:
                useGem = true;
                func = App.LevelUpAddAttackPowerRatioGem;
                break;
            case eBattleFirmType.CriticalChanceGem:
                useGem = true;
                func = App.LevelUpCriticalChanceGem;
                break;
            case eBattleFirmType.CriticalRatioGem:
                useGem = true;
                func = App.LevelUpCriticalRatioGem;
                break;
            case eBattleFirmType.AddGoldGem:
                useGem = true;
                func = App.LevelUpAddMoneyGem;
                break;
            case eBattleFirmType.ReduceAutoAttackGem:
                useGem = true;
                func = App.LevelUpAutoAttackReduceRatio;
                break;

        }
        #endregion
        // Gold path: the cost is deducted before the level-up is attempted. A false result from
        // changeGold means it couldn't be paid, and nothing else runs.
        if (useGem == false)
        {
            if (changeGold(-cost))
            {
                if (func())
                {
                    // Status values are recomputed before the buttons are redrawn, so the row
                    // shows the new level, the new price and the remaining currency.
                    App.GameData.RefreshStatusValues();
                    battleLevelUpButtonRefresh();
                    return true;
                }
                else
                {
                    // The refund passes a second argument, false, which the deduction above does
                    // not pass.
                    changeGold(cost, false);
                    return false;
                }
            }
            return false;
        }
        else
        {
            // Gem path, the same deduct, try and refund order as the gold path.
            if (changeGem(-cost))
            {
                if (func())
                {
                    App.GameData.RefreshStatusValues();
                    battleLevelUpButtonRefresh();
                    return true;
                }
                else
                {
                    changeGem(cost);
                    return false;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Every product factor is paid in gems. Each case picks a level-up delegate and, for some, a
    /// refreshSlider action that runs only after a successful level-up to update texts or slider
    /// tick rates. Cases without one keep the empty action. An unmatched factor keeps the delegate
    /// that returns false, so its cost is refunded.
    /// </summary>
    bool levelUpProductFactor(eProductFirmType factor, long cost)
    {
        #region Switch
        Func<bool> func = () => { return false; };
        Action refreshSlider = () => { };

        switch (factor)
        {
            case eProductFirmType.MaxZombieInven:
                func = App.LevelUpMaxZombieInvenCount;
                refreshSlider = ()=>{
                    bind.MaxZombieCountText.text = string.Format("/{0}", App.GameData.MaxZombieInvenCount);
                    if(App.GameData.MaxZombieInvenCount == 20){
                        bind.StandInLineButton.gameObject.SetActive(true);
                    }
                };
                break;
            case eProductFirmType.NewbieReduceProductTime:
                func = App.LevelUpNewbieReduceProductTime;
                refreshSlider = ()=>{
                    // The tick is the reciprocal of the production time. Example: a production
                    // time of 4 gives a tick of 0.25, so the slider fills in four steps of that
                    // size.
                    newbieProductSliderTic = 1.0f / App.GameData.NewbieProductTime;
                };
                break;
            case eProductFirmType.MaxNewbieStack:
                func = App.LevelUpMaxNewbieStackCount;
                refreshSlider = ()=>{
                    bind.MaxStackText.text = string.Format("/{0}", App.GameData.MaxZombieStackCount);
                };
                break;
            case eProductFirmType.AutoCompositeTime:
                func = App.LevelUpAutoCompositeTime;
                refreshSlider = ()=>{
                    // A level of exactly 1 means this purchase just unlocked the feature. Its
                    // panel is shown and its update coroutine is started once, with the
                    // subscription disposed together with the page. Higher levels only change the
                    // tick.
                    if (up.ProductLevelDic[factor] == 1.0f){
                        bind.AutoCompositeObj.gameObject.SetActive(true);
                        var objUpdate = Observable.FromMicroCoroutine(autoCompositeTimeUpdate).Subscribe();
                        OnDisposed.SubscribeOnce(objUpdate.Dispose);
                    }
                    autoCompositeSliderTic = 1.0f / App.GameData.AutoCompositeTime;
                };
                break;
            case eProductFirmType.AutoProductTime:
                func = App.LevelUpAutoProductTime;
                refreshSlider = ()=>{
                    // Same unlock-at-level-1 pattern as auto composite, for automatic production.
                    if (up.ProductLevelDic[factor] == 1.0f){
                        bind.AutoProductObj.gameObject.SetActive(true);
                        var objUpdate = Observable.FromMicroCoroutine(autoProductTimeUpdate).Subscribe();
                        OnDisposed.SubscribeOnce(objUpdate.Dispose);
                    }
                    autoProductSliderTic = 1.0f / App.GameData.AutoProductTime;
                };
                break;
            case eProductFirmType.DeadlyMachineUpgrade:
                func = App.LevelUpDeadlyMachineGrade;
                break;
            case eProductFirmType.UpgradeChance:
                func = App.LevelUpUpgradeChance;
                break;
            case eProductFirmType.Overload:
                // Overload is not a level. It sets the cooldown end to the current time plus the
                // configured cooldown, restores the camera clip, clears the firming UI and saves,
                // then shows a splash, pauses music and logs an analytics event. It always returns
                // true, so the gem cost is kept.
                func = ()=>{
                    up.CoolTimeDic[eCoolTime.Overload] = App.CurrentTime + App.GameData.CoolTimeADBuff[eCoolTime.Overload];
                    App.SetCameraFarClipRestore();
                    firmingUIClear();
                    // 데이터 초기화 되므로 저장.
                    up.SaveAllData();
                    App.ShowSplash(App.Lang.Word(300077));
                    App.Sound.Bgm.Pause(0.4f);
                    App.AdbrixMgr.SendPlayInfo(eAdbrixType.Overclock);
                    // Half a second later it switches to the non-looping overload track, enables
                    // zombie touch, sets the remaining overload time and starts the overload and
                    // composite coroutines. This part runs after the purchase method has already
                    // returned and refreshed the buttons.
                    Observable.Timer(TimeSpan.FromSeconds(0.5))
                              .Do(_ => {
                                    App.Sound.Bgm.Change("OverClock");
                                    App.Sound.Bgm.Loop = false;
                                    SetZombieEnableTouch();
                                    up.OverloadRemainTime = App.GameData.WorkTimeOverload;
                                    var objUpdate = Observable.FromMicroCoroutine(executeOverload).Subscribe();
                                    OnDisposed.SubscribeOnce(objUpdate.Dispose);
                                    var compositeUpdate = Observable.FromMicroCoroutine(overloadComposite).Subscribe();
                                    OnDisposed.SubscribeOnce(compositeUpdate.Dispose);
                              }).Subscribe();
                    return true;
                };
                break;
        }
        #endregion
        // refreshSlider runs after RefreshStatusValues so it reads the updated times and counts
        // from GameData.
        if (changeGem(-cost))
        {
            if (func())
            {
                App.GameData.RefreshStatusValues();
                refreshSlider();
                productLevelUpButtonRefresh();
                return true;
            }
            else
            {
                changeGem(cost);
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Inventions are levelled by a shared delegate. It returns false when the current level equals
    /// the length of the invention's value list; otherwise it increments the level. Example: with 5
    /// values, levels 0 to 4 can be raised and level 5 is refused, which refunds the gems. The
    /// switch leaves effect empty for every factor, Faster included.
    /// </summary>
    bool levelUpInvention(eInvention factor, int cost)
    {
        #region Switch
        Func<bool> func = ()=>{
            var level = up.InventionLevelDic[factor];
            if(App.GameData.InventionDic[factor].Value.Count == level){
                return false;
            }
            ++up.InventionLevelDic[factor];
            return true;
        };
        Action effect = () => {  };
        switch (factor)
        {
            case eInvention.Faster:
                break;
        }
        #endregion

        if (changeGem(-cost))
        {
            if (func())
            {
                effect();
                App.GameData.RefreshStatusValues();
                inventionListRefresh();
                return true;
            }
            else
            {
                changeGem(cost);
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Because of the &amp;&amp; short-circuit, gems are deducted only when isInventionAllMax is
    /// false. The message is chosen before the increment: word 520001 for an invention still at
    /// level 0, and 520002 for one already owned. The pick time is stored in InventionDateDic.
    /// </summary>
    bool addRandomInvention()
    {
        var gemCost = App.GameData.InventionPickGemCost;
        if (isInventionAllMax == false && changeGem(-gemCost))
        {
            var invention = getRandomInvention();
            if(up.InventionLevelDic[invention] == 0){
                // The invention's enum value is used directly as the word id for its name.
                App.ShowSplash(string.Format(App.Lang.Word(520001), App.Lang.Word((int)invention)));
            }else{
                App.ShowSplash(string.Format(App.Lang.Word(520002), App.Lang.Word((int)invention)));
            }
            ++up.InventionLevelDic[invention];
            up.InventionDateDic[invention] = App.CurrentTime;
            App.GameData.RefreshStatusValues();
            inventionListRefresh();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Queues a popup action for this level instead of showing it at once. If no chain is running,
    /// it starts one by dequeuing the head. Each popup's close handler dequeues and runs the next
    /// one, so several level-ups in a row show one after another. The last close does the
    /// end-of-chain work and clears isAccountLevelUp.
    /// </summary>
    void changeAccountLevel(int level)
    {
        UIAccountLevelUp LVUPUI = bind.AccountLevelUpUI;
        // The closure captures level and LVUPUI, so each queued popup shows the rewards and texts
        // for its own level.
        accountLevelUpQueue.Enqueue( ()=>{
            SetZombieDisableTouch();
            bind.AwarenessUI.AccountLevel.text = level.ToString();
            App.AdbrixMgr.SendLevelUp(level);
            var rewardGold = App.GameData.AccountDic[level].Gold;
            var rewardGem = App.GameData.AccountDic[level].Gem;
            long rewardBonusGold = 0;
            int rewardBonusGem = 0;

            // With the custom "#,###" format an integer zero renders as empty text.
            LVUPUI.Gold.text = string.Format("{0:#,###}", App.Lang.Gold(rewardGold, false));
            LVUPUI.Gem.text = string.Format("{0:#,###}", rewardGem);

            if (up.InventionLevelDic[eInvention.AddAccountLvReward] > 0)
            {
                LVUPUI.BonusObject.gameObject.SetActive(true);
                var ratio = App.GameData.LobbyStatusDic[eLobbyStatus.AddAccountLvReward];

                // Bonus is the base reward times the stored ratio, rounded to the nearest int.
                // Example: 1000 gold at a ratio of 0.2 gives a 200 gold bonus.
                rewardBonusGold = Mathf.RoundToInt(rewardGold * ratio);
                rewardBonusGem = Mathf.RoundToInt(rewardGem * ratio);

                LVUPUI.BonusGold.text = string.Format("{0:#,###}", App.Lang.Gold(rewardBonusGold, false));
                LVUPUI.BonusGem.text = string.Format("{0:#,###}", rewardBonusGem);
            }
            else
            {
                LVUPUI.BonusObject.gameObject.SetActive(false);
            }

            var playADObj = LVUPUI.PlayADObj;

            // Above level 10 the ad-bonus panel is shown, with one of two title and description
            // pairs depending on AllowADBanner. At level 10 and below it is hidden.
            if (level > 10){
                if(App.UserProperty.AllowADBanner){
                    LVUPUI.PlayADTitle.text = App.Lang.Word(400000);
                    LVUPUI.PlayADDescript.text = App.Lang.Word(8000090);
                }else{
                    LVUPUI.PlayADTitle.text = App.Lang.Word(400002);
                    LVUPUI.PlayADDescript.text = App.Lang.Word(8000092);
                }
                playADObj.SetActive(true);
            }else{
                playADObj.SetActive(false);
            }

            var addInfoObj = LVUPUI.AddInfoObject;
            Text addInfoTxt = LVUPUI.AddInfoText;
            // Fills and toggles the info panel. Whether it ends up visible later decides if a
            // background tap may close the popup.
            stringByAccountLevel(level, addInfoObj, addInfoTxt);
            App.Sound.Fx.Play(eSFXType.UI, "UI_AccountLevelUp");

            // Base and bonus rewards are credited as soon as the popup opens, not when it closes.
            changeGold(rewardGold + rewardBonusGold, false, false);
            changeGem(rewardGem + rewardBonusGem, false, false);

            // 이미지 애니메이션 효과 출력.
            IDisposable checkObj = LVUPUI.gameObject.ObserveEveryValueChanged(x => x.activeSelf)
                                     .DistinctUntilChanged()
                                     .Subscribe(turnOn => {
                                        // Replays the effect each time the window's active flag
                                        // changes, until the subscription is disposed when the
                                        // fade-in emits.
                                        LVUPUI.UIFX.Play();
                                     });

            // When the fade-in emits, the effect watcher is dropped and the popup's buttons and
            // back-key handler are wired.
            App.FadeInWindow(LVUPUI.gameObject)
               .Subscribe(next => {
                    checkObj.Dispose();
                    // Hides the popup, releases the popup buttons through disposeStageBttns and
                    // re-enables touch. If more level-ups are queued, it clears the effect and
                    // runs the next one. Otherwise it applies the level unlocks, broadcasts, saves
                    // and may show the rate popup, then clears isAccountLevelUp so a later
                    // changeAccountLevel starts a new chain.
                    Action windowCloseAction = () => {
                        App.Sound.Fx.Play(eSFXType.UI, "UI_ListClose");
                        LVUPUI.gameObject.SetActive(false);
                        disposeStageBttns();
                        SetZombieEnableTouch();
                        LVUPUI.UIFX.Stop();
                        if (accountLevelUpQueue.Count > 0){
                            LVUPUI.UIFX.Clear();
                            var popped = accountLevelUpQueue.Dequeue();
                            popped();
                        }else{
                            funcByAccountLevel();
                            App.RequestLevelUpBroadcast();
                            // 기록 저장.
                            up.SaveAllData();
                            
                            if(up.Tutorial > 200) {
                                // The rate popup appears only after the tutorial counter passes
                                // 200, and only when the captured level of this last popup is 11,
                                // 20, 30, 40 or 50.
                                if (level == 11 || level == 20 || level == 30 || level == 40 || level == 50) {
                                    App.ShowRatePopup();
                                }
                            }

                            isAccountLevelUp = false;
                        }
                   };

                    // Button closes also pop the back-key handler pushed below. That handler
                    // itself calls windowCloseAction directly.
                    Action closeAndPop = () => {
                        App.BackKeyExecute.Pop();
                        windowCloseAction();
                    };

                    // 보상 ADx2
                    var playADxRewardStream = LVUPUI.PlayADBttn.OnClickAsObservable()
                                                     .First()
                                                     .Repeat()
                                                     .Subscribe( _ => {

                                        // Callback handed to requestRewardAD. It hides the ad
                                        // panel and grants half of the base reward again, without
                                        // the bonus. Once the panel is gone, it also wires a
                                        // background tap to close the popup.
                                        Action execute = () => {

                                            up.SaveAllData();

                                            LVUPUI.PlayADObj.SetActive(false);
                                            App.ShowSplash(App.Lang.Word(8000091));

                                            // Example: 1000 gold and 15 gems give 500 gold and 7
                                            // gems, because the int cast truncates 7.5.
                                            var gold = (long)(rewardGold * 0.5);
                                            var gem = (int)(rewardGem * 0.5);
                                            changeGold(gold);
                                            changeGem(gem);

                                            var backBttnStream = LVUPUI.BackgroundBttn
                                                                .OnClickAsObservable()
                                                                .First()
                                                                .Subscribe( back => {
                                                    closeAndPop();

                                                });
                                            // Collected with the other popup streams in
                                            // popupBttnCancelers.
                                            popupBttnCancelers.Add(backBttnStream);
                                        };

                                        // 선저장.
                                        up.SaveAllData();
                                        // Analytics and app events are logged before the ad is
                                        // requested.
                                        App.AdbrixMgr.SendPlayInfo(eAdbrixType.ADLevelUp);
                                        App.FBAppEventMgr.LogAppEvent(FBAppEventManager.EventName.AchievedLevel);
                                        requestRewardAD(eRewardAD.LevelUpBonus, execute);
                                    });
                    // First().Repeat() resubscribes after each click, so the ad button keeps
                    // responding for as long as the stream lives.
                    popupBttnCancelers.Add(playADxRewardStream);

                    // The hardware back key closes the popup without the extra Pop, since the
                    // back-key mechanism consumes this entry itself.
                    App.BackKeyExecute.Push(()=>{
                        windowCloseAction();
                    });

                    // 창 닫기.
                    var closeBttnStream = LVUPUI.CloseBttn.OnClickAsObservable()
                                               .First()
                                               .Subscribe( back => {
                                                // Closes the popup on the first click of the close
                                                // button.
                                                closeAndPop();
                                               });

                    popupBttnCancelers.Add(closeBttnStream);

                    // 백그라운드 클릭해도 닫히게 함.
                    if ( !addInfoObj.activeSelf && !playADObj.activeSelf)
                    {
                        // A background tap closes the popup only when neither the info panel nor
                        // the ad panel is visible.
                        var backBttnStream = LVUPUI.BackgroundBttn
                                                 .OnClickAsObservable()
                                                 .First()
                                                 .Subscribe( back => {
                                                    closeAndPop();
                                                 });
                        popupBttnCancelers.Add(backBttnStream);
                    }
               } );
        });

        // Only the first call of a chain shows a popup right away. Calls made while a chain is
        // running just leave their action in the queue.
        if(isAccountLevelUp == false){
            isAccountLevelUp = true;

            // 팝업 띄운다.
            var popup = accountLevelUpQueue.Dequeue();
            popup();
        }
    }

    /// <summary>
    /// Builds the info text for a new level. Above 10 it compares the dispatch rows for level - 1
    /// and level, adding one line for more minutes and one for a higher allow count, then appends
    /// milestone lines at 35, 40 and 100. At 10 or below, only levels 10, 7, 5 and 1 show a fixed
    /// message, and every other level hides the panel.
    /// </summary>
    void stringByAccountLevel(int level, GameObject addInfoObj, Text addInfoTxt)
    {
        if (level > 10)
        {
            int prevLv = level - 1;

            // The rows for both the previous and the new level must exist in DispatchDic, or the
            // indexer throws.
            var prevDispatchDB = App.GameData.DispatchDic[prevLv];
            var doLevelUpDispatchDB = App.GameData.DispatchDic[level];

            // isFirst is captured and changed by the lambda. Example: at level 35 with no dispatch
            // change, the milestone line is the first entry and gets no leading newline.
            var isFirst = true;
            string ment = string.Empty;
            Action addLineBreak = () => {
                if (isFirst){
                    isFirst = false;
                }else{
                    ment += '\n';
                }
            };
            // addLineBreak puts a newline between entries but not before the first one.
            if(prevDispatchDB.Minutes < doLevelUpDispatchDB.Minutes) {
                addLineBreak();
                ment += App.Lang.Word(8000011);
            }
            if(prevDispatchDB.AllowCount < doLevelUpDispatchDB.AllowCount) {
                addLineBreak();
                ment += App.Lang.Word(8000012);
            }

            addInfoTxt.text = ment;

            // Visibility is first set from the dispatch lines alone. The milestone cases below
            // turn the panel on regardless.
            if (String.IsNullOrEmpty(ment)) {
                addInfoObj.SetActive(false);
            }else{
                addInfoObj.SetActive(true);
            }
            if(level == 35) {
                addLineBreak();
                ment += string.Format(App.Lang.Word(8000007), App.Lang.Word(300070));
                addInfoObj.SetActive(true);
                addInfoTxt.text = ment;
            }
            if(level == 40) {
                addLineBreak();
                ment += App.Lang.Word(8000005);
                addInfoObj.SetActive(true);
                addInfoTxt.text = ment;
            }
            if (level == 100)
            {
                addLineBreak();
                ment += string.Format(App.Lang.Word(8000007), App.Lang.Word(300080));
                addInfoObj.SetActive(true);
                addInfoTxt.text = ment;
            }
        }
        else
        {
            if (level == 10)
            {
                addInfoObj.SetActive(true);
                addInfoTxt.text = App.Lang.Word(8000004);
            }
            else if (level == 7)
            {
                addInfoObj.SetActive(true);
                addInfoTxt.text = App.Lang.Word(8000006);
            }
            else if (level == 5)
            {
                addInfoObj.SetActive(true);
                addInfoTxt.text = App.Lang.Word(8000003);
            }
            else if (level == 1)
            {
                addInfoObj.SetActive(true);
                addInfoTxt.text = App.Lang.Word(8000002);
            }
            else
            {
                addInfoObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Reads the saved account level, not the popup's level, and toggles the feature locks at 1, 5,
    /// 10 and 40. At level 10 or above the dispatch button is shown, and its remaining-time label
    /// is hidden while nothing is dispatched.
    /// </summary>
    void funcByAccountLevel()
    {
        var lvl = up.AccountLevel;

        if (lvl >= 1){
            bind.FirmingProductLock.SetActive(false);
        }else{
            bind.FirmingProductLock.SetActive(true);
        }

        if (lvl >= 5)
        {
            bind.FirmingBattleLock.SetActive(false);
        }
        else
        {
            bind.FirmingBattleLock.SetActive(true);
        }

        if (lvl >= 10)
        {
            if(!up.Dispatch.IsDispatched) bind.DispatchRemainTime.gameObject.SetActive(false);
            bind.DispatchButton.gameObject.SetActive(true);
        }
        else
        {
            bind.DispatchButton.gameObject.SetActive(false);
        }

        if( lvl >= 40 ){
            bind.InventionLock.SetActive(false);
        }else{
            bind.InventionLock.SetActive(true);
        }
    }

    /// <summary>
    /// Draws each battle item and, for items not yet at max level, subscribes a click handler for
    /// the page's lifetime. An item that reaches max later keeps its handler, and its button is
    /// disabled by battleLevelUpButtonRefresh instead. The OnAddMoney listener redraws the buttons
    /// only while the battle panel is active.
    /// </summary>
    void initializeResearchBattleUI()
    {
        var battleUIes = bind.FirmingBattleUI.Item;
        var gameData = App.GameData;

        for (int i = 0; i < battleUIes.Length; ++i)
        {
            UIFirmingBattleItem item = battleUIes[i];
            battleUIRefresh(item);

            //업그레이드 버튼 메소드 생성 및 등록
            if (item.IsMaxLevel == false)
            {
                var levelUpBttnCanceler = item.LevelUpBttn.OnClickAsObservable()
                                            .Subscribe(_ => {
                                                var maxLevelDic = up.BattleLevelDic;
                                                // The level is read at click time, so the price
                                                // always matches the current level.
                                                var nextLevel = maxLevelDic[item.Itemtype];
                                                var cost = getBattleLevelUpCost(item.Itemtype, nextLevel);
                                                if (levelUpBattleFactor(item.Itemtype, cost) == false)
                                                    return;
                                            });
                OnDisposed.SubscribeOnce(levelUpBttnCanceler.Dispose);
            }
        }

        var goldListener = OnAddMoney.Subscribe(() => {
            if (bind.FirmingBattleUI.gameObject.activeSelf){
                battleLevelUpButtonRefresh();
            }
        });

        OnDisposed.SubscribeOnce(goldListener);
    }

    /// <summary>
    /// Redraws each item and enables its level-up button only if the matching currency covers the
    /// price. Items at max level have the button disabled and their color left unchanged.
    /// </summary>
    void battleLevelUpButtonRefresh()
    {
        var battleUIes = bind.FirmingBattleUI.Item;
        var gameData = App.GameData;

        for (int i = 0; i < battleUIes.Length; ++i)
        {
            UIFirmingBattleItem item = battleUIes[i];
            var level = up.BattleLevelDic[item.Itemtype];
            // The price is read from the table row at the current level, which holds the cost of
            // the next step.
            var cost = getBattleLevelUpCost(item.Itemtype, level);
            battleUIRefresh(item);

            //업그레이드 버튼 메소드 생성 및 등록
            if (item.IsMaxLevel == true)
            {
                item.LevelUpBttn.enabled = false;
            }else{
                bool useGem = true;

                // useGem ends up false for gold-priced types, which are checked against up.Gold.
                // The rest are checked against up.Gem.
                if(item.Itemtype == eBattleFirmType.AttackPowerGold
                   || item.Itemtype == eBattleFirmType.CriticalChanceGold
                   || item.Itemtype == eBattleFirmType.CriticalRatioGold
                   || item.Itemtype == eBattleFirmType.AddGoldGold )
                {
                    useGem = false;
                }

                if( (useGem == false && up.Gold.Value >= cost) || 
                    (useGem == true && up.Gem.Value >= cost ) )
                {
                    item.LevelUpBttn.enabled = true;
                    item.LevelUpBttn.image.color = enableColor;
                }else{
                    item.LevelUpBttn.image.color = Color.gray;
                    item.LevelUpBttn.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Levels index the tables directly. The row at level holds the current value and the price of
    /// the next step, and row level + 1 holds the next value. An item is at max when level + 1
    /// equals the table's row count. Example: a 10-row table tops out at level 9, where nextValue
    /// stays 0 and row 10 is never read.
    /// </summary>
    void battleUIRefresh(UIFirmingBattleItem b)
    {
        var gameData = App.GameData;
        var level = up.BattleLevelDic[b.Itemtype];
        var cost = getBattleLevelUpCost(b.Itemtype, level);

        float curValue = 0;
        float nextValue = 0;
        var isMaxLevel = false;

        if (b.Itemtype == eBattleFirmType.AttackPowerGold
            || b.Itemtype == eBattleFirmType.CriticalChanceGold
            || b.Itemtype == eBattleFirmType.CriticalRatioGold
            || b.Itemtype == eBattleFirmType.AddGoldGold)
        {
            isMaxLevel = level + 1 == gameData.BattleFactorDic.Count;
            curValue = b.Itemtype == eBattleFirmType.AttackPowerGold ? gameData.BattleFactorDic[level].AddAttackPowerRatio :
                       b.Itemtype == eBattleFirmType.CriticalChanceGold ? gameData.BattleFactorDic[level].CriticalChance :
                       b.Itemtype == eBattleFirmType.CriticalRatioGold ? gameData.BattleFactorDic[level].CriticalRatio : gameData.BattleFactorDic[level].AddMoney;
            nextValue = isMaxLevel == true ? 0 :
                        b.Itemtype == eBattleFirmType.AttackPowerGold ? gameData.BattleFactorDic[level + 1].AddAttackPowerRatio :
                        b.Itemtype == eBattleFirmType.CriticalChanceGold ? gameData.BattleFactorDic[level + 1].CriticalChance :
                        b.Itemtype == eBattleFirmType.CriticalRatioGold ? gameData.BattleFactorDic[level + 1].CriticalRatio : gameData.BattleFactorDic[level + 1].AddMoney;
        }
        else if (b.Itemtype == eBattleFirmType.AttackPowerGem
                 || b.Itemtype == eBattleFirmType.CriticalChanceGem
                 || b.Itemtype == eBattleFirmType.CriticalRatioGem
                 || b.Itemtype == eBattleFirmType.AddGoldGem)
        {
            isMaxLevel = level + 1 == gameData.BattleFactorGemDic.Count;
            curValue = b.Itemtype == eBattleFirmType.AttackPowerGem ? gameData.BattleFactorGemDic[level].AddAttackPowerRatio :
                       b.Itemtype == eBattleFirmType.CriticalChanceGem ? gameData.BattleFactorGemDic[level].CriticalChance :
                       b.Itemtype == eBattleFirmType.CriticalRatioGem ? gameData.BattleFactorGemDic[level].CriticalRatio : 
                       gameData.BattleFactorGemDic[level].AddMoney;
            nextValue = isMaxLevel == true ? 0 :
                        b.Itemtype == eBattleFirmType.AttackPowerGem ? gameData.BattleFactorGemDic[level + 1].AddAttackPowerRatio :
                        b.Itemtype == eBattleFirmType.CriticalChanceGem ? gameData.BattleFactorGemDic[level + 1].CriticalChance :
                        b.Itemtype == eBattleFirmType.CriticalRatioGem ? gameData.BattleFactorGemDic[level + 1].CriticalRatio :
                        gameData.BattleFactorGemDic[level + 1].AddMoney;
        }
        else if (b.Itemtype == eBattleFirmType.ReduceAutoAttackGem)
        {
            // The auto-attack reduction item is hidden below account level 7 but is still filled
            // in.
            if(up.AccountLevel >= 7){
                b.gameObject.SetActive(true);
            }else{
                b.gameObject.SetActive(false);
            }

            isMaxLevel = level + 1 == gameData.AutoAttackTimeDic.Count;
            curValue = gameData.AutoAttackTimeDic[level].ReduceRatio;
            nextValue = isMaxLevel ? 0 : gameData.AutoAttackTimeDic[level + 1].ReduceRatio;
        }

        b.Level.text = level.ToString();

        if (b.Itemtype == eBattleFirmType.CriticalChanceGold
            || b.Itemtype == eBattleFirmType.CriticalChanceGem
            || b.Itemtype == eBattleFirmType.CriticalRatioGold
            || b.Itemtype == eBattleFirmType.CriticalRatioGem)
        {
            // Critical chance and ratio show the plain value, auto-attack reduction a minus sign,
            // and the rest a plus sign.
            b.ItemValue.text = string.Format("{0} %", curValue);
        }
        else if (b.Itemtype == eBattleFirmType.ReduceAutoAttackGem)
        {
            b.ItemValue.text = string.Format("- {0} %", curValue);
        }
        else
        {
            b.ItemValue.text = string.Format("+ {0} %", curValue);
        }

        b.IsMaxLevel = isMaxLevel;

        if (isMaxLevel == false)
        {
            b.MaxLevelMask.SetActive(false);
            b.LevelUpCost.text = string.Format("{0:###,#}", App.Lang.Gold(cost, true));
            // A default delta text that each type below replaces with its own localized template.
            // Example: current 10 and next 12.5 give "2.5". With the "##" format used for attack
            // power, a zero difference renders as empty text.
            var value = (nextValue - curValue).ToString("##0.#");
            if(b.Itemtype == eBattleFirmType.AttackPowerGold
               || b.Itemtype == eBattleFirmType.AttackPowerGem){
                value = string.Format(App.Lang.Word(200012), (nextValue - curValue).ToString("##") );
            }else if(b.Itemtype == eBattleFirmType.CriticalChanceGold
                     || b.Itemtype == eBattleFirmType.CriticalChanceGem){
                value = string.Format(App.Lang.Word(200022), (nextValue - curValue).ToString("##0.##") );
            }else if(b.Itemtype == eBattleFirmType.CriticalRatioGold
                     || b.Itemtype == eBattleFirmType.CriticalRatioGem){
                value = string.Format(App.Lang.Word(200032), (nextValue - curValue).ToString("##.##") );
            }else if(b.Itemtype == eBattleFirmType.AddGoldGold
                     || b.Itemtype == eBattleFirmType.AddGoldGem){
                value = string.Format(App.Lang.Word(200042), (nextValue - curValue).ToString("##.##") );
            }else if(b.Itemtype == eBattleFirmType.ReduceAutoAttackGem){
                value = string.Format(App.Lang.Word(200092), (nextValue - curValue).ToString("##.##") );
            }
            b.LevelUpValue.text = value;
        }
        else
        {
            b.MaxLevelMask.SetActive(true);
        }
    }

    /// <summary>
    /// Gold types read Cost from BattleFactorDic. Gem types read GemCost from BattleFactorGemDic,
    /// and auto-attack reduction reads GemCost from AutoAttackTimeDic. Any other type costs 0.
    /// </summary>
    long getBattleLevelUpCost(eBattleFirmType type, int lv)
    {
        var gameData = App.GameData;
        long cost = 0;
        if (type == eBattleFirmType.AttackPowerGold
            || type == eBattleFirmType.CriticalChanceGold
            || type == eBattleFirmType.CriticalRatioGold
            || type == eBattleFirmType.AddGoldGold)
        {
            cost = gameData.BattleFactorDic[lv].Cost;
        }
        else if (type == eBattleFirmType.AttackPowerGem
                 || type == eBattleFirmType.CriticalChanceGem
                 || type == eBattleFirmType.CriticalRatioGem
                 || type == eBattleFirmType.AddGoldGem )
        {
            cost = gameData.BattleFactorGemDic[lv].GemCost;
        }
        else if (type == eBattleFirmType.ReduceAutoAttackGem)
        {
            cost = gameData.AutoAttackTimeDic[lv].GemCost;
        }

        return cost;
    }
}
