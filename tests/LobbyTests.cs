// The lobby: the player's zombies, making and merging them, the stack, auto work, gold and levels.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives the lobby through the host's commands and checks the outcome in the saved player
    /// data, the scene objects and the printed screen text. Each test builds its player through
    /// Lobby, so its setup edits data that is saved, reloaded on a restart and only then shown in
    /// the lobby. Two zombies of one name are addressed with a "#2" suffix on the second, and
    /// "wait" commands give timers and animations seconds to run.
    /// </summary>
    public class LobbyTests : GameTest
    {
        /// <summary>
        /// Passes no beforeTitle action, so nothing runs between the restart and the title screen.
        /// </summary>
        static GameRun Lobby(Action<UserProperty> setup, bool editor = false)
        {
            return GameRun.InLobby(setup, editor);
        }

        /// <summary>
        /// Sorted, with duplicates kept, so the order of ZombieList never matters and two 101s
        /// compare as {101, 101}.
        /// </summary>
        static int[] Ids(GameRun run)
        {
            return run.App.UserProperty.ZombieList.Select(z => z.ID).OrderBy(id => id).ToArray();
        }

        [Fact]
        public void LobbyOpensWithTheZombiesCountersAndMusic()
        {
            var run = Lobby(up => { up.AddZombie(101); up.AddZombie(102); up.Gem.Value = 56; });

            Assert.Equal(2, run.App.GetCurrentZombies().Count);
            Assert.All(run.App.GetCurrentZombies(), z => Assert.Equal(ePawnState.Lobby_Stroll, z.CurrentState));
            string screen = run.Do("screen");
            Assert.Contains("CurrentZomCountText: 2", screen);
            Assert.Contains("GemText: 56", screen);
            Assert.Contains("touch  Zombie102(Clone)", screen);
            Assert.Contains(GameRun.FindAll<AudioSource>(), a => a.isPlaying && a.clip != null && a.clip.name == "Lobby");
            Assert.Empty(run.Session.Errors);
        }

        [Fact]
        public void NewbieButtonMakesAZombieUntilTheStackIsEmpty()
        {
            var run = Lobby(up => up.NewbieStackCount = 1);
            run.Do("click NewbieButton");
            Assert.Equal(new[] { 101 }, Ids(run));
            Assert.Equal(0, run.App.UserProperty.NewbieStackCount);
            Assert.Equal(ePawnState.Lobby_Create, run.App.GetCurrentZombies()[0].CurrentState);
            // Four seconds let the creation state finish and hand over to strolling.
            run.Do("wait 4");
            Assert.Equal(ePawnState.Lobby_Stroll, run.App.GetCurrentZombies()[0].CurrentState);

            // With the stack at 0 the button makes nothing and its animator's "Empty" flag is
            // raised instead.
            run.App.UserProperty.NewbieStackCount = 0;
            run.Do("click NewbieButton");
            Assert.Single(run.App.UserProperty.ZombieList);
            Assert.True(GameRun.Find<Scene_Lobby>().NewbieButtonAni.GetBool("Empty"));
        }

        [Fact]
        public void NewbieButtonWithTheLobbyFullShowsTheSplash()
        {
            // Ten zombies fill the lobby, so the button is refused and the count stays at 10.
            var run = Lobby(up => { for (int i = 0; i < 10; i++) up.AddZombie(101); });
            Assert.Contains("The lobby is full!", run.Do("click NewbieButton", "screen"));
            Assert.Equal(10, run.App.UserProperty.ZombieList.Count);
        }

        [Fact]
        public void StackRefillsUpToItsMaximumAlsoForTheTimeAway()
        {
            var run = Lobby(up => up.NewbieStackCount = 0);
            run.Do("wait 6");
            // The range accepts 1 or 2 after six seconds, so the test does not depend on exactly
            // where a refill tick falls.
            Assert.InRange(run.App.UserProperty.NewbieStackCount, 1, 2);
            run.Do("wait 60");
            Assert.Equal(run.App.GameData.MaxZombieStackCount, run.App.UserProperty.NewbieStackCount);

            run.App.UserProperty.NewbieStackCount = 0;
            // "background 120" sends the game away for two minutes, and the time away alone
            // refills the stack to its maximum.
            Assert.Contains("CurrentStackText: " + run.App.GameData.MaxZombieStackCount, run.Do("background 120", "screen"));
        }

        [Fact]
        public void DraggingOntoTheSameGradeMergesPaysAndShowsTheNewZombie()
        {
            var run = Lobby(up => { up.AddZombie(101); up.AddZombie(101); up.AddZombie(103); up.Gold.Value = 1000; });
            run.Do("drag Zombie101(Clone) Zombie101(Clone)#2", "wait 2");
            Assert.Equal(new[] { 102, 103 }, Ids(run));
            // A merge costs 20 gold here: 1000 becomes 980.
            Assert.Equal(1000 - 20, run.App.UserProperty.Gold.Value);
            Assert.Equal(1, run.App.UserProperty.CompositeCount);
            Assert.True(GameRun.Find<Scene_Lobby>().NewZombieArriveUI.gameObject.activeSelf);
            // The 20 gems come from the merge, since the setup gives none.
            Assert.Equal(20, run.App.UserProperty.Gem.Value);
            Assert.Equal(1, run.App.UserProperty.ZombieMakeCountDic[102]);

            // Closing the window first lets the drag reach the lobby; 102 onto 103 are different
            // grades, so the IDs stay as they are.
            run.Do("click NewZombieArriveUI/Background", "drag Zombie102(Clone) Zombie103(Clone)");
            Assert.Equal(new[] { 102, 103 }, Ids(run));
        }

        [Fact]
        public void NewZombieWindowClosedByTheBackKeyLeavesNoClickBehind()
        {
            // Four 101s allow two 101 merges, and 100000 gold covers every merge in the test.
            var run = Lobby(up => { for (int i = 0; i < 4; i++) up.AddZombie(101); up.Gold.Value = 100000; });
            UINewZombieArrive window = GameRun.Find<Scene_Lobby>().NewZombieArriveUI;
            // Escape closes the first new-zombie window.
            run.Do("drag Zombie101(Clone) Zombie101(Clone)#2", "wait 2", "key Escape", "wait 1");
            Assert.False(window.gameObject.activeSelf);

            // The second 101 merge adds another 102, and merging the two 102s shows the window
            // again.
            run.Do("drag Zombie101(Clone) Zombie101(Clone)#2", "wait 2", "drag Zombie102(Clone) Zombie102(Clone)#2", "wait 2");
            Assert.True(window.gameObject.activeSelf);
            run.Do("click NewZombieArriveUI/Background", "wait 1");
            Assert.False(window.gameObject.activeSelf);
            // Closing by click must also take the window's back-key entry off the list, or a later
            // Escape would act on a closed window.
            Assert.Empty(run.App.BackKeyExecute);
            Assert.Empty(run.Session.Errors);
        }

        [Fact]
        public void MergeWithoutEnoughGoldIsRefused()
        {
            // 10 gold is below the 20 a merge costs, so both zombies and the gold stay.
            var run = Lobby(up => { up.AddZombie(101); up.AddZombie(101); up.Gold.Value = 10; });
            string screen = run.Do("drag Zombie101(Clone) Zombie101(Clone)#2", "screen");
            Assert.Contains("Not enough gold to merge.", screen);
            Assert.Equal(new[] { 101, 101 }, Ids(run));
            Assert.Equal(10, run.App.UserProperty.Gold.Value);
        }

        [Fact]
        public void HoldingLocksAndUnlocksAndALockedZombieDoesNotMerge()
        {
            var run = Lobby(up => { up.AddZombie(101); up.AddZombie(101); up.Gold.Value = 1000; });
            // A hold of 1.2 seconds locks a zombie without taking it out of strolling.
            run.Do("hold Zombie101(Clone) 1.2");
            Zombie locked = run.App.GetCurrentZombies().Single(z => z.LobbyData.IsLock);
            Assert.Equal(ePawnState.Lobby_Stroll, locked.CurrentState);

            // 0.5 seconds is too short to toggle the lock; 1.2 seconds unlocks it again.
            run.Do("hold Zombie101(Clone) 0.5");
            Assert.True(locked.LobbyData.IsLock);
            run.Do("hold Zombie101(Clone) 1.2");
            Assert.False(locked.LobbyData.IsLock);

            // The first hold locks again, and dragging the other 101 onto the locked one leaves
            // both in place.
            run.Do("hold Zombie101(Clone) 1.2", "drag Zombie101(Clone)#2 Zombie101(Clone)");
            Assert.True(locked.LobbyData.IsLock);
            Assert.Equal(new[] { 101, 101 }, Ids(run));
        }

        [Fact]
        public void AutoProduceAndAutoMergeRunAndTheirTogglesPauseThem()
        {
            // Level 1 of both auto upgrades turns them on; the stack of 5 feeds auto production
            // and the gold pays for auto merges.
            var run = Lobby(up =>
            {
                up.ProductLevelDic[eProductFirmType.AutoProductTime] = 1;
                up.ProductLevelDic[eProductFirmType.AutoCompositeTime] = 1;
                up.AddZombie(101);
                up.AddZombie(101);
                up.NewbieStackCount = 5;
                up.Gold.Value = 1000;
            });
            run.Do("wait 31");
            // After 31 seconds one zombie has been made: 2 became 3.
            Assert.Equal(3, run.App.UserProperty.ZombieList.Count);
            run.Do("wait 30");
            Assert.Contains(102, Ids(run));
            // The count is still 3 and one zombie is now a 102.
            Assert.Equal(3, run.App.UserProperty.ZombieList.Count);

            // With both toggles paused, 70 seconds pass with no change to the 3 zombies.
            run.Do("click ButtonAutoToggle", "click ButtonAutoCompositeToggle", "wait 70");
            Assert.True(run.App.UserProperty.PauseAutoProduct);
            Assert.True(run.App.UserProperty.PauseAutoComposite);
            Assert.Equal(3, run.App.UserProperty.ZombieList.Count);
        }

        [Fact]
        public void StandInLineButtonLinesTheZombiesUpHighestFirst()
        {
            var run = Lobby(up =>
            {
                // Inventory level 10 leaves room for a 104 next to a 101.
                up.ProductLevelDic[eProductFirmType.MaxZombieInven] = 10;
                up.AddZombie(101);
                up.AddZombie(104);
            });
            run.Do("wait 20", "click StandInLineButton");
            Vector3 first = run.App.GetCurrentZombies().Single(z => z.ZombieID == 104).transform.position;
            Vector3 second = run.App.GetCurrentZombies().Single(z => z.ZombieID == 101).transform.position;
            // The line starts at x = -2.325, just below the lobby fence's top (w - 0.075), highest
            // grade first.
            Assert.Equal(-2.325f, first.x, 3);
            Assert.Equal(CommonResources.LobbyFence.w - 0.075f, first.y, 3);
            // Each next place is 1.1625 further right: -2.325 + 1.1625 = -1.1625 for the 101.
            Assert.Equal(-2.325f + 1.1625f, second.x, 3);
        }

        [Fact]
        public void SpendingGoldGivesExperienceAndALevelUpPaysItsRewards()
        {
            // 1.9 experience needs only a little more, and spending the 20 gold of one merge
            // reaches level 1.
            var run = Lobby(up => { up.AddZombie(101); up.AddZombie(101); up.Gold.Value = 1000; up.EXP = 1.9; });
            run.Do("drag Zombie101(Clone) Zombie101(Clone)#2", "wait 2");

            UserProperty data = run.App.UserProperty;
            Assert.Equal(1, data.AccountLevel);
            Assert.True(GameRun.Find<Scene_Lobby>().AccountLevelUpUI.gameObject.activeSelf);
            // 1000 - 20 for the merge + 500 level reward = 1480.
            Assert.Equal(1000 - 20 + 500, data.Gold.Value);
            // 20 gems from the merge + 10 from the level reward = 30.
            Assert.Equal(20 + 10, data.Gem.Value);
        }

        [Fact]
        public void BackKeyWithNothingOpenAsksToQuit()
        {
            var run = Lobby(up => { });
            Assert.Contains("Do you want to quit the game?", run.Do("key Escape", "screen"));
        }

        [Fact]
        public void EditorHotkeysDoWhatTheySay()
        {
            // In editor mode the keys together raise the level to 1, add 50,000,000 plus the 500
            // level reward to gold, leave gems at 10,000 plus the 10 level reward, and set the
            // cleared stage to 51.
            var run = Lobby(up => { }, editor: true);
            UserProperty data = run.App.UserProperty;
            long gold = data.Gold.Value;
            run.Do("key L", "key Alpha1", "key Alpha2", "key S", "wait 1");
            Assert.Equal(1, data.AccountLevel);
            Assert.Equal(gold + 50000000 + 500, data.Gold.Value);
            Assert.Equal(10000 + 10, data.Gem.Value);
            Assert.Equal(51, data.MaxClearedStage);

            // CloseBttn closes the level-up window before O puts the overload cooldown at or
            // before now.
            run.Do("click CloseBttn", "key O", "wait 1");
            Assert.True(data.CoolTimeDic[eCoolTime.Overload] <= run.App.CurrentTime);
            Assert.Contains("Rate the Game", run.Do("key P", "wait 0.1", "screen"));
        }
    }
}
