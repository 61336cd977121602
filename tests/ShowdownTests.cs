// The showdown: its button past stage 50, picking one, winning it, and its mask until it opens again.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Builds a lobby run through Lobby, drives its controls with scripted Do commands, and reads
    /// the scene objects that GameRun.Find returns. Lobby fills in a UserProperty before the lobby
    /// shows: cleared stage 51, kill counts, two zombies, and a ShowdownClose cool time 30 minutes
    /// ahead. WaitFor polls in half-second game waits until a condition holds. The long test plays
    /// stages 101 to 110 and checks each stage's monsters against ShowdownDic. It then checks the
    /// clear date, the countdown and the masks, and finally shifts the stored times back by
    /// ShowdownCoolTime so the window can be seen reopened without waiting.
    /// </summary>
    public class ShowdownTests : GameTest
    {
        /// <summary>A player past stage 50 who has met the first showdown creature, with the showdown open.</summary>
        static GameRun Lobby(Action<UserProperty> setup = null)
        {
            return GameRun.InLobby(up =>
            {
                up.MaxClearedStage = 51;
                up.MonsterKillCountDic[2001] = 1;
                up.AddZombie(140);
                up.AddZombie(140);
                up.CoolTimeDic[eCoolTime.ShowdownClose] = DateTime.Now.AddMinutes(30);
                // The caller's setup runs after the defaults, so it can override them; the
                // hidden-button test sets MaxClearedStage back to 50 this way.
                setup?.Invoke(up);
            });
        }

        /// <summary>
        /// Each read is a fresh lookup, so after a scene load these properties see the new scene's
        /// object rather than a stale one.
        /// </summary>
        static Scene_Lobby LobbyBind => GameRun.Find<Scene_Lobby>();

        /// <summary>
        /// This can be null when no battle scene is loaded, which is why WaitFor's message reads it
        /// through the null-conditional operator.
        /// </summary>
        static Scene_Battle Scene => GameRun.Find<Scene_Battle>();

        static void WaitFor(GameRun run, Func<bool> done, int seconds = 60)
        {
            // Each pass is half a second, so seconds = 20 allows up to 40 waits; the loop stops as
            // soon as done returns true.
            for (int i = 0; i < seconds * 2 && !done(); i++)
            {
                run.Do("wait 0.5");
            }
            // done is checked once more after the loop, so a timeout fails with the stage text,
            // the current page and every session error.
            Assert.True(done(), Scene?.StageCount.text + " " + run.App.CurrentPage + " " + string.Join("\n", run.Session.Errors));
        }

        [Fact]
        public void AWonShowdownRecordsItsDateShowsTheCompleteWindowAndIsMaskedUntilItOpensAgain()
        {
            var run = Lobby(up => up.MonsterKillCountDic[2002] = 1);
            UserProperty up = run.App.UserProperty;
            Assert.True(LobbyBind.ShowdownButton.gameObject.activeSelf);
            Assert.False(LobbyBind.ShowdownButton.ClosedMask.activeSelf);

            // The first BaseItem in the window is the one played; the clear date later read under
            // key 101 shows which stage it starts at.
            run.Do("click ShowdownButton/Button", "wait 1", "click ShowdownWindow/BaseItem/Button", "wait 3", "click OnOffButton");
            Assert.IsType<ShowdownPage>(run.App.CurrentPage);
            Assert.True(CommonResources.IsShowdownStage);
            Assert.Same(Scene.StandChanger.Showdown, Scene.StandChanger.SprRenderer.sprite);
            for (int stage = 101; stage <= 110; stage++)
            {
                // The lambda captures the loop variable, but WaitFor finishes inside the same
                // iteration, so it always compares against the current stage.
                WaitFor(run, () => Scene.StageCount.text == stage.ToString(), 20);
                Assert.Equal(run.App.GameData.ShowdownDic[stage].MonsterList, CommonResources.CurrentMonsters.Select(m => m.MonsterID).ToList());
                // Each boss alert's texts slide apart at the alert's speed, and are put back at its end (they start at the
                // alert's own place).
                UIBossAlert alert = Scene.BossAlert;
                WaitFor(run, () => alert.gameObject.activeSelf, 20);
                float x = alert.AlertTopTextObj.transform.position.x;
                run.Do("wait 0.5");
                // After half a second the top text must have moved left by TextSlideSpeed * 0.5,
                // to three decimal places; at a speed of 4 that is 2 units.
                Assert.Equal(x - alert.TextSlideSpeed * 0.5f, alert.AlertTopTextObj.transform.position.x, 3);
                // Both the curtain and the alert must be off before the end positions are
                // compared.
                WaitFor(run, () => !Scene.CurtainFX.gameObject.activeSelf && !alert.gameObject.activeSelf, 20);
                run.Do("wait 0.1");
                Assert.Equal(alert.transform.position, alert.AlertTopTextObj.transform.position);
                Assert.Equal(alert.transform.position, alert.AlertBottomTextObj.transform.position);
                // Killing every monster ends the stage, so the next pass waits for stage + 1;
                // after 110 the complete window appears instead.
                CommonResources.MonsterAllKill();
            }
            WaitFor(run, () => Scene.ShowdownCompleteUI.gameObject.activeSelf);
            Assert.False(Scene.GameOverUI.gameObject.activeSelf);
            // A countdown of 5 is why the wait of 6 below is enough to land back in the lobby.
            Assert.Contains("CountdownTxt: 5", run.Do("screen"));
            // The clear date is measured against the App's clock, not the system clock.
            Assert.True((run.App.CurrentTime - up.ShowdownClearDateDic[101]).TotalSeconds < 60);
            // Clearing the showdown leaves normal stage progress unchanged at 51.
            Assert.Equal(51, up.MaxClearedStage);
            run.Do("wait 6");
            Assert.IsType<LobbyPage>(run.App.CurrentPage);

            // The cleared one is masked; the other stays open.
            run.Do("wait 1", "click ShowdownButton/Button", "wait 1");
            var items = LobbyBind.ShowdownWindow.Items;
            Assert.True(items.Single(i => i.StartStageID == 101).ClearMask.activeSelf);
            Assert.False(items.Single(i => i.StartStageID == 111).ClearMask.activeSelf);

            // A cool time later the showdown opens again, unmasked.
            TimeSpan later = run.App.GameData.ShowdownCoolTime;
            // Subtracting one cool time from both stored times acts like letting it pass.
            up.ShowdownClearDateDic[101] -= later;
            up.CoolTimeDic[eCoolTime.ShowdownClose] -= later;
            run.Do("click ShowdownWindow/BackgroundBttn", "wait 3", "click ShowdownButton/Button", "wait 1");
            Assert.False(LobbyBind.ShowdownButton.ClosedMask.activeSelf);
            Assert.False(items.Single(i => i.StartStageID == 101).ClearMask.activeSelf);
            Assert.True(run.Session.Errors.Count == 0, string.Join("\n", run.Session.Errors));
        }

        [Fact]
        public void TheButtonStaysHiddenUpToStageFifty()
        {
            var run = Lobby(up => up.MaxClearedStage = 50);
            Assert.False(LobbyBind.ShowdownButton.gameObject.activeSelf);
        }

        [Fact]
        public void LeavingThroughTheShowdownExitWindowRecordsNoClear()
        {
            var run = Lobby();
            // The exit button inside a showdown opens the showdown's own exit window, not the
            // normal one.
            run.Do("click ShowdownButton/Button", "wait 1", "click ShowdownWindow/BaseItem/Button", "wait 3", "click ExitGameBttn");
            Assert.True(Scene.ShowdownExitGameUI.gameObject.activeSelf);
            Assert.False(Scene.ExitGameUI.gameObject.activeSelf);
            run.Do("click ShowdownExitGameUI/Yes", "wait 4");
            Assert.IsType<LobbyPage>(run.App.CurrentPage);
            // No clear was written, so the stored date stays before the button's open time.
            Assert.True(run.App.UserProperty.ShowdownClearDateDic[101] < LobbyBind.ShowdownButton.OpenTime);
        }
    }
}
