// The boss stages 60–140: the warning, each boss's specials and phases, its defeat and the boss-clear banner.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test enters a boss stage through BossStage, which gives a fresh run twenty zombies of
    /// id 105, restarts it, goes to stage select and sets GameData.RequestStartStage before the
    /// battle loads. Hittable picks the boss form a zombie can reach. Hit deals a chosen share of
    /// that boss's MaxHP through SetDamage as if from a zombie, so tests can drive a boss through
    /// its phases without waiting for real collisions. Every wait is bounded by a count of steps,
    /// and a stage counts as cleared once StageCount moves on.
    /// </summary>
    public class BossTests : GameTest
    {
        /// <summary>A player past the tutorial with twenty weak zombies, in the battle of the given stage.</summary>
        static GameRun BossStage(int stage, Action<UserProperty> setup = null)
        {
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.Tutorial = 250;
            for (int i = 0; i < 20; i++)
            {
                run.App.UserProperty.AddZombie(105);
            }
            setup?.Invoke(run.App.UserProperty);
            run = run.Restart();
            run.Do("wait 8", "click Scene_Title/StartButton", "wait 5", "click ToBattleButton", "wait 1", "click SelectButton#1");
            // As the stage list does for its rows.
            run.App.GameData.RequestStartStage = stage;
            run.Do("wait 3");
            return run;
        }

        static Scene_Battle Scene => GameRun.Find<Scene_Battle>();

        /// <summary>The boss form a zombie can reach now: on the field, alive, its collider on.</summary>
        static Monster Hittable => CommonResources.CurrentMonsters.FirstOrDefault(m => CommonResources.IsBossID(m.MonsterID)
            && m.gameObject.activeInHierarchy && m.CurrentState != ePawnState.Death
            && m.GetComponent<UnityEngine.Collider2D>().enabled && m.transform.position.y < CommonResources.PlayFence.w);

        /// <summary>A zombie's hit of the given part of the boss's HP, as a zombie running into it deals it.</summary>
        static Monster Hit(Zombie by = null, float part = 0.13f)
        {
            // Hittable is null when no boss form can be reached; then no damage is dealt and null
            // is returned, which callers treat as a hit that did not land.
            Monster boss = Hittable;
            by = by ?? CommonResources.CurrentZombie.FirstOrDefault(z => z.CurrentState != ePawnState.Death);
            // The damage is a share of MaxHP: the default 0.13 on a 1000-HP boss deals 130, so
            // eight such hits would empty it if nothing blocked them. The source point below the
            // boss stands for a zombie arriving from below.
            boss?.SetDamage(boss.MaxHP * part, false, boss.transform.position + UnityEngine.Vector3.down, by);
            return boss;
        }

        [Theory]
        [InlineData(60, "HEAD / HUNTER", typeof(BossHeadhunter), "")]
        [InlineData(70, "PHANTOM / SHIP", typeof(BossPhantomShip), "3031")]
        [InlineData(80, "Dr.Chicken", typeof(BossDrChicken), "3041 3042 3043 3044 3045 3046")]
        [InlineData(90, "REDHOOD", typeof(BossRedHood), "")]
        [InlineData(100, "RADIOWAVE", typeof(BossRadiowaveTV), "3061")]
        [InlineData(110, "NIGHTMARE", typeof(BossNightmareBurn), "1031 3071")]
        [InlineData(120, "SEIMEI", typeof(BossSeimei), "3081")]
        [InlineData(130, "PRINCE", typeof(BossPrince), "1041")]
        [InlineData(140, "DUST / FLOWER", typeof(BossDustFlower), "3101")]
        public void EachBossWarnsBringsItsOwnMonstersAndItsDefeatShowsTheBanner(int stage, string name, Type type, string others)
        {
            var run = BossStage(stage);
            Assert.Contains("AlertTextObj: Warning", run.Do("screen"));
            string screen = "";
            // Up to 16 half-second waits, 8 s in all, for the boss's name to follow the warning.
            for (int i = 0; i < 16 && !screen.Contains("AlertTextObj: " + name); i++)
            {
                screen = run.Do("wait 0.5", "screen");
            }
            Assert.Contains("AlertTextObj: " + name, screen);
            Monster boss = CommonResources.CurrentMonsters.First(m => CommonResources.IsBossID(m.MonsterID));
            Assert.IsType(type, boss);

            // The fences, summons and second forms it brings, as its hits come in.
            run.Do("wait 4");
            var seen = new SortedSet<int>();
            bool banner = false;
            // Up to 200 rounds of one hit plus 0.5 s each, ending as soon as StageCount moves on.
            for (int i = 0; i < 200 && Scene.StageCount.text == stage.ToString(); i++)
            {
                // SortedSet keeps the ids unique and ascending, so the joined string matches the
                // data's order, such as "3041 3042 3043 3044 3045 3046"; a boss that brings none
                // gives "".
                seen.UnionWith(CommonResources.CurrentMonsters.Select(m => m.MonsterID).Where(id => id != boss.MonsterID));
                Hit();
                // The |= keeps a banner seen in any round, since it may be gone by the loop's end.
                banner |= run.Do("wait 0.5", "screen").Contains("bossClearObj: BOSS / CLEAR");
            }
            Assert.Equal(others, string.Join(" ", seen));
            Assert.True(banner);
            Assert.Equal((stage + 1).ToString(), Scene.StageCount.text);
            Assert.True(run.Session.Errors.Count == 0, string.Join("\n", run.Session.Errors));
        }

        [Theory]
        [InlineData(100, 2006, 3061)]
        [InlineData(110, 2007, 3071)]
        public void ABossFormThatIsNeverCountedStillClearsTheStageWhenItDiesLast(int stage, int plain, int other)
        {
            var run = BossStage(stage);
            run.Do("wait 6");
            // Killing the other form first leaves the plain boss as the only monster.
            CommonResources.CurrentMonsters.Single(m => m.MonsterID == other).InstantDeath();
            Monster boss = CommonResources.CurrentMonsters.Single();
            Assert.Equal(plain, boss.MonsterID);
            boss.InstantDeath();
            // Up to 30 waits of 0.5 s, 15 s in all, for the stage count to move on.
            for (int i = 0; i < 30 && Scene.StageCount.text == stage.ToString(); i++)
            {
                run.Do("wait 0.5");
            }
            Assert.Equal((stage + 1).ToString(), Scene.StageCount.text);
            // The kill is recorded once, under the plain id.
            Assert.Equal(1, run.App.UserProperty.MonsterKillCountDic[plain]);
        }

        [Fact]
        public void RadiowavesTowersRiseAgainAfterTheyWerePulledDown()
        {
            var run = BossStage(100);
            // Auto-attack is off, so no zombie pulls down the towers.
            run.Do("wait 6", "click OnOffButton");
            var boss = (BossRadiowaveTV)CommonResources.CurrentMonsters.First(m => m.MonsterID == 2006);
            Func<int> towers = () => Enumerable.Range(0, boss.transform.childCount).Count(i => boss.transform.GetChild(i).name.Contains("ElectricTower"));

            // Towers are counted by child object name. Four stand 4.5 s after a call,
            // ForceDestroyTowers removes them within 0.1 s, and a second call must raise four
            // again.
            boss.CreateElectricTower();
            run.Do("wait 4.5");
            Assert.Equal(4, towers());
            boss.ForceDestroyTowers();
            run.Do("wait 0.1");
            Assert.Equal(0, towers());
            boss.CreateElectricTower();
            run.Do("wait 4.5");
            Assert.Equal(4, towers());
        }

        [Theory]
        [InlineData(60, false)]
        [InlineData(70, false)]
        [InlineData(90, true)]
        public void AtItsFirstPhaseTheBossShovesEveryZombieOnTheFieldAndRedHoodKillsHerStriker(int stage, bool killsStriker)
        {
            var run = BossStage(stage);
            // All zombies are launched, then 3 s pass before the hits.
            run.Do("wait 6", "click ExcuteButton", "wait 3");
            // Small hits: the shield takes the first ones, and Red Hood casts only on the hits she flees from.
            List<Zombie> field = null;
            Zombie striker = null;
            // The loop ends once the chosen striker has left the field, or after 100 rounds.
            for (int i = 0; i < 100 && (striker == null || CommonResources.GetZombieOnBattleField().Contains(striker)); i++)
            {
                field = CommonResources.GetZombieOnBattleField();
                // The striker is the field zombie with the most attacks left; field keeps the list
                // as it was on the last round, before the shove.
                striker = field.OrderByDescending(z => z.RemainAttCount).FirstOrDefault();
                // A 2% hit that lands loops again at once, without waiting; game time advances 0.1
                // s only when there is no striker or no reachable boss.
                if (striker == null || Hit(striker, 0.02f) == null)
                {
                    run.Do("wait 0.1");
                }
            }

            // More than one zombie was on the field in the last round, and none of them is there
            // afterwards, so the shove moved every zombie; only Red Hood's striker is dead.
            Assert.True(field.Count > 1);
            Assert.Equal(killsStriker, striker.CurrentState == ePawnState.Death);
            Assert.Empty(CommonResources.GetZombieOnBattleField().Intersect(field));
        }

        [Fact]
        public void NightmaresTwoFormsTakeTurnsAtTheirPhasesAlsoWithLessMonsterHP()
        {
            // Level 10 of ReduceMonsterHP is set before the restart; the hits must still pass
            // every phase, and HP must never rise above MaxHP.
            var run = BossStage(110, up => up.InventionLevelDic[eInvention.ReduceMonsterHP] = 10);
            run.Do("wait 6");
            var forms = new List<string>();
            int minions = 0;
            // Up to 120 rounds of one hit plus 0.5 s, stopping once stage 110 is cleared.
            for (int i = 0; i < 120 && Scene.StageCount.text == "110"; i++)
            {
                Monster boss = Hit();
                // A form is recorded only when the boss type differs from the last one seen, so
                // the expected list holds each switch between BossNightmareBurn and
                // BossNightmareBurnOut.
                if (boss != null && forms.LastOrDefault() != boss.GetType().Name)
                {
                    forms.Add(boss.GetType().Name);
                }
                Assert.True(boss == null || boss.CurrentHP <= boss.MaxHP);
                // Keeps the largest number of 1031 minions seen on the field at one time.
                minions = Math.Max(minions, CommonResources.CurrentMonsters.Count(m => m.MonsterID == 1031));
                run.Do("wait 0.5");
            }
            Assert.Equal(new[] { "BossNightmareBurn", "BossNightmareBurnOut", "BossNightmareBurn", "BossNightmareBurnOut",
                "BossNightmareBurn", "BossNightmareBurnOut" }, forms);
            Assert.Equal(16, minions);
            Assert.Equal("111", Scene.StageCount.text);
        }

        [Fact]
        public void NightmaresMinionsComeInsideTheFenceAlsoWhenItStandsBesideTheCentre()
        {
            var run = BossStage(110);
            run.Do("wait 6", "click OnOffButton");
            var boss = (BossNightmareBurn)CommonResources.CurrentMonsters.First(m => m.MonsterID == 2007);
            UnityEngine.Vector4 fence = CommonResources.PlayFence;
            // The fence's x and y are its left and right edges, as the range check below uses
            // them; the boss is put half a unit inside the right edge.
            boss.transform.position = new UnityEngine.Vector3(fence.y - 0.5f, boss.transform.position.y, 0f);

            boss.CreateSummonMonsters();
            var xs = new List<float>();
            // Minion positions, sampled every 0.1 s for 3 s, must all lie inside the fence.
            for (int i = 0; i < 30; i++)
            {
                run.Do("wait 0.1");
                xs.AddRange(CommonResources.CurrentMonsters.Where(m => m.MonsterID == 1031).Select(m => m.transform.position.x));
            }
            Assert.Equal(16, CommonResources.CurrentMonsters.Count(m => m.MonsterID == 1031));
            Assert.All(xs, x => Assert.InRange(x, fence.x, fence.y));
        }
    }
}
