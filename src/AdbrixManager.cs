/*
 * Reports game milestones, screen visits and purchases to Adbrix through the IgaworksUnityAOS
 * plugin. Awake initialises the plugin, and the constructor fills a table that maps each
 * eAdbrixType to the activity name that is sent. SendPlayInfo decides for each type whether the
 * event is a first-time experience, a retention event, or a retention event sent on every tenth
 * occurrence by way of a PlayerPrefs counter. The level and stage senders build the name from a
 * number and send only at the milestones picked by the two isSendPossible filters. AdbrixPurchase
 * looks the product up in the in-app list and reports its price with a mapped currency code.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sends game milestones and purchases to Adbrix; every send method except AdbrixPurchase returns
/// without sending when PhoneInfo.IsEnableNetwork is false.
/// </summary>
public class AdbrixManager : MonoBehaviour 
{
    /// <summary>
    /// Activity name for each event type. Lookups index the dictionary directly, so a type with no
    /// entry here throws KeyNotFoundException in the senders instead of being skipped.
    /// </summary>
    private System.Collections.Generic.Dictionary<eAdbrixType, string> activityNames;

    /// <summary>
    /// The table is built when the component is constructed, so it is ready before Awake or any
    /// send call. LevelUp's name gets the level appended, and EnterStage's name is a format string
    /// whose {0} is filled with the stage number. TutoZombieProduct and ZombieProduction share one
    /// name, as do TutoZombieCombine and ZombieCombine. They are told apart only by SendPlayInfo
    /// sending the tutorial type as a first-time experience and the other as retention.
    /// </summary>
    public AdbrixManager()
    {
        activityNames = new System.Collections.Generic.Dictionary<eAdbrixType, string>() 
        {  
            { eAdbrixType.GameTitle,              "Game Title" },                      // 게임 타이틀 진입시
            { eAdbrixType.GameServiceTryLogin,    "Try_login" },                       // 게임 서비스 로그인 버튼 클릭시
            { eAdbrixType.InGameMain,             "InGame_Main" },                     // 메인 화면 진입시
            { eAdbrixType.TutoZombieProduct,      "Zombie-Production" },               // 튜토리얼 - 좀비 생산
            { eAdbrixType.TutoZombieCombine,      "Zombie-Combine" },                  // 튜토리얼 - 좀비 합치기
            { eAdbrixType.TutoZombieLevelUp,      "Zombie-Level Up" },                 // 튜토리얼 - 좀비 레벨업
            { eAdbrixType.TutoProductResearch,    "Production - Research" },           // 튜토리얼 - 연구 개시
            { eAdbrixType.EnterStage,             "Stage(N) {0} Start" },         // 스테이지 진입
            { eAdbrixType.LevelUp,                "user_level" },                      // 유저 레벨
            { eAdbrixType.FirstPurchaseTry,       "first purchase_try" },              // 첫 과금 시도
            { eAdbrixType.FirstPurchaseComplete,  "first purchase_complete" },         // 첫 과금
            { eAdbrixType.OpenShop,               "open_shop" },                       // 상점 진입
            { eAdbrixType.BuyItemInShop,          "shop_buy_item" },                   // 상점에서 물건 구매
            { eAdbrixType.CloseShop,              "close_shop" },                      // 상점 탈출
            { eAdbrixType.DispatchUIOpen,         "Dispatch" },                        // 발전기
            { eAdbrixType.ShowdownUIOpen,         "Show Down" },                       // 결투장
            { eAdbrixType.ZombieResearchUIOpen,   "Zombie-Research" },                 // 좀비 연구
            { eAdbrixType.ZombieResearchLevelUp,  "Zombie-Level-up" },                 // 좀비연구 레벨업
            { eAdbrixType.ZombieTraitChange,      "Zombie-Change Perconality" },       // 좀비 소질 바꾸기
            { eAdbrixType.WaitingRoomUpgrade,     "Upgrade Waiting Room" },            // 대기실 업그레이드
            { eAdbrixType.DeadlyMachineSpeedUpgrade, "Improve Deadly Machine Speed" }, // 살인기계 속도 개선
            { eAdbrixType.DeadlyMachineCapacityUpgrade, "Increase Deadly Machine Capacity" }, // 살인기계 수용량 확대
            { eAdbrixType.AutoMergeRetraining,    "Auto Merge Retraining" },           // 자동 합체 돌입
            { eAdbrixType.AutoAddProduction,      "Add Auto Production" },             // 자동 생산 추가
            { eAdbrixType.Jackpot,                "Jackpot!" },                        // 잭팟!
            { eAdbrixType.Overclock,              "Overclock" },                       // 오버 클락
            { eAdbrixType.AttackIncreaseFromGold, "ATK increases" },                   // 공격력 증폭
            { eAdbrixType.CriticalPerIncreaseFromGold, "CRIT RATE increases" },        // 크리티컬 확률 증폭
            { eAdbrixType.CriticalDamageIncreaseFromGold, "Crit DMG increases" },      // 크리티컬 데미지 증폭
            { eAdbrixType.AcquireGoldIncreaseFromGold,    "Acquired Gold increases" }, // 획득 골드 증폭
            { eAdbrixType.AutoLaunchTimeDecreasedFromCandy,   "Auto Launch Time is decreased" },   // 자동공격 증폭
            { eAdbrixType.AttackIncreaseFromCandy,            "Bonus ATK increases" },             // 보너스 공격력 증폭
            { eAdbrixType.CriticalPerIncreaseFromCandy,       "Bonus CRIT RATE increases" },       // 보너스 크리티컬 확률 증폭
            { eAdbrixType.CriticalDamageIncreaseFromCandy,    "Bonus CRIT DMG increases" },        // 보너스 크리티컬 데미지 증폭
            { eAdbrixType.AcquiredGoldBonusCandy,             "Acquired Gold Bonus increases" },   // 획득 골드용 보너스 증폭
            { eAdbrixType.InventionUIOpen,        "Invention" },                       // 발명
            { eAdbrixType.ZombieProduction,       "Zombie-Production" },               // 좀비 생산
            { eAdbrixType.ZombieCombine,          "Zombie-Combine" },                  // 좀비 합치기
            { eAdbrixType.StageClear,             "Stage Clear" },                     // 스테이지 클리어
            { eAdbrixType.ADGoldBuff,             "Admob_Video_Gold" },                // 광고(비디오) 시청 - 골드버프
            { eAdbrixType.ADATKBuff,              "Admob_Video_ATK" },                 // 광고(비디오) 시청 - 공격력 버프
            { eAdbrixType.ADSpeedBuff,            "Admob_Video_Speed" },               // 광고(비디오) 시청 - 자동발사 버프
            { eAdbrixType.ADCandyBuff,            "Admob_Video_Candy" },               // 광고(비디오) 시청 - 얻는사탕 버프
            { eAdbrixType.ADInterstitial,         "Admob_Banner" },                    // 광고(베너) 시청 - 이익형
            { eAdbrixType.ADLevelUp,              "Admob_Banner_Reward" },             // 광고(베너) 시청 - 레벨업 보상
        };
    }

    /// <summary>
    /// Initialises the plugin when the component wakes, ahead of the Adbrix calls the send methods
    /// make.
    /// </summary>
    void Awake()
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
    }

    //InAppManager중 결제 성공시 호출(유니티 결제 실제 성공일 수도 있지만 검증 실패할때도 호출됨!)
    public void AdbrixPurchase(string productID)
    {
        // A product id that is not in the in-app list is dropped without reporting anything. The
        // TryGet-style check also keeps the indexer on the next lines from throwing.
        if(false == App.Instance.InAppMgr.InAppProductList.ContainsKey(productID)){
            return;
        }

        InAppProduct item = App.Instance.InAppMgr.InAppProductList[productID];
        string userID = App.Instance.UserProperty.UserDevice;
        // For example, device "D1" at time 1700 gives the order id "D1_1700". Two reports for the
        // same device at the same CurrentTime would therefore share an order id.
        string orderID = string.Format("{0}_{1}", userID, App.Instance.CurrentTime);      // device ID + 현재 서버 시간 - 연동 가이드
        
        double price = item.Price;
        string currencyCode = GetAdbrixCurrencyCode(item.isoCurrencyCode);
        // The quantity is fixed at 1. An unrecognised currency code is reported as KRW because of
        // GetAdbrixCurrencyCode's default.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.purchase(orderID, productID, item.DisplayName, price, 1, currencyCode, string.Empty);
    }

    /// <summary>
    /// Sends a level as a first-time experience, but only when isSendPossibleLevel accepts it.
    /// </summary>
    public void SendLevelUp(int userLevel)
    {
        if(false == PhoneInfo.IsEnableNetwork){
            return;
        }

        if(true == isSendPossibleLevel(userLevel)){
            eAdbrixType type = eAdbrixType.LevelUp;
            // The level is appended with no separator. For example, level 35 passes the filter
            // because 35 % 5 == 0, and it is sent as "user_level35".
            string activityName = activityNames[type] + userLevel.ToString();
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(activityName);
        }
    }

    /// <summary>
    /// Sends a stage entry as a first-time experience, but only for the stages picked by
    /// isSendPossibleEnterStageNumber.
    /// </summary>
    public void SendEnterStageNumber(int stageNumber)
    {
        if(false == PhoneInfo.IsEnableNetwork){
            return;
        }

        if(true == isSendPossibleEnterStageNumber(stageNumber)){
            eAdbrixType type = eAdbrixType.EnterStage;
            // For example, stage 11 passes because (11 - 1) % 10 == 0, and the {0} in the
            // EnterStage name becomes 11.
            string activityName = string.Format(activityNames[type], stageNumber);
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(activityName);
        }
    }

    public void SendPlayInfo(eAdbrixType type)
    {
        if(false == PhoneInfo.IsEnableNetwork){
            return;
        }

        // The name is fetched before the switch. Types with no case below, such as LevelUp and
        // EnterStage, are looked up and then send nothing here; they are sent through SendLevelUp
        // and SendEnterStageNumber instead.
        string activityName = activityNames[type];

        switch(type)
        {
            // One-off milestones go out as first-time experiences.
            case eAdbrixType.GameTitle:
            case eAdbrixType.GameServiceTryLogin:
            case eAdbrixType.InGameMain:
            case eAdbrixType.TutoZombieProduct:
            case eAdbrixType.TutoZombieCombine:
            case eAdbrixType.TutoZombieLevelUp:
            case eAdbrixType.TutoProductResearch:
            case eAdbrixType.FirstPurchaseTry:
            case eAdbrixType.FirstPurchaseComplete:
            {
                IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(activityName);
            }break;
            // Repeatable actions go out as retention events on every call.
            case eAdbrixType.OpenShop:
            case eAdbrixType.BuyItemInShop:
            case eAdbrixType.CloseShop:
            case eAdbrixType.DispatchUIOpen:
            case eAdbrixType.ShowdownUIOpen:
            case eAdbrixType.ZombieResearchUIOpen:
            case eAdbrixType.ZombieResearchLevelUp:
            case eAdbrixType.ZombieTraitChange:
            case eAdbrixType.WaitingRoomUpgrade:
            case eAdbrixType.DeadlyMachineSpeedUpgrade:
            case eAdbrixType.DeadlyMachineCapacityUpgrade:
            case eAdbrixType.AutoMergeRetraining:
            case eAdbrixType.AutoAddProduction:
            case eAdbrixType.Jackpot:
            case eAdbrixType.Overclock:
            case eAdbrixType.AttackIncreaseFromGold:
            case eAdbrixType.CriticalPerIncreaseFromGold:
            case eAdbrixType.CriticalDamageIncreaseFromGold:
            case eAdbrixType.AcquireGoldIncreaseFromGold:
            case eAdbrixType.AutoLaunchTimeDecreasedFromCandy:
            case eAdbrixType.AttackIncreaseFromCandy:
            case eAdbrixType.CriticalPerIncreaseFromCandy:
            case eAdbrixType.CriticalDamageIncreaseFromCandy:
            case eAdbrixType.AcquiredGoldBonusCandy:
            case eAdbrixType.InventionUIOpen:
            case eAdbrixType.StageClear:
            case eAdbrixType.ADGoldBuff:
            case eAdbrixType.ADATKBuff:
            case eAdbrixType.ADSpeedBuff:
            case eAdbrixType.ADCandyBuff:
            case eAdbrixType.ADInterstitial:
            case eAdbrixType.ADLevelUp:
            {
                CallRetention(activityName);
            }break;
            // The counter is kept in PlayerPrefs, so it survives restarts. GetInt returns 0 for a
            // missing key, so the first call stores 1. The tenth call resets the counter to 0 and
            // sends, so one event goes out per ten productions.
            case eAdbrixType.ZombieProduction:
            {
                // 리텐션은 10번 일때마다 보내자!
                int count = PlayerPrefs.GetInt("ADB_ZombieProduct");
                count++;
                if(count == 10){
                    count = 0;
                    CallRetention(activityName);
                }
                PlayerPrefs.SetInt("ADB_ZombieProduct", count);
            }break;
            // Same every-tenth-call counting as ZombieProduction, under its own PlayerPrefs key so
            // the two counts stay separate.
            case eAdbrixType.ZombieCombine:
            {
                int count = PlayerPrefs.GetInt("ADB_ZombieCombine");
                count++;
                if(count == 10){
                    count = 0;
                    CallRetention(activityName);
                }
                PlayerPrefs.SetInt("ADB_ZombieCombine", count);
            }break;
        }
    }

    /// <summary>
    /// The single point where retention events reach the plugin.
    /// </summary>
    private void CallRetention(string activityName)
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(activityName);
    }

    // 레벨의 경우 전송 가능 조건이다
    private bool isSendPossibleLevel(int userLevel)
    {
        // Levels 0 to 29 are always sent. After that, 30–59 send every 5th level, 60–99 every
        // 10th, and 100–199 every 50th (100 and 150). From 200 to 500 inclusive, every 100th level
        // is sent. Negative levels and levels above 500 send nothing.
        if(0 <= userLevel && userLevel < 30){
            return true;
        }else if(30 <= userLevel && userLevel < 60){
            return userLevel % 5 == 0;
        }else if(60 <= userLevel && userLevel < 100){
            return userLevel % 10 == 0;
        }else if(100 <= userLevel && userLevel < 200){
            return userLevel % 50 == 0;
        }else if(200 <= userLevel && userLevel <= 500){
            return userLevel % 100 == 0;
        }else if(500 < userLevel) {
            return false;
        }

        return false;
    }

    // 스테이지 번호의 경우 전송 가능 조건이다
    private bool isSendPossibleEnterStageNumber(int stageNumber)
    {
        // Stages 1 to 299 send at 1, 11, 21 and so on up to 291. Stages 300–499 send at 301, 351,
        // 401 and 451, and stages 500–900 send at 501, 601, 701 and 801. Stage 0, negative stages
        // and stages above 900 are rejected.
        if(1 <= stageNumber && stageNumber < 300){
            if(1 == stageNumber){
                return true;
            }
            return (stageNumber - 1) % 10 == 0;
        }else if(300 <= stageNumber && stageNumber < 500){
            return (stageNumber - 1) % 50 == 0;
        }else if(500 <= stageNumber && stageNumber <= 900){
            return (stageNumber - 1) % 100 == 0;
        }else if(900 < stageNumber){
            return false;
        }

        return false;
    }

    // 인앱상품리스트를 받아오면 SDK 콜백이 작동을 안해서 일단 예전처럼 하드코딩으로 가카...
    private double getProductPrice(string productID)
    {
        double price = 0.0;
        switch(productID)
        {
            case "com.wzc.price2000":
            {
                // 2200원
                price = 2200d;
            }break;
            case "com.wzc.price5000":
            {
                price = 5500d;
            }break;
            case "com.wzc.price10000":
            {
                price = 11000d;
            }break;
            case "com.wzc.price30000":
            {
                price = 33000d;
            }break;
            case "com.wzc.price50000":
            {
                price = 55000d;
            }break;
            case "com.wzc.price100000":
            {
                price = 110000d;
            }break;
            case "com.wzc.removeads.price10000":
            {
                price = 11000d;
            }break;
            case "com.wzc.removeads.price30000":
            {
                price = 33000d;
            }break;
        }

        return price;
    }
    
    
    // ISO 4217 화폐코드
    // 각국 화폐코드 참고 - http://ko.wikipedia.org/wiki/ISO_4217
    private string GetAdbrixCurrencyCode(string isoCurrenyCode)
    {
        // Maps fourteen ISO 4217 codes to the plugin's currency constants.
        string currencyCode = string.Empty;
        switch(isoCurrenyCode)
        {
            case "KRW": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.KR_KRW; } break;
            case "USD": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.US_USD; } break;
            case "JPY": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.JP_JPY; } break;
            case "EUR": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.EU_EUR; } break;
            case "GBP": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.UK_GBP; } break;
            case "CNY": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.CH_CNY; } break;
            case "TWD": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.TW_TWD; } break;
            case "HKD": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.HK_HKD; } break;
            case "IDR": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.ID_IDR; } break;
            case "INR": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.IN_INR; } break;
            case "RUB": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.RU_RUB; } break;
            case "THB": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.TH_THB; } break;
            case "VND": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.VN_VND; } break;
            case "MYR": { currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.MY_MYR; } break;
            // Any other code, including null, falls to this branch. Because a C# switch on a null
            // string reaches default, the purchase is then reported in KRW whatever its real
            // currency.
            default:
            {
                // 없는 통화 코드
                currencyCode = IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.KR_KRW;
            } break;
        }
        return currencyCode;
    }
}
