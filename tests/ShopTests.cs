// The lobby's windows II: candy shop, ad rewards, achievements, library, report.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Every shop test starts in a lobby at account level 45 with 1000 gold and 100 gems. The
        /// test's own setup runs last, so it can override these values.
        /// </summary>
        static GameRun Lobby(Action<UserProperty> setup, Action beforeTitle = null)
        {
            return GameRun.InLobby(up =>
            {
                up.AccountLevel = 45;
                up.Gold.Value = 1000;
                up.Gem.Value = 100;
                setup(up);
            }, false, beforeTitle);
        }

        /// <summary>
        /// The live Scene_Lobby is looked up on each use.
        /// </summary>
        static Scene_Lobby Bind => GameRun.Find<Scene_Lobby>();

        static UICandyShopItem Pack(string name)
        {
            // Single throws unless exactly one active item carries the name.
            return GameRun.FindAll<UICandyShopItem>().Single(i => i.gameObject.activeInHierarchy && i.GoodsName.text == name);
        }

        [Fact]
        public void ShopListsThePacksAndAnUnpaidPurchaseGrantsNothing()
        {
            var run = Lobby(up => { });
            string screen = run.Do("click ShopButton", "wait 1", "screen");
            // Every pack in CandyShopDic must be shown with a price that starts with "$".
            Assert.Equal(run.App.GameData.CandyShopDic.Count, GameRun.FindAll<UICandyShopItem>().Count(i => i.Price.text.StartsWith("$")));
            Assert.Contains("GoodsName: 100 candy", screen);

            // No purchase is recorded, so pressing buy must leave both gems and gold unchanged.
            Pack("100 candy").BuyButton.onClick.Invoke();
            run.Do("wait 2");
            Assert.Equal(100, run.App.UserProperty.Gem.Value);
            Assert.Equal(1000, run.App.UserProperty.Gold.Value);
        }

        [Fact]
        public void APaidPackGrantsCandyAndGoldAndARemoveAdsPackRemovesTheBanner()
        {
            var run = Lobby(up => { });
            UserProperty up = run.App.UserProperty;
            run.Do("click ShopButton", "wait 1");
            // The purchase is recorded before the button is pressed, so the store completes it.
            StandInStore.RecordPurchaseForTest("com.wzc.price10000");
            Pack("650 candy + 100 gold").BuyButton.onClick.Invoke();
            run.Do("wait 2");
            // The totals start from the 100 gems and 1000 gold that Lobby sets.
            Assert.Equal(100 + 650 + 100, up.Gem.Value);
            Assert.Equal(1000 + 100000, up.Gold.Value);
            Assert.True(Bind.CandyReceivePopup.gameObject.activeSelf);
            // A pack that does not remove ads leaves the banner allowed.
            Assert.True(up.AllowADBanner);

            // Escape closes the receive popup before the next purchase.
            run.Do("key Escape");
            StandInStore.RecordPurchaseForTest("com.wzc.removeads.price10000");
            Pack("600 candy + Remove Ads").BuyButton.onClick.Invoke();
            run.Do("wait 2");
            Assert.False(up.AllowADBanner);
        }

        [Fact]
        public void APurchaseLeftUnfinishedIsGrantedAtTheNextStart()
        {
            // This purchase is recorded before the title, so it is granted while the game starts,
            // adding 100 gems to the 100 set by Lobby.
            var run = Lobby(up => { }, () => StandInStore.RecordPurchaseForTest("com.wzc.price2000"));
            run.Do("wait 2");
            Assert.Equal(100 + 100, run.App.UserProperty.Gem.Value);

            // A remove-ads pack is restored: the ads go, with no candy.
            run = run.Restart();
            // The restored pack is recorded after the restart and before the load.
            StandInStore.RecordPurchaseForTest("com.wzc.removeads.price10000");
            run.Do("wait 8", "click Scene_Title/StartButton");
            // The restore splash shows for about a second once the lobby is in.
            string screen = run.Do(Enumerable.Repeat(new[] { "wait 0.5", "screen" }, 10).SelectMany(c => c).ToArray());
            Assert.False(run.App.UserProperty.AllowADBanner);
            // The restore adds no gems.
            Assert.Equal(100 + 100, run.App.UserProperty.Gem.Value);
            Assert.Contains("Ads removed. Your purchase was restored.", screen);
        }

        [Fact]
        public void AdBuffsAndFreeCandyCountDownAndEnd()
        {
            var run = Lobby(up => { });
            UserProperty up = run.App.UserProperty;
            run.Do("click ShopButton", "wait 1");
            // The item indices are the order the shop builds: 0 gives the gold buff ad, 1 the
            // attack buff and 3 the free candy.
            UICandyShopItem[] ads = Bind.CandyShopUI.Item;

            ads[0].BuyButton.onClick.Invoke();
            run.Do("wait 3");
            Assert.True(CommonResources.IsUnderBuffGold);
            Assert.True(Bind.BuffIconGold.gameObject.activeSelf);
            // The buff ends more than 25 minutes after the current time.
            Assert.True(up.CoolTimeDic[eCoolTime.ADGoldBuff] > run.App.CurrentTime.AddMinutes(25));
            Assert.Matches(@"\d\d:\d\d", Bind.BuffIconGold.Time.text);

            ads[3].BuyButton.onClick.Invoke();
            run.Do("wait 3");
            // The free-candy ad adds 100 to the starting 100 gems.
            Assert.Equal(200, up.Gem.Value);

            // The buff is set to end in 2 seconds; after 4 seconds both the flag and its icon must
            // be gone.
            up.CoolTimeDic[eCoolTime.ADGoldBuff] = run.App.CurrentTime.AddSeconds(2);
            run.Do("wait 4");
            Assert.False(CommonResources.IsUnderBuffGold);
            Assert.False(Bind.BuffIconGold.gameObject.activeSelf);
        }

        [Fact]
        public void AShopBuiltAfterTheStoreConnectsLatePaysAnAdOnce()
        {
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.Tutorial = 250;
            run.App.UserProperty.Gem.Value = 100;
            // The start is offline, so the store cannot connect until the network comes back.
            run = run.Restart(offline: true);
            run.Do("wait 3", "click RButton", "wait 8", "click Scene_Title/StartButton", "wait 5");
            // "net on" and one second in the background let the store connect before the shop is
            // opened.
            run.Do("net on", "background 1", "click ShopButton", "wait 3");
            Assert.True(run.App.InAppMgr.IsConnected);
            Assert.True(Bind.CandyShopUI.Item[3].BuyButton.enabled);

            Bind.CandyShopUI.Item[3].BuyButton.onClick.Invoke();
            run.Do("wait 3");
            // 200 gems, not 300, show that the ad paid once.
            Assert.Equal(200, run.App.UserProperty.Gem.Value);
        }

        [Fact]
        public void WithAdsRemovedTheBuffComesAtOnce()
        {
            var run = Lobby(up => { });
            run.App.UserProperty.SetRemoveBanner();
            run.Do("click ShopButton", "wait 1");
            Bind.CandyShopUI.Item[1].BuyButton.onClick.Invoke();
            // No wait follows the click: with ads removed, the buff applies at once.
            Assert.True(CommonResources.IsUnderBuffAttack);
        }

        [Fact]
        public void LevelUpWindowPaysHalfTheRewardAgainAfterAnAd()
        {
            var run = Lobby(up => { up.AccountLevel = 11; up.EXP = App.Instance.GameData.AccountDic[11].EXP - 0.1; up.AddZombie(101); up.AddZombie(101); });
            UserProperty up = run.App.UserProperty;
            AccountDB reward = run.App.GameData.AccountDic[12];
            run.Do("drag Zombie101(Clone) Zombie101(Clone)#2", "wait 2");
            // The ad button is offered in the level-up window.
            Assert.True(Bind.AccountLevelUpUI.PlayADObj.activeSelf);
            long gold = up.Gold.Value;
            long gems = up.Gem.Value;

            run.Do("click PlayADBttn", "wait 3");
            // The half reward uses integer division, so a gold reward of 101 pays 50.
            Assert.Equal(gold + reward.Gold / 2, up.Gold.Value);
            Assert.Equal(gems + reward.Gem / 2, up.Gem.Value);
            Assert.False(Bind.AccountLevelUpUI.PlayADObj.activeSelf);
            // After one use the button is gone, so the second click finds no active button.
            Assert.Contains("no active button named PlayADBttn", run.Do("click PlayADBttn"));
        }

        [Fact]
        public void AFinishedAchievementPaysItsCandyAndMovesOn()
        {
            // Progress is 150 against a goal of 100.
            var run = Lobby(up => up.AchievementStatusDic[eAchieveItem.Composite_A] = 150);
            UserProperty up = run.App.UserProperty;
            run.Do("click RewardsNowButton", "wait 1", "click AchieveButton", "wait 1");
            UIAchievementItem item = Bind.AchieveUI.Item.Single(i => i.Type == eAchieveItem.Composite_A);
            Assert.Equal("150 / 100", item.ProcessCount.text);

            item.GetButton.onClick.Invoke();
            run.Do("wait 1");
            // Claiming takes 100 from the progress and keeps the 50 left over, so the count goes
            // on from there.
            Assert.Equal(50, up.AchievementStatusDic[eAchieveItem.Composite_A]);
            Assert.Equal(100 + run.App.GameData.AchieveDic[eAchieveItem.Composite_A].GemReward, up.Gem.Value);
            Assert.Equal("50 / 100", item.ProcessCount.text);
        }

        [Fact]
        public void LibraryPaysTheLevelAndSetRewardsAndTheMonsterKillReward()
        {
            var run = Lobby(up =>
            {
                // Zombies 101 to 105 are each owned and made once. Zombie 101 is at level 100, 105
                // is the highest grade, and monster 1001 has 100 kills.
                for (int id = 101; id <= 105; id++) { up.AddZombie(id); up.ZombieMakeCountDic[id] = 1; }
                up.MaxGradeZombieID = 105;
                up.ZombieLevelDic[101] = 100;
                up.MonsterKillCountDic[1001] = 100;
            });
            UserProperty up = run.App.UserProperty;
            GameData data = run.App.GameData;
            run.Do("click LibraryZombieButton", "wait 3");
            long gems = up.Gem.Value;
            // The first selection pays the level reward and the second the set reward; both are
            // paid before the wait.
            GameRun.FindAll<UILibraryZombieItem>().First(i => i.gameObject.activeInHierarchy && i.NameText.text == "Newbie Zombie").Select.onClick.Invoke();
            GameRun.FindAll<UILibraryZombieItem>().First(i => i.gameObject.activeInHierarchy && i.NameText.text == "The Fresh Dead").Select.onClick.Invoke();
            run.Do("wait 1");
            Assert.Equal(100, up.LibZomLvRewardAcceptDic[101]);
            Assert.True(up.LibZomSetRewardAcceptDic[105]);
            // The gems rise by the level-100 reward of zombie 101 plus the set reward of 105.
            Assert.Equal(gems + data.ZombieDic[101].LibraryLvRewardDic[100] + data.ZombieSetReward[105], up.Gem.Value);

            run.Do("click LibraryMonsterButton", "wait 3");
            long gold = up.Gold.Value;
            // The monster line is found by its kill count of 100.
            GameRun.FindAll<UILibraryMonsterLine>().Single(l => l.gameObject.activeInHierarchy && l.KillCount.text == "100").Select.onClick.Invoke();
            Assert.Equal(gold + data.MonsterDic[1001].LibKillReward, up.Gold.Value);
        }

        [Fact]
        public void ReportShowsTheRecordsAndTheDropTableItsPopup()
        {
            var run = Lobby(up => { });
            string screen = run.Do("click DropReportButton", "wait 1", "screen");
            // The report shows account level 45 from Lobby.
            Assert.Contains("Value: 45", screen);
            // One to three news lines, each shown twice for the ticker, every placeholder filled.
            string[] news = screen.Split('\n').Where(l => l.StartsWith("text   Joke: ")).ToArray();
            // Two to six lines are expected because each of the one to three news lines appears
            // twice.
            Assert.InRange(news.Length, 2, 6);
            Assert.All(news, l => Assert.DoesNotContain("{", l));
            run.Do("click ReportUI/Close", "wait 1");
            // Closing the report leaves no back-key handler queued.
            Assert.Empty(run.App.BackKeyExecute);
            Assert.Contains("Title: Drop Table", run.Do("click DropTableButton", "screen"));
        }
    }
}
