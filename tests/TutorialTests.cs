// The tutorial: a new player is led through the lobby, step by step, into the battle; later steps
// come with account level-ups.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives the tutorial by pressing the Dummy target, which stands in for the control being
    /// taught. Until runs the given commands, then waits until the tutorial text equals a Lang
    /// word, so each step is reached before the next press. UserProperty.Tutorial holds the saved
    /// step and is checked at each stage the test reaches (-1, 10, 20, 30, 40, 100, 110, then 120
    /// and 210). OneMergeShort fills in a step, level, EXP, two zombies and gold, restarts, and
    /// merges the two zombies to trigger a level-up. The last test follows the tutorials that come
    /// after that level-up.
    /// </summary>
    public class TutorialTests : GameTest
    {
        // The look-alike of the control the tutorial points at, shown above its dim panel.
        const string Dummy = "click Tutorial(Clone)/Target";

        /// <summary>Runs frames until the tutorial's text is the word, and returns the screen.</summary>
        static string Until(GameRun run, int word, params string[] first)
        {
            // The given commands run once, before polling starts.
            run.Do(first);
            // The tutorial text is expected as the word followed by an empty, fully transparent
            // color tag, and the comparison is exact.
            string text = run.App.Lang.Word(word) + "<color=#00000000></color>";
            // There are at most 60 half-second waits, so a step gets 30 seconds to appear.
            for (int i = 0; i < 60 && run.App.Tutorial.Text.text != text; i++)
            {
                run.Do("wait 0.5");
            }
            Assert.Equal(text, run.App.Tutorial.Text.text);
            return run.Do("screen");
        }

        static bool Locked(GameRun run) => run.App.GetCurrentZombies().Any(z => z.LobbyData.IsLock);

        [Fact]
        public void ANewPlayerMakesMergesLocksResearchesAndEntersTheBattle()
        {
            var run = new GameRun();
            run.Do("wait 8", "click Scene_Title/StartButton");
            Until(run, 70000100, "wait 1");
            // The stored step stays -1 until the first step is saved.
            Assert.Equal(-1, run.App.UserProperty.Tutorial);
            Until(run, 70000200);
            Assert.Equal(10, run.App.UserProperty.Tutorial);
            Assert.True(run.App.Tutorial.Text.gameObject.activeSelf);

            Until(run, 70000201, Dummy);
            Until(run, 70000201, Dummy, "wait 2");
            Until(run, 70000203, Dummy);
            Assert.Equal(3, run.App.GetCurrentZombies().Count);
            Assert.False(GameRun.Find<Scene_Lobby>().ResearchButton.gameObject.activeSelf);

            // The #2 suffix picks the second object with that name, so one zombie is dragged onto
            // its twin.
            run.Do("drag Zombie101(Clone) Zombie101(Clone)#2", "wait 2");
            Assert.True(GameRun.Find<Scene_Lobby>().NewZombieArriveUI.gameObject.activeSelf);
            Until(run, 70000204, "click NewZombieArriveUI/Background");
            Assert.Equal(20, run.App.UserProperty.Tutorial);

            Until(run, 70000205);
            // Holding for 1.2 seconds locks the zombie.
            run.Do("hold Zombie101(Clone) 1.2");
            Assert.True(Locked(run));
            Until(run, 70000207);
            Assert.Equal(30, run.App.UserProperty.Tutorial);
            Zombie locked = run.App.GetCurrentZombies().Single(z => z.LobbyData.IsLock);
            // This builds a #n suffix from the locked zombie's position among same-named zombies;
            // if it is the third Zombie101(Clone), IndexOf gives 2 and the target is #3.
            run.Do("hold " + locked.name + "#" + (run.App.GetCurrentZombies().Where(z => z.name == locked.name).ToList().IndexOf(locked) + 1) + " 1.2");
            Assert.False(Locked(run));

            Until(run, 70000300);
            Until(run, 70000301, "wait 1", Dummy);
            Assert.True(GameRun.Find<Scene_Lobby>().ResearchButton.gameObject.activeSelf);
            Assert.True(GameRun.Find<Scene_Lobby>().FirmingZombieUI.gameObject.activeSelf);
            Until(run, 70000201, Dummy);
            Until(run, 70000303, Dummy);
            Assert.Equal(3, run.App.UserProperty.ZombieLevelDic[101]);
            Until(run, 70000304, Dummy);
            Assert.Equal(40, run.App.UserProperty.Tutorial);
            Assert.False(GameRun.Find<Scene_Lobby>().SubResearchButtonParent.activeSelf);

            // Eight Dummy presses follow; by the next step the lobby holds seven zombies.
            for (int i = 0; i < 8; i++)
            {
                run.Do(Dummy);
            }
            Until(run, 70000305);
            Assert.Equal(7, run.App.GetCurrentZombies().Count);
            run.Do("wait 3", Dummy);
            Assert.Equal(100, run.App.UserProperty.Tutorial);
            Until(run, 70000306);
            Assert.True(GameRun.Find<Scene_Lobby>().StageSelectUI.gameObject.activeSelf);
            run.Do(Dummy);
            // The last press requests stage 1.
            Assert.Equal(1, run.App.GameData.RequestStartStage);

            Until(run, 70000404, "wait 3");
            Assert.IsType<BattlePage>(run.App.CurrentPage);
            // Touches stay blocked in battle until the stored step reaches 110.
            Assert.True(run.App.TouchBlockInBattle);
            run.Do("wait 4");
            Assert.Equal(110, run.App.UserProperty.Tutorial);
            Assert.False(run.App.TouchBlockInBattle);
            // Once the tutorial is over, the back key opens the battle's exit window.
            run.Do("wait 2", "key Escape");
            Assert.True(GameRun.Find<Scene_Battle>().ExitGameUI.gameObject.activeSelf);
        }

        [Fact]
        public void ASavedStepResumesThere()
        {
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.Tutorial = 30;
            run = run.Restart();
            run.Do("wait 8", "click Scene_Title/StartButton");
            Until(run, 70000300, "wait 1");
            Assert.Equal(30, run.App.UserProperty.Tutorial);
        }

        /// <summary>A player at the tutorial step and account level given, in the lobby, one merge short of the next level.</summary>
        static GameRun OneMergeShort(int step, int level, double exp)
        {
            var run = new GameRun();
            run.Do("wait 8");
            var up = run.App.UserProperty;
            up.Tutorial = step;
            up.AccountLevel = level;
            up.EXP = exp;
            up.AddZombie(101);
            up.AddZombie(101);
            up.Gold.Value = 1000;
            run = run.Restart();
            run.Do("wait 8", "click Scene_Title/StartButton", "wait 5", "drag Zombie101(Clone) Zombie101(Clone)#2", "wait 2");
            // Fails setup unless the single merge raised the account level by exactly one.
            Assert.Equal(level + 1, run.App.UserProperty.AccountLevel);
            return run;
        }

        [Fact]
        public void LevelUpsTeachProductResearchThenDispatchToTheEnd()
        {
            // Starts at step 110, level 0 and 1.9 EXP, so one merge brings level 1.
            var run = OneMergeShort(110, 0, 1.9);
            Until(run, 70000601, "click AccountLevelUpUI/CloseBttn");
            Until(run, 70000602, Dummy, "wait 1", Dummy);
            Assert.True(GameRun.Find<Scene_Lobby>().FirmingProductUI.gameObject.activeSelf);
            Until(run, 70000604);
            run.Do("wait 3");
            Assert.Equal(120, run.App.UserProperty.Tutorial);

            // A second player at step 120 and level 9 is one merge from level 10.
            run = OneMergeShort(120, 9, 42.9);
            Until(run, 70000700, "click AccountLevelUpUI/CloseBttn");
            // The dummy's press goes on to the real dispatch button.
            Until(run, 70000701, Dummy);
            Until(run, 70000707);
            run.Do("wait 4");
            Assert.Equal(210, run.App.UserProperty.Tutorial);
            // When step 210 is reached, the tutorial's Back object is hidden.
            Assert.False(run.App.Tutorial.Back.gameObject.activeSelf);
        }
    }
}
