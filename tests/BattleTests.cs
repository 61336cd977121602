// The battle: entering a stage, launching zombies, hits and kills, stage clear, bonuses, bosses, game over and leaving.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test goes through Battle, which edits the saved user of a fresh GameRun, restarts it,
    /// then clicks from the title through the lobby and stage select into a battle. Tests drive the
    /// game with run.Do commands such as wait, click, touch, key and screen. They read state from
    /// CommonResources and from the Scene_Battle that Scene looks up again on every read. WaitFor
    /// advances game time in half-second steps until a condition holds, and most tests end by
    /// asserting that the session logged no errors.
    /// </summary>
    public class BattleTests : GameTest
    {
        /// <summary>A player past the tutorial with the given zombies, in the battle of the n-th stage button (1, 11, 21 …).</summary>
        static GameRun Battle(int[] zombies, Action<UserProperty> setup = null, Action<GameData> data = null, int button = 1)
        {
            var run = new GameRun();
            // UserProperty is edited after eight seconds of game time and before Restart; every
            // later step uses the run that Restart returns.
            run.Do("wait 8");
            run.App.UserProperty.Tutorial = 250;
            foreach (int id in zombies)
            {
                run.App.UserProperty.AddZombie(id);
            }
            setup?.Invoke(run.App.UserProperty);
            run = run.Restart();
            run.Do("wait 8", "click Scene_Title/StartButton", "wait 5");
            // GameData is changed only after the title has been left and before a stage is chosen,
            // so status values such as a CriChance of 1 are already set when the battle starts.
            data?.Invoke(run.App.GameData);
            run.Do("click ToBattleButton", "wait 1", "click SelectButton#" + button, "wait 3");
            return run;
        }

        /// <summary>
        /// Looked up again on each read, so a test always sees the battle scene of the current run.
        /// </summary>
        static Scene_Battle Scene => GameRun.Find<Scene_Battle>();

        /// <summary>
        /// Counts every zombie whose state is anything but Spawn, so a zombie that has already hit
        /// or died still counts as launched.
        /// </summary>
        static int Launched => CommonResources.CurrentZombie.Count(z => z.CurrentState != ePawnState.Spawn);

        /// <summary>Runs until the condition holds, at most the given game time.</summary>
        static void WaitFor(GameRun run, Func<bool> done, int seconds = 60)
        {
            // Each step waits 0.5 s, so the default of 60 allows up to 120 steps; the final assert
            // fails the test when the condition still does not hold after them.
            for (int i = 0; i < seconds * 2 && !done(); i++)
            {
                run.Do("wait 0.5");
            }
            Assert.True(done());
        }

        [Fact]
        public void EnteringAStageOpensTheCurtainAndSpawnsItsMonsters()
        {
            var run = Battle(new[] { 101, 102 });

            Assert.IsType<BattlePage>(run.App.CurrentPage);
            Assert.Equal(eScene.Battle, run.App.CurrentScene);
            // The curtain object is inactive again once the stage has opened.
            Assert.False(Scene.CurtainFX.gameObject.activeSelf);
            // Stage 1 fields three of monster 1001, each at 40 HP, and both of the player's
            // zombies wait in CurrentZombie.
            Assert.Equal(new[] { 1001, 1001, 1001 }, CommonResources.CurrentMonsters.Select(m => m.MonsterID));
            Assert.All(CommonResources.CurrentMonsters, m => Assert.True(m.gameObject.activeSelf && m.CurrentHP == 40));
            Assert.Equal(2, CommonResources.CurrentZombie.Count);
            string screen = run.Do("screen");
            Assert.Contains("StageCount: 1", screen);
            Assert.Contains("touch  Monster1001(Clone)", screen);
            Assert.True(run.Session.Errors.Count == 0, string.Join("\n", run.Session.Errors));
        }

        [Fact]
        public void ZombiesLaunchByTouchAndTimerAndHitWithCriticals()
        {
            // A CriChance of 1 makes every zombie hit a critical, so the damage below can be
            // checked exactly.
            var run = Battle(new[] { 101, 101, 101 }, data: d => d.BattleStatusDic[eBattleStatus.CriChance] = 1f);

            run.Do("touch Zombie101(Clone)");
            Assert.Equal(1, Launched);
            Assert.Equal(ePawnState.Launch, CommonResources.CurrentZombie.First(z => z.CurrentState != ePawnState.Spawn).CurrentState);
            // The touch launched one zombie; after 3.2 s more the auto-attack timer launches a
            // second, and Launch_C counts both, touch and timer alike.
            run.Do("wait 3.2");
            Assert.Equal(2, Launched);
            Assert.Equal(2, run.App.UserProperty.AchievementStatusDic[eAchieveItem.Launch_C]);

            // Every hit is a critical: the attack power times the critical ratio (150 %).
            float critical = run.App.GetUserZombies()[0].AttackPower * 1.5f;
            WaitFor(run, () => CommonResources.CurrentMonsters.Any(m => m.CurrentHP < m.MaxHP));
            // All three zombies are 101, so one attack power serves for all. A monster hit once
            // shows MaxHP less one critical, one hit twice shows two, and a zombie whose
            // RemainAttCount fell below AttackCount has used an attack.
            Assert.Contains(CommonResources.CurrentMonsters, m => m.CurrentHP == m.MaxHP - critical || m.CurrentHP == m.MaxHP - 2 * critical);
            Assert.Contains(CommonResources.CurrentZombie, z => z.RemainAttCount < z.AttackCount);
            Assert.True(run.Session.Errors.Count == 0, string.Join("\n", run.Session.Errors));
        }

        [Fact]
        public void AutoAttackTurnsOffAndAllAttackLaunchesEveryZombie()
        {
            // A DeriveChance of 1 makes every launch bring a derived twin.
            var run = Battle(new[] { 101, 101, 101 }, data: d => d.BattleStatusDic[eBattleStatus.DeriveChance] = 1f);

            // With auto-attack off, four seconds, longer than the 3.2 s the timer needs, pass
            // without any launch, and the on image is hidden.
            run.Do("click OnOffButton", "wait 4");
            Assert.Equal(0, Launched);
            Assert.False(Scene.AutoAttackUI.OnImage.activeSelf);
            // Twin Launcher: the touch brings an extra zombie, with the derived trail, counted as a launch.
            run.Do("touch Zombie101(Clone)");
            Assert.Equal(new[] { false, true }, CommonResources.CurrentZombie.Where(z => z.CurrentState == ePawnState.Launch).Select(z => z.IsDerived).OrderBy(d => d));
            Assert.Equal(2, run.App.UserProperty.AchievementStatusDic[eAchieveItem.Launch_C]);
            // ExcuteButton launches every zombie still waiting, so all three have left Spawn.
            run.Do("click ExcuteButton");
            Assert.Equal(3, Launched);
        }

        [Fact]
        public void AHitMonsterFleesAndThenIdlesAtItsOwnAnimationSpeed()
        {
            var run = Battle(new[] { 101 });
            // Auto-attack is off, so no zombie hits this monster during the check.
            run.Do("click OnOffButton");
            Monster monster = CommonResources.CurrentMonsters.First();
            float speed = monster.Animator.speed;

            // Damage of 1 from a point below the monster sends it into Getaway; the speed read
            // before the hit is what its idle must return to.
            monster.SetDamage(1f, false, monster.transform.position + Vector3.down);
            Assert.Equal(ePawnState.Getaway, monster.CurrentState);
            // Up to 10 s of game time for the flight to end.
            WaitFor(run, () => monster.CurrentState != ePawnState.Getaway, 10);
            Assert.Equal(speed, monster.Animator.speed);
        }

        [Fact]
        public void AZombieWakingUpWhenTheStageClosesStaysClosed()
        {
            var run = Battle(new[] { 101, 101, 101 });
            Zombie zombie = null;
            // Polls every 0.1 s, for up to 30 s, until some zombie is caught in its Wakeup state.
            for (int i = 0; i < 300 && zombie == null; i++)
            {
                run.Do("wait 0.1");
                zombie = CommonResources.CurrentZombie.FirstOrDefault(z => z.CurrentState == ePawnState.Wakeup);
            }

            // Killing all monsters clears the stage while that zombie is still waking.
            CommonResources.MonsterAllKill();
            // Closed, then waiting in the next stage, also when its wake-up animation ends meanwhile.
            var states = new List<ePawnState>();
            // 15 samples 0.1 s apart cover 1.5 s. Distinct keeps the order in which states were
            // first seen, so the zombie must be in StageClose first, then Spawn, and in no other
            // state.
            for (int i = 0; i < 15; i++)
            {
                states.Add(zombie.CurrentState);
                run.Do("wait 0.1");
            }
            Assert.Equal(new[] { ePawnState.StageClose, ePawnState.Spawn }, states.Distinct());
        }

        [Fact]
        public void KilledMonstersPayGoldAndTheNextStageFollows()
        {
            // A DeathCandy of 1 makes every killed monster drop a candy.
            var run = Battle(new[] { 140, 140 }, data: d => d.BattleStatusDic[eBattleStatus.DeathCandy] = 1f);

            // Auto-attack is turned off, then ExcuteButton launches both zombies together.
            run.Do("click OnOffButton", "click ExcuteButton");
            WaitFor(run, () => Scene.StageCount.text == "2");
            // Three monsters of 4 gold each; the coins fly to the counter. Candy Pockets: a candy each.
            Assert.Equal(12, CommonResources.PopupGoldReward.Value);
            Assert.Equal(3, CommonResources.PopupGemReward.Value);
            // Clearing stage 1 raises MaxClearedStage to 2.
            Assert.Equal(2, run.App.UserProperty.MaxClearedStage);
            // The gold text is given up to 10 s to show the reward as formatted by Lang.Gold.
            WaitFor(run, () => Scene.GoldText.text == run.App.Lang.Gold(CommonResources.PopupGoldReward.Value), 10);
            Assert.False(Scene.CurtainFX.gameObject.activeSelf);
            Assert.True(run.Session.Errors.Count == 0, string.Join("\n", run.Session.Errors));
        }

        [Fact]
        public void TheBonusItemAndTheBonusCharacterPayWhenTouched()
        {
            // A BonusBoxPercent of 1 makes the bonus item appear on the stage.
            var run = Battle(new[] { 101 }, data: d => d.BattleStatusDic[eBattleStatus.BonusBoxPercent] = 1f);

            // Touching the bonus character pays gold or gems, and which one varies, so either
            // counter above zero passes.
            run.Do("click OnOffButton", "touch bossJo(Clone)");
            Assert.True(CommonResources.PopupGoldReward.Value > 0 || CommonResources.PopupGemReward.Value > 0);

            Assert.NotNull(GameRun.Find<StageBonusItem>());
            // A second later the box is touched, and it must be gone half a second after that.
            run.Do("wait 1", "touch stageItemBox(Clone)", "wait 0.5");
            Assert.Null(GameRun.Find<StageBonusItem>());
            // The box raises attack or speed by 1.5 times; the last case accepts a stage whose
            // monsters were all killed by the time of the check.
            Assert.True(CommonResources.StageItemBonusAttackRatio == 1.5f || CommonResources.StageItemBonusSpeedRatio == 1.5f
                || CommonResources.CurrentMonsters.Count == 0);
            Assert.True(run.Session.Errors.Count == 0, string.Join("\n", run.Session.Errors));
        }

        [Fact]
        public void ABonusItemSentOutAgainFliesOnlyItsNewPass()
        {
            var run = Battle(new[] { 101 }, data: d => d.BattleStatusDic[eBattleStatus.BonusBoxPercent] = 1f);
            run.Do("click OnOffButton");
            StageBonusItem item = GameRun.Find<StageBonusItem>();
            // A bare FXDestroySelf on a new GameObject serves as the effect passed to Initialize.
            var fx = new GameObject("fx").AddComponent<FXDestroySelf>();

            // Sent out as the battle does, picked mid-flight (a pick hides it), and sent out again. The seeds
            // set each pass's wait before it moves: 0.14 s, then 0.57 s.
            Vector3 start = Vector3.zero;
            foreach (int seed in new[] { 1, 2 })
            {
                // Deactivating the object stops the coroutines of its MonoBehaviours, as Unity
                // does on every deactivation; the object is then switched back on and enabled.
                item.gameObject.SetActive(false);
                item.gameObject.SetActive(true);
                item.IsEnable = true;
                UnityEngine.Random.InitState(seed);
                item.Initialize(fx, () => { }, eStageBonus.AttackUp);
                start = item.transform.position;
                // 0.4 s outlasts the first pass's 0.14 s wait but not the second's 0.57 s. After
                // the second loop the item must therefore still stand where Initialize put it,
                // unless the first pass were still moving it.
                run.Do("wait 0.4");
            }
            // The new pass still waits, and the one before is gone.
            Assert.Equal(start, item.transform.position);
        }

        [Fact]
        public void ABossStageWarnsAndItsKillShowsTheBossClearBanner()
        {
            // Button 5 is the fifth of 1, 11, 21 …, so the battle opens at stage 41.
            var run = Battle(new[] { 140, 140 }, up => up.MaxClearedStage = 50, button: 5);
            for (int stage = 42; stage <= 50; stage++)
            {
                // Each pass waits for the curtain to finish, kills the stage and waits for the
                // count to show the next stage, so the loop ends with stage 50 on screen.
                WaitFor(run, () => !Scene.CurtainFX.gameObject.activeSelf);
                CommonResources.MonsterAllKill();
                WaitFor(run, () => Scene.StageCount.text == stage.ToString());
            }
            Assert.True(CommonResources.isBossStage);
            WaitFor(run, () => run.Do("screen").Contains("AlertTextObj: Warning"), 3);
            // The boss stage fields only the boss, id 2001.
            Monster boss = CommonResources.CurrentMonsters.Single();
            Assert.Equal(2001, boss.MonsterID);
            WaitFor(run, () => run.Do("screen").Contains("AlertTextObj: MOTHER / SHIP"), 8);
            // ExcuteButton launches both zombies at the boss.
            run.Do("click ExcuteButton");
            WaitFor(run, () => run.Do("screen").Contains("bossClearObj: BOSS / CLEAR"));
            // The boss pays its gems as well.
            Assert.Equal(10, CommonResources.PopupGemReward.Value);
            WaitFor(run, () => Scene.StageCount.text == "51");
            Assert.True(run.Session.Errors.Count == 0, string.Join("\n", run.Session.Errors));
        }

        [Fact]
        public void SpentZombiesEndTheGameAndTheRewardsGoToTheLobby()
        {
            var run = Battle(new[] { 140 });
            long gold = run.App.UserProperty.Gold.Value;

            WaitFor(run, () => Scene.GameOverUI.gameObject.activeSelf);
            // The single zombie clears stage 1, three monsters at 4 gold for 12, before it is
            // spent, as the MaxClearedStage of 2 below also shows.
            Assert.Contains("GoldText: 12", run.Do("screen"));
            run.Do("click GameOverButton", "wait 4");

            Assert.IsType<LobbyPage>(run.App.CurrentPage);
            Assert.Equal(gold + 12, run.App.UserProperty.Gold.Value);
            Assert.Equal(12, run.App.UserProperty.HighestBattleReward);
            Assert.Equal(2, run.App.UserProperty.MaxClearedStage);
            // After Restart, the cleared stage and the best battle reward still read 2 and 12, so
            // both were saved.
            run = run.Restart();
            run.Do("wait 8");
            Assert.Equal(2, run.App.UserProperty.MaxClearedStage);
            Assert.Equal(12, run.App.UserProperty.HighestBattleReward);
        }

        [Fact]
        public void TheExitWindowPausesAndLeavesWithTheEarnings()
        {
            var run = Battle(new[] { 140, 140 });
            run.Do("click OnOffButton", "click ExcuteButton");
            WaitFor(run, () => Scene.StageCount.text == "2");

            // The exit window sets Time.timeScale to 0 while it is open; No closes it and restores
            // 1.
            string screen = run.Do("click ExitGameBttn", "screen");
            Assert.Contains("Content: Leave the battle? You keep the gold and candy earned so far.", screen);
            Assert.Equal(0f, Time.timeScale);
            run.Do("click No");
            Assert.False(Scene.ExitGameUI.gameObject.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // Escape opens and closes the window in turn.
            run.Do("key Escape");
            Assert.True(Scene.ExitGameUI.gameObject.activeSelf);
            run.Do("key Escape");
            Assert.False(Scene.ExitGameUI.gameObject.activeSelf);
            long gold = run.App.UserProperty.Gold.Value;
            // Yes leaves to the lobby and pays the 12 gold earned on stage 1.
            run.Do("key Escape", "click Yes", "wait 4");
            Assert.IsType<LobbyPage>(run.App.CurrentPage);
            Assert.Equal(gold + 12, run.App.UserProperty.Gold.Value);
            Assert.True(run.Session.Errors.Count == 0, string.Join("\n", run.Session.Errors));
        }

        [Fact]
        public void GoingToTheBackgroundPausesTheBattle()
        {
            var run = Battle(new[] { 101 });

            // Focus loss pauses game time, so the 4 s wait launches nothing. After wake-up, 3.2 s
            // brings the timer's first launch, as in the timer test.
            run.App.CurrentPage.OnApplicationFocusOut();
            Assert.Equal(0f, Time.timeScale);
            run.Do("wait 4");
            Assert.Equal(0, Launched);
            run.App.CurrentPage.OnApplicationWakeUp();
            Assert.Equal(1f, Time.timeScale);
            run.Do("wait 3.2");
            Assert.Equal(1, Launched);
        }
    }
}
