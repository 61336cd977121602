// Platform services as the game uses them: ads, game services, reminders, analytics and the plug-in's demo scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using GoogleMobileAds.Api;
using IgaworksUnityAOS;
using UnityEngine;
using VoxelBusters.NativePlugins.Demo;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// These checks read what the game wrote to files under the run's DataPath, such as
    /// GameServices.json and Notifications.json, or they capture the engine log. Static switches
    /// like FailLoadsForTest make loads fail.
    /// </summary>
    public class ServicesTests : GameTest
    {
        /// <summary>
        /// The live Scene_Battle is looked up on each use, so the value always follows the current
        /// scene.
        /// </summary>
        static Scene_Battle Battle => GameRun.Find<Scene_Battle>();

        /// <summary>
        /// Engine.Log is replaced by a wrapper that adds each later message to the returned list
        /// and still passes it to the handler that was there before. Only messages logged after
        /// this call are caught.
        /// </summary>
        static List<string> Logged()
        {
            var logged = new List<string>();
            var log = Engine.Log;
            Engine.Log = (type, message) =>
            {
                logged.Add(message);
                log(type, message);
            };
            return logged;
        }

        /// <summary>
        /// The path is relative to this run's data folder.
        /// </summary>
        static string Read(GameRun run, string file)
        {
            return File.ReadAllText(Path.Combine(run.DataPath, file));
        }

        [Fact]
        public void TheTopBannerShowsHidesBehindMoreGamesAndItsPlaceholderIsGoneOnceLoaded()
        {
            var run = OptionsTests.Promoted(250, 12, 100);
            // The more-games window that this setup opens at the title is closed first.
            run.Do("click CrossPromotionMoreWindow/Close", "click Scene_Title/StartButton", "wait 5");
            var ads = run.App.ADs;
            Assert.True(ads.IsBannerLoaded && ads.Banner.IsShown);
            // Opening more games hides the banner, and closing that window shows it again.
            run.Do("click GPGS_CPI_More_Application_Button");
            Assert.False(ads.Banner.IsShown);
            run.Do("click CrossPromotionMoreWindow/Close");
            Assert.True(ads.Banner.IsShown);

            run.Do("click ToBattleButton", "wait 1", "click SelectButton#1", "wait 3");
            // With a loaded banner, the battle's placeholder behind it is inactive.
            Assert.False(Battle.BannerBack.gameObject.activeSelf);
            Assert.Empty(run.Session.Errors);
        }

        [Fact]
        public void ABannerThatFailedToLoadLoadsAtTheNextLobby()
        {
            // The flag is set before the title, so the first banner load fails.
            var run = GameRun.InLobby(up => { }, beforeTitle: () => BannerView.FailLoadsForTest = true);
            var ads = run.App.ADs;
            Assert.False(ads.IsBannerLoaded);
            // Clearing the flag lets the next load succeed. The trip to battle and back to the
            // lobby gives it that chance.
            BannerView.FailLoadsForTest = false;
            run.Do("click ToBattleButton", "wait 1", "click SelectButton#1", "wait 3", "click ExitGameBttn", "click Yes", "wait 5");
            Assert.IsType<LobbyPage>(run.App.CurrentPage);
            Assert.True(ads.IsBannerInitialized && ads.Banner.IsShown);
        }

        [Fact]
        public void OfflineNoBannerLoadsAndTheBattleKeepsItsPlaceholder()
        {
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.Tutorial = 250;
            // This start is offline. The right button dismisses the popup that the offline start
            // shows.
            run = run.Restart(offline: true);
            run.Do("wait 3", "click RButton", "wait 8", "click Scene_Title/StartButton", "wait 5", "click ToBattleButton", "wait 1", "click SelectButton#1", "wait 3");
            Assert.False(run.App.ADs.IsBannerLoaded);
            UIBannerBackImage back = Battle.BannerBack;
            Assert.True(back.gameObject.activeSelf);
            // The placeholder shows one of the sprites from its own BackSet.
            Assert.Contains(back.BackImage.sprite, back.BackSet.Select(s => s.Sprite));
        }

        [Fact]
        public void EnteringResearchShowsAnInterstitialAtMostOnceAnInterval()
        {
            var run = GameRun.InLobby(up => { });
            run.Do("click ResearchButton", "wait 1");
            DateTime seen = run.App.LastSeenInterstitialADTime;
            // A time under 2 seconds old shows that the ad played when Research was entered.
            Assert.True((run.App.CurrentTime - seen).TotalSeconds < 2);
            run.Do("click FirmingBackButton", "wait 1", "click ResearchButton", "wait 1");
            // Entering Research again right away does not show another ad.
            Assert.Equal(seen, run.App.LastSeenInterstitialADTime);

            // Moving the last-seen time 3 minutes back would make an ad due. With ads removed,
            // none plays, and the time stays at the shifted value, which is earlier than seen.
            run.App.LastSeenInterstitialADTime -= TimeSpan.FromMinutes(3);
            run.App.SetRemoveBannerAD();
            run.Do("click FirmingBackButton", "wait 1", "click ResearchButton", "wait 1");
            Assert.True(run.App.LastSeenInterstitialADTime < seen);
        }

        [Fact]
        public void GameServiceButtonsOpenTheViewsAndTheLevelReachedUnlocksItsAchievements()
        {
            // Level 100 is expected to complete the rookie, beginner and skilled achievements, and
            // no SKILLFUL entry is written.
            var run = GameRun.InLobby(up => { up.AccountLevel = 100; up.EXP = 1000; });
            run.Do("wait 1");
            string services = Read(run, "GameServices.json");
            Assert.Contains("\"ACHIEVEMENT_ID_ROOKIE\":100", services);
            Assert.Contains("\"ACHIEVEMENT_ID_BEGINNER\":100", services);
            Assert.Contains("\"ACHIEVEMENT_ID_SKILLED\":100", services);
            Assert.DoesNotContain("SKILLFUL", services);

            var logged = Logged();
            // Each button logs exactly one game-services line, in the order the buttons are
            // clicked.
            run.Do("click GPGS_Leaderboard_Button", "wait 0.5", "click GPGS_Achievement_Button", "wait 0.5");
            Assert.Equal(new[] { "Game services: leaderboard LEARDERBOARD_ID shown", "Game services: achievements shown" },
                logged.Where(l => l.StartsWith("Game services")));
        }

        /// <summary>The next noon an hour or more ahead: outside the hours in which reminders are dropped.</summary>
        static DateTime Noon()
        {
            DateTime noon = DateTime.Today.AddHours(12);
            // At 11:30, today's noon is less than an hour away, so tomorrow's noon is returned; at
            // 9:00, today's noon is returned.
            return noon > DateTime.Now.AddHours(1) ? noon : noon.AddDays(1);
        }

        [Fact]
        public void LeavingSchedulesTheReminderTheCodePicksAndStartingCancelsIt()
        {
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.MonsterKillCountDic[2001] = 1;
            // The cases run in order on one save, so each case inherits the state the last one
            // left. The third case moves the dispatch into the past so it is not picked, and the
            // fourth closes the showdown for the same reason.
            var cases = new (string title, Action<UserProperty, DateTime> setup)[]
            {
                ("Dispatch complete", (up, now) => { up.Dispatch.IsDispatched = true; up.Dispatch.ScheduledFinishTime = Noon(); }),
                ("Showdown open", (up, now) =>
                {
                    up.Dispatch.ScheduledFinishTime = now.AddMinutes(1);
                    up.CoolTimeDic[eCoolTime.ShowdownClose] = Noon() + run.App.GameData.ShowdownOpenDuration;
                }),
                // A dispatch already over leaves the showdown to be picked.
                ("Showdown open", (up, now) => up.Dispatch.ScheduledFinishTime = now.AddMinutes(-1)),
                ("Overclock ready", (up, now) =>
                {
                    up.CoolTimeDic[eCoolTime.ShowdownClose] = now;
                    up.CoolTimeDic[eCoolTime.Overload] = now.AddMinutes(40);
                }),
            };
            foreach (var c in cases)
            {
                DateTime now = run.App.CurrentTime;
                c.setup(run.App.UserProperty, now);
                // The restart quits the game, writing the single reminder chosen from the current
                // state to Notifications.json.
                run = run.Restart();
                string scheduled = Read(run, "Notifications.json");
                // A reminder that would come between 21:00 and 8:00 is dropped.
                int hour = now.AddMinutes(40).Hour;
                if (c.title != "Overclock ready" || (hour >= 8 && hour < 21))
                {
                    Assert.Contains("\"ContentTitle\":\"" + c.title + "\"", scheduled);
                    // Splitting on ContentTitle leaves exactly one part after the first, which
                    // means exactly one reminder was scheduled.
                    Assert.Single(scheduled.Split("ContentTitle").Skip(1));
                }
                else
                {
                    Assert.Equal("[]", scheduled);
                }
                run.Do("wait 8");
                // Once the start has loaded, the scheduled list is empty again.
                Assert.Equal("[]", Read(run, "Notifications.json"));
            }
        }

        [Fact]
        public void ALevelUpReportsTheScoreFromExperienceAndSendsItsEvents()
        {
            // EXP sits 0.1 below AccountDic[11].EXP, so the experience from merging the two
            // zombies raises the account to level 12.
            var run = GameRun.InLobby(up => { up.AddZombie(101); up.AddZombie(101); up.Gold.Value = 1000; up.AccountLevel = 11; up.EXP = App.Instance.GameData.AccountDic[11].EXP - 0.1; });
            run.Do("drag Zombie101(Clone) Zombie101(Clone)#2", "wait 2", "click PlayADBttn", "wait 2", "click CloseBttn", "wait 1");
            double exp = run.App.UserProperty.EXP;
            string services = Read(run, "GameServices.json");
            Assert.Contains("\"ACHIEVEMENT_ID_ROOKIE\":100", services);
            Assert.DoesNotContain("BEGINNER", services);
            // The leaderboard score is log10 of the experience times 100, truncated by the cast to
            // long. For example, 1000 experience gives 300.
            Assert.Contains("\"LEARDERBOARD_ID\":" + (long)(Math.Log10(exp) * 100), services);
            // Both sets of recorded events must match in full and in order.
            Assert.Equal(new[] { "firstTimeExperience Game Title", "firstTimeExperience Try_login", "firstTimeExperience InGame_Main",
                "firstTimeExperience user_level12", "retention Admob_Banner_Reward" }, IgaworksUnityPluginAOS.RecordedEvents);
            Assert.Equal(new[] { "fb_mobile_activate_app", "fb_mobile_level_achieved" }, FB.LoggedEvents);
        }

        [Fact]
        public void ARewardedAdThatCannotLoadShowsTheErrorWithTheEffectsOn()
        {
            // The reward video is made to fail to load from the start of the run.
            var run = GameRun.InLobby(up => { up.AddZombie(101); up.AddZombie(101); up.Gold.Value = 1000; up.AccountLevel = 11; up.EXP = App.Instance.GameData.AccountDic[11].EXP - 0.1; },
                beforeTitle: () => RewardBasedVideoAd.FailLoadsForTest = true);
            string screen = run.Do("drag Zombie101(Clone) Zombie101(Clone)#2", "wait 2", "click PlayADBttn", "wait 1", "screen");
            Assert.Contains(run.App.Lang.Word(401001), screen);
            // The error is shown with the effects volume at 1, and the error clip plays at full
            // volume.
            Assert.Equal(1f, run.App.Sound.Fx.Volumn);
            Assert.Contains(GameRun.FindAll<AudioSource>(), a => a.clip != null && a.clip.name == "UI_Error" && a.volume == 1f);
        }

        [Fact]
        public void EachDemoShowsThatItsFeatureIsDisabled()
        {
            var run = new GameRun();
            foreach (Type demo in new[] { typeof(AddressBookDemo), typeof(BillingDemo), typeof(MediaLibraryDemo),
                typeof(NetworkConnectivityDemo), typeof(TwitterDemo), typeof(WebViewDemo) })
            {
                // Each demo component is added to a GameObject of its own and shows its message on
                // screen after a brief wait.
                new GameObject(demo.Name).AddComponent(demo);
            }
            string screen = run.Do("wait 0.1", "screen");
            foreach (string feature in new[] { "AddressBook", "Billing", "MediaLibrary", "NetworkConnectivity", "Twitter", "WebView" })
            {
                Assert.Contains(feature + " is disabled in this build.", screen);
            }
        }
    }
}
