// The battle: entering a stage, launching zombies, hits and kills, stage clear, bosses, game over and leaving.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class BattleTests : GameTest
    {
        readonly ITestOutputHelper log;
        public BattleTests(ITestOutputHelper log) { this.log = log; }

        /// <summary>A player past the tutorial with the given zombies, in the battle of the first stage.</summary>
        static GameRun Battle(Action<UserProperty> setup, params int[] zombies)
        {
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.Tutorial = 250;
            foreach (int id in zombies)
            {
                run.App.UserProperty.AddZombie(id);
            }
            setup(run.App.UserProperty);
            run = run.Restart();
            run.Do("wait 8", "click Scene_Title/StartButton", "wait 5", "click ToBattleButton", "wait 1", "click SelectButton", "wait 3");
            return run;
        }

        [Fact]
        public void Explore()
        {
            var run = Battle(up => { }, 101, 102, 103, 104, 105, 106);
            int loots = 0, deaths = 0; long sum = 0;
            CommonResources.OnAddGold.Subscribe(g => { loots++; sum += g; log.WriteLine("loot " + g + " t=" + Time.time); });
            for (int k = 0; k < 12; k++)
            {
                string scr = run.Do("wait 5", "screen");
                log.WriteLine(k + ": " + string.Join(" | ", scr.Split('\n').Where(l => l.StartsWith("text") || l.Contains("Yes") || l.Contains("GameOver"))));
                log.WriteLine("  Z " + string.Join(", ", CommonResources.CurrentZombie.Select(z => z.ZombieID + ":" + z.CurrentState + ":" + z.RemainAttCount)));
                log.WriteLine("  M " + string.Join(", ", CommonResources.CurrentMonsters.Select(m => m.MonsterID + ":" + m.CurrentState + ":" + m.CurrentHP)));
            }
            log.WriteLine(string.Join("\n", run.Session.Errors));
            log.WriteLine("loots " + loots + " sum " + sum + " popup " + CommonResources.PopupGoldReward.Value);
            log.WriteLine("gold " + run.App.UserProperty.Gold.Value + " max " + run.App.UserProperty.MaxClearedStage);
        }
    }
}
