// The lobby's windows I: research, overload, inventions, dispatch and the stage list.
using System;
using System.Linq;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Opens the research, battle, product, invention, dispatch and stage windows from a lobby and
    /// presses their buttons, checking costs and levels in UserProperty and the derived values in
    /// GameData. Lobby sets up a level-45 player with a million gold, 10000 gems, 25 cleared stages
    /// and three zombies, and the test's own setup runs last so it can change any of these. A row's
    /// button is pressed through its onClick (Press), and the screen's controls through host
    /// commands. Bind finds the lobby scene anew on every use, so it also works after a restart.
    /// </summary>
    public class LobbyWindowsTests : GameTest
    {
        /// <summary>A player of account level 45 past the tutorial, set up as given, in the lobby.</summary>
        static GameRun Lobby(Action<UserProperty> setup)
        {
            // The caller's setup runs after the defaults, so a value such as Gold = 5 or
            // AccountLevel = 20 replaces them.
            return GameRun.InLobby(up =>
            {
                up.AccountLevel = 45;
                up.Gold.Value = 1000000;
                up.Gem.Value = 10000;
                up.MaxClearedStage = 25;
                up.AddZombie(101);
                up.AddZombie(101);
                up.AddZombie(105);
                setup(up);
            });
        }

        static Scene_Lobby Bind => GameRun.Find<Scene_Lobby>();

        // The lobby and battle values that research and inventions set.
        static string Values(GameRun run)
        {
            // Both dictionaries are joined into one string, so any change to a lobby or battle
            // value changes the string.
            GameData data = run.App.GameData;
            return string.Join(",", data.LobbyStatusDic.Values.Concat(data.BattleStatusDic.Values));
        }

        /// <summary>
        /// Invoking onClick reaches the exact row's button; the short wait lets the frame apply the
        /// change.
        /// </summary>
        static void Press(GameRun run, Button button)
        {
            button.onClick.Invoke();
            run.Do("wait 0.1");
        }

        [Fact]
        public void ZombieResearchLevelsUpForGoldHoldsToRepeatAndGivesATraitPast100()
        {
            // 105 starts at level 100, so one more level takes it past 100, where a trait is
            // given.
            var run = Lobby(up => up.ZombieLevelDic[105] = 100);
            UserProperty up = run.App.UserProperty;
            run.Do("click ResearchButton", "wait 1");
            UIFirmingZombieItem newbie = GameRun.FindAll<UIFirmingZombieItem>().Single(i => i.ID == 101);
            // The list stacks its rows, each one below the one before.
            float[] rows = GameRun.FindAll<UIFirmingZombieItem>().OrderBy(i => i.ID).Select(i => ((UnityEngine.RectTransform)i.transform).anchoredPosition3D.y).ToArray();
            for (int i = 1; i < rows.Length; i++)
            {
                Assert.True(rows[i] < rows[i - 1]);
            }
            // LevelProperty[1] holds the cost of leaving level 1, the newbie's starting level.
            long cost = run.App.GameData.ZombieDic[101].LevelProperty[1].LevelUpCost;

            Press(run, newbie.LevelUpBttn);
            Assert.Equal(2, up.ZombieLevelDic[101]);
            Assert.Equal(1000000 - cost, up.Gold.Value);

            // Holding the button for a second repeats the level-up, so the level passes 10.
            run.Do("hold LevelUpBttn 1");
            Assert.True(up.ZombieLevelDic[101] > 10);

            UIFirmingZombieItem grown = GameRun.FindAll<UIFirmingZombieItem>().Single(i => i.ID == 105);
            // 100 becomes 101, and the new level grants a trait other than NoTrait.
            Press(run, grown.LevelUpBttn);
            Assert.Equal(101, up.ZombieLevelDic[105]);
            eTraitType trait = up.ZombieTraitDic[105];
            Assert.NotEqual(eTraitType.NoTrait, trait);

            long gems = up.Gem.Value;
            // A trait change costs TraitGemCostDic[1].GemCost and always gives a different trait.
            Press(run, grown.TraitChangeButton);
            Assert.NotEqual(trait, up.ZombieTraitDic[105]);
            Assert.Equal(gems - run.App.GameData.TraitGemCostDic[1].GemCost, up.Gem.Value);

            // Locked, the trait survives the change button; a second press unlocks it.
            Press(run, grown.TraitLockButton);
            Assert.True(up.ZombieTraitLockDic[105]);
            trait = up.ZombieTraitDic[105];
            Press(run, grown.TraitChangeButton);
            Assert.Equal(trait, up.ZombieTraitDic[105]);
            Press(run, grown.TraitLockButton);
            Assert.False(up.ZombieTraitLockDic[105]);
        }

        [Fact]
        public void ZombieResearchWithTooLittleGoldIsRefused()
        {
            // 5 gold cannot pay a level-up, so the level stays 1 and the gold 5.
            var run = Lobby(up => up.Gold.Value = 5);
            run.Do("click ResearchButton", "wait 1");
            Press(run, GameRun.FindAll<UIFirmingZombieItem>().Single(i => i.ID == 101).LevelUpBttn);
            Assert.Equal(1, run.App.UserProperty.ZombieLevelDic[101]);
            Assert.Equal(5, run.App.UserProperty.Gold.Value);
        }

        [Fact]
        public void BattleResearchPaysGoldOrCandyAndRaisesTheBattleValues()
        {
            var run = Lobby(up => { });
            UserProperty up = run.App.UserProperty;
            GameData data = run.App.GameData;
            run.Do("click ResearchButton", "wait 1", "click FBattleLevelUpButton", "wait 1");
            UIFirmingBattleItem[] items = Bind.FirmingBattleUI.Item;
            // Read before the press to prove it rises.
            float attack = data.BattleStatusDic[eBattleStatus.AtkPower];

            // Going from level 0 to 1 costs BattleFactorDic[0].Cost in gold.
            Press(run, items.Single(i => i.Itemtype == eBattleFirmType.AttackPowerGold).LevelUpBttn);
            Assert.Equal(1, up.BattleLevelDic[eBattleFirmType.AttackPowerGold]);
            Assert.Equal(1000000 - data.BattleFactorDic[0].Cost, up.Gold.Value);
            Assert.True(data.BattleStatusDic[eBattleStatus.AtkPower] > attack);

            // This item is paid in gems, at AutoAttackTimeDic[0].GemCost for level 0 to 1.
            Press(run, items.Single(i => i.Itemtype == eBattleFirmType.ReduceAutoAttackGem).LevelUpBttn);
            Assert.Equal(1, up.BattleLevelDic[eBattleFirmType.ReduceAutoAttackGem]);
            Assert.Equal(10000 - data.AutoAttackTimeDic[0].GemCost, up.Gem.Value);

            // With 1 gem the purchase is refused, with neither a level nor a gem lost.
            up.Gem.Value = 1;
            Press(run, items.Single(i => i.Itemtype == eBattleFirmType.CriticalChanceGem).LevelUpBttn);
            Assert.Equal(0, up.BattleLevelDic[eBattleFirmType.CriticalChanceGem]);
            Assert.Equal(1, up.Gem.Value);
        }

        [Fact]
        public void BattleResearchAtTheTopLevelIsRefundedWhenAppRefuses()
        {
            var run = Lobby(up => { });
            UserProperty up = run.App.UserProperty;
            // The last index of BattleFactorDic is the top level.
            int top = run.App.GameData.BattleFactorDic.Count - 1;
            up.BattleLevelDic[eBattleFirmType.AddGoldGold] = top;

            // At the top level App refuses the level-up and leaves it unchanged, while another
            // item at level 0 still goes up to 1.
            Assert.False(run.App.LevelUpAddMoney());
            Assert.Equal(top, up.BattleLevelDic[eBattleFirmType.AddGoldGold]);
            Assert.True(run.App.LevelUpCriticalChance());
            Assert.Equal(1, up.BattleLevelDic[eBattleFirmType.CriticalChanceGold]);
        }

        [Fact]
        public void ProductResearchRaisesTheInventoryAndUnlocksAutoProduction()
        {
            var run = Lobby(up => { });
            UserProperty up = run.App.UserProperty;
            GameData data = run.App.GameData;
            run.Do("click ResearchButton", "wait 1", "click FProductLevelUpButton", "wait 1");
            UIFirmingProductItem[] items = Bind.FirmingProductUI.Item;

            // Level 0 to 1 costs LobbyUpgradeDic[0].GemCost and sets the maximum from
            // LobbyUpgradeDic[1]; the counter shows it as "/" and the number.
            Press(run, items.Single(i => i.Itemtype == eProductFirmType.MaxZombieInven).LevelUpBttn);
            Assert.Equal(data.LobbyUpgradeDic[1].MaxCount, data.MaxZombieInvenCount);
            Assert.Equal("/" + data.MaxZombieInvenCount, Bind.MaxZombieCountText.text);
            Assert.Equal(10000 - data.LobbyUpgradeDic[0].GemCost, up.Gem.Value);

            Assert.False(Bind.AutoProductObj.activeSelf);
            // The auto production panel appears from level 1.
            Press(run, items.Single(i => i.Itemtype == eProductFirmType.AutoProductTime).LevelUpBttn);
            Assert.True(Bind.AutoProductObj.activeSelf);
            Assert.Equal(1, up.ProductLevelDic[eProductFirmType.AutoProductTime]);

            // 1 gem cannot pay, so MaxNewbieStack stays at 0.
            up.Gem.Value = 1;
            Press(run, items.Single(i => i.Itemtype == eProductFirmType.MaxNewbieStack).LevelUpBttn);
            Assert.Equal(0, up.ProductLevelDic[eProductFirmType.MaxNewbieStack]);
        }

        [Fact]
        public void InventoryLevel36ExtendsTheLobbyAndTheDeadlyMachineRaisesTheNewbie()
        {
            var run = Lobby(up =>
            {
                // Level 100 and an inventory already at 35 make the next press level 36; the 110
                // is the high-grade zombie the machine needs.
                up.AccountLevel = 100;
                up.ProductLevelDic[eProductFirmType.MaxZombieInven] = 35;
                up.AddZombie(110);
            });
            GameData data = run.App.GameData;
            run.Do("click ResearchButton", "wait 1", "click FProductLevelUpButton", "wait 1");
            UIFirmingProductItem[] items = Bind.FirmingProductUI.Item;
            Assert.False(data.IsAllowLobbyScroll);

            // Level 36 allows the lobby to scroll and shows the scroll guide.
            Press(run, items.Single(i => i.Itemtype == eProductFirmType.MaxZombieInven).LevelUpBttn);
            Assert.True(data.IsAllowLobbyScroll);
            Assert.True(Bind.VerScrollGuide.gameObject.activeSelf);

            // The upgrade turns the newbie into a 102 and gives a chance of higher grades.
            Press(run, items.Single(i => i.Itemtype == eProductFirmType.DeadlyMachineUpgrade).LevelUpBttn);
            Assert.Equal(102, data.NewbieID);
            Assert.True(data.HighGradeNewbieChance > 0f);
        }

        [Fact]
        public void OverloadIsPaidInCandyRunsItsTimeAndStartsTheCooldown()
        {
            var run = Lobby(up => { });
            UserProperty up = run.App.UserProperty;
            run.Do("click ResearchButton", "wait 1", "click FProductLevelUpButton", "wait 1");
            Press(run, Bind.FirmingProductUI.Item.Single(i => i.Itemtype == eProductFirmType.Overload).LevelUpBttn);
            // The overclock sound plays within the first 0.8 seconds of the overload.
            run.Do("wait 0.8");
            Assert.Contains(GameRun.FindAll<UnityEngine.AudioSource>(), a => a.isPlaying && a.clip != null && a.clip.name == "OverClock");
            run.Do("wait 1.2");

            Assert.Equal(10000 - run.App.GameData.OverloadGemCost, up.Gem.Value);
            Assert.True(CommonResources.IsInOverloadProcess);
            Assert.True(up.CoolTimeDic[eCoolTime.Overload] > run.App.CurrentTime);
            // During the overload the two 101s became one 102, and the 105 stayed.
            Assert.Equal(new[] { 102, 105 }, up.ZombieList.Select(z => z.ID).OrderBy(id => id).ToArray());

            // 300 seconds outlast the overload and end it.
            run.Do("wait 300");
            Assert.False(CommonResources.IsInOverloadProcess);
        }

        [Fact]
        public void InventionsArePickedForCandyAndSoldBack()
        {
            var run = Lobby(up => { });
            UserProperty up = run.App.UserProperty;
            int cost = run.App.GameData.InventionPickGemCost;
            // Taken before any invention is picked, to compare after selling.
            string before = Values(run);
            run.Do("click ResearchButton", "wait 1", "click InventionButton", "wait 1", "click AddInvention", "wait 1");

            // One pick puts exactly one invention at level 1.
            eInvention picked = up.InventionLevelDic.Single(kv => kv.Value == 1).Key;
            Assert.Equal(10000 - cost, up.Gem.Value);
            UIInventionItem item = GameRun.FindAll<UIInventionItem>().Single(i => i.Type == picked);
            Assert.Equal("1", item.Level.text);

            Assert.NotEqual(before, Values(run));
            Press(run, item.SellButton);
            run.Do("wait 1", "click SellPopup/Yes", "wait 1");
            Assert.Equal(0, up.InventionLevelDic[picked]);
            Assert.Equal(before, Values(run));
            // Selling refunds half the price with integer division: a price of 101 would give back
            // 50.
            Assert.Equal(10000 - cost + cost / 2, up.Gem.Value);

            // 10 gems cannot pay a pick, so every invention stays at level 0.
            up.Gem.Value = 10;
            run.Do("click AddInvention", "wait 1");
            Assert.All(up.InventionLevelDic.Values, level => Assert.Equal(0, level));
        }

        [Fact]
        public void DispatchSendsTheZombiesAndPaysWhenTheyReturn()
        {
            var run = Lobby(up => { });
            UserProperty up = run.App.UserProperty;
            // AutoPutBttn fills the slots and GoButton sends them.
            run.Do("click DispatchButton", "wait 1", "click AutoPutBttn", "click GoButton", "wait 1");

            Assert.True(up.Dispatch.IsDispatched);
            Assert.True(up.Dispatch.GoldReward > 0);
            Assert.All(run.App.GetCurrentZombies().Where(z => z.LobbyData.IsDispatched), z => Assert.False(z.gameObject.activeSelf));
            // The remaining time shows as hours, minutes and seconds with a leading zero below 10
            // hours.
            Assert.Matches(@"0\d:\d\d:\d\d", Bind.DispatchRemainTime.text);

            long reward = up.Dispatch.GoldReward;
            // Moving the finish two seconds ahead lets a four-second wait complete the dispatch.
            up.Dispatch.ScheduledFinishTime = run.App.CurrentTime.AddSeconds(2);
            run.Do("wait 4");
            Assert.False(up.Dispatch.IsDispatched);
            Assert.True(Bind.DispatchCompleteUI.gameObject.activeSelf);
            Assert.All(run.App.GetCurrentZombies(), z => Assert.True(z.gameObject.activeSelf));

            run.Do("click DispatchCompleteUI/BackgroundBttn", "wait 1");
            // At least the reward is added on top of the million gold the player started with.
            Assert.True(up.Gold.Value >= 1000000 + reward);
        }

        [Fact]
        public void ARunningDispatchCanBeCancelledWithoutReward()
        {
            // Level 20 opens two slots, as the next lines check.
            var run = Lobby(up => up.AccountLevel = 20);
            run.Do("click DispatchButton", "wait 1");
            Assert.True(Bind.DispatchUI.gameObject.activeSelf);
            Assert.Equal(2, Bind.DispatchUI.SlotButtons.Count(b => b.gameObject.activeInHierarchy));
            UserProperty up = run.App.UserProperty;
            run.Do("click AutoPutBttn", "click GoButton", "wait 1");
            run.Do("click DispatchButton", "wait 1", "click DispatchCancelUI/Yes", "wait 1");

            Assert.False(up.Dispatch.IsDispatched);
            Assert.All(up.ZombieList, z => Assert.False(z.IsDispatched));
            // Cancelling returns every zombie and pays nothing, so the gold is still 1000000.
            Assert.Equal(1000000, up.Gold.Value);
        }

        [Fact]
        public void ADispatchThatEndedWhileClosedIsSettledAtTheNextStart()
        {
            var run = Lobby(up => { });
            run.Do("click DispatchButton", "wait 1", "click AutoPutBttn", "click GoButton", "wait 1");
            // A finish three hours ago is already past when the game next starts.
            run.App.UserProperty.Dispatch.ScheduledFinishTime = run.App.CurrentTime.AddHours(-3);

            run = run.Restart();
            // The title is passed by hand, so the lobby opens straight on the saved dispatch.
            run.Do("wait 8", "click Scene_Title/StartButton", "wait 5");
            Assert.False(run.App.UserProperty.Dispatch.IsDispatched);
            Assert.True(Bind.DispatchCompleteUI.gameObject.activeSelf);
        }

        [Fact]
        public void StageListHasAButtonPerTenStagesLockedAboveTheClearedStage()
        {
            var run = Lobby(up => { });
            string screen = run.Do("click ToBattleButton", "wait 1", "screen");
            StageSelectorItem[] items = GameRun.FindAll<StageSelectorItem>();

            // The title covers 50 stages in buttons of ten, starting at 1, 11, 21, 31 and 41.
            Assert.Contains("SetTitle: Stage 1 - 50", screen);
            Assert.Equal(new[] { "1", "11", "21", "31", "41" }, items.Select(i => i.StageText.text).OrderBy(t => int.Parse(t)).ToArray());
            // With 25 cleared, 31 and 41 are locked while 21 stays open.
            Assert.All(items, i => Assert.Equal(int.Parse(i.StageText.text) > 25, i.LockIcon.activeSelf));
        }
    }
}
