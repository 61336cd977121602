// The options window: its switches and links, cloud save, the support reward and a new game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Opens the options window from a lobby and works its switches, links, cloud save, support
    /// reward and new-game steps. Options makes a player past the tutorial and restarts onto the
    /// saved data, then opens the window; Urls wraps Engine.Log so the links the game opens can be
    /// read back; Promoted writes the game-server files for the cross-promotion tests. Cloud tests
    /// move data between runs on one data folder: a run that quits is followed by a new GameRun on
    /// the same DataPath. Several tests read or change static game state, such as the language,
    /// frame rate and overload flag, which outlives a run.
    /// </summary>
    public class OptionsTests : GameTest
    {
        /// <summary>A player past the tutorial, set up as given, in the lobby with the options open.</summary>
        internal static GameRun Options(Action<UserProperty> setup = null, bool offline = false)
        {
            // The setup runs on the data of the first start; the restart loads it, and offline
            // applies only to the second run.
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.Tutorial = 250;
            setup?.Invoke(run.App.UserProperty);
            run = run.Restart(offline: offline);
            run.Do("wait 8", "click Scene_Title/StartButton", "wait 5", "click ConfigButton", "wait 1");
            return run;
        }

        /// <summary>The URLs the game opens from now on.</summary>
        internal static List<string> Urls()
        {
            // Every message starting with "OpenURL: " is added without its 9-character prefix,
            // then passed on to the previous logger, so logging goes on as before.
            var urls = new List<string>();
            var log = Engine.Log;
            Engine.Log = (type, message) =>
            {
                if (message.StartsWith("OpenURL: "))
                {
                    urls.Add(message.Substring(9));
                }
                log(type, message);
            };
            return urls;
        }

        static UIOption Window => GameRun.Find<Scene_Lobby>().OptionUI;

        [Fact]
        public void SwitchesChangeTheSettingsAndTheLanguageAppliesOnClose()
        {
            var run = Options();
            var up = run.App.UserProperty;
            // Each switch is clicked once: SFX and BGM go off, energy save goes to 2 and prevent
            // sleep goes on.
            run.Do("click OptionUI/SFX", "click OptionUI/BGM", "click EnergySave", "click Sleep", "wait 1");
            Assert.False(up.SFX);
            Assert.False(up.BGM);
            Assert.DoesNotContain(GameRun.FindAll<AudioSource>(), a => a.isPlaying && a.clip != null && a.clip.name == "Lobby");
            Assert.Equal(2, up.EnergySave);
            // Energy save 2 caps the frame rate at 30.
            Assert.Equal(30, Application.targetFrameRate);
            Assert.True(up.PreventSleep);
            // A switched-off button shows its disabled color.
            Assert.Equal(Window.SFX.colors.disabledColor, Window.SFX.image.color);
            Assert.Contains("SaveLevelText: Energy save Lv 2", run.Do("screen"));

            // Two more energy-save clicks from level 2 end on level 3, with 60 frames a second,
            // and Sleep turns prevent sleep off again.
            run.Do("click OptionUI/BGM", "click EnergySave", "click EnergySave", "click Sleep");
            Assert.True(up.BGM);
            Assert.Contains(GameRun.FindAll<AudioSource>(), a => a.isPlaying && a.clip != null && a.clip.name == "Lobby");
            Assert.Equal(3, up.EnergySave);
            Assert.Equal(60, Application.targetFrameRate);

            // The button shows the next language's name, but the current one stays English until
            // the window closes.
            Assert.Contains("LangText: 日本語", run.Do("click ChangeLang", "screen"));
            Assert.Equal(eLang.EN, run.App.Lang.Current);
            run.Do("click OptionUI/BackgroundBttn", "wait 1");
            Assert.Equal(eLang.JP, run.App.Lang.Current);
            Assert.Equal(eLang.JP, PhoneInfo.Language);
            Assert.Empty(run.Session.Errors);

            // The saved energy save and prevent sleep apply at the next start.
            run.Do("click ConfigButton", "wait 1", "click EnergySave", "click Sleep");
            run = run.Restart();
            run.Do("wait 8");
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        }

        [Fact]
        public void MusicSwitchedOffAndOnAtOnceDuringTheOverloadTurnsToTheLobbyMusic()
        {
            // Account level 45 and 10000 gems are what the overload needs in the research window.
            var run = GameRun.InLobby(up => { up.AccountLevel = 45; up.Gem.Value = 10000; });
            run.Do("click ResearchButton", "wait 1", "click FProductLevelUpButton", "wait 1");
            GameRun.Find<Scene_Lobby>().FirmingProductUI.Item.Single(i => i.Itemtype == eProductFirmType.Overload).LevelUpBttn.onClick.Invoke();
            // BGM is turned off and on within one wait, while the overload is still running.
            run.Do("wait 1", "click FirmingBackButton", "click ConfigButton", "wait 1", "click OptionUI/BGM", "click OptionUI/BGM", "wait 1");
            Assert.True(run.App.UserProperty.BGM);
            Assert.Contains(GameRun.FindAll<AudioSource>(), a => a.isPlaying && a.clip != null && a.clip.name == "Lobby");
            // The overload's flag outlives this run, as it would not outlive the app: off for the next test.
            CommonResources.IsInOverloadProcess = false;
        }

        [Fact]
        public void PushConsentShowsItsResultAndTheLinksAndShortIdShow()
        {
            var run = Options();
            var urls = Urls();
            // The first click declines; the popup shows the refusal with today's date from
            // App.CurrentTime in yyyy-MM-dd.
            string screen = run.Do("click PushNotice", "screen");
            Assert.False(run.App.UserProperty.PushNotice);
            Assert.Contains("Content: You declined push notifications. / (" + run.App.CurrentTime.ToString("yyyy-MM-dd") + ")", screen);
            // MButton closes the popup, and a second click agrees.
            Assert.Contains("You agreed to receive push notifications.", run.Do("click MButton", "click PushNotice", "screen"));
            Assert.True(run.App.UserProperty.PushNotice);

            run.Do("click MButton", "click Ask", "click Facebook");
            // The links open in click order: support first, then the social page.
            Assert.Equal(new[] { "https://velrovo.zendesk.com/hc/en-us", "https://www.facebook.com/velrovoplayen" }, urls);
            string uid = PhoneInfo.UID;
            // The short ID is the UID's last 12 characters in upper case.
            Assert.Contains("UserID: " + uid.Substring(uid.Length - 12).ToUpper(), screen);
        }

        [Fact]
        public void CloudSaveUploadsThenDownloadsIntoTheChosenData()
        {
            var run = Options(up => up.Gold.Value = 777);
            // An upload takes two confirmations, after which the game tells the player it will
            // close.
            string screen = run.Do("click CloudUp", "click RButton", "click RButton", "wait 1", "screen");
            Assert.Contains("Content: Your data was uploaded. / The game will now close.", screen);
            Assert.Contains("(the game quit)", run.Do("click MButton"));

            // The quit ended the run, so a new GameRun starts on the same folder and its cloud
            // store.
            run = new GameRun(dataPath: run.DataPath);
            run.Do("wait 8");
            // Local gold is set to 5 at the title, so the download window can show both values.
            run.App.UserProperty.Gold.Value = 5;
            // A download takes three confirmations; six seconds give it time to fetch.
            run.Do("click Scene_Title/StartButton", "wait 5", "click ConfigButton", "wait 1", "click CloudDown", "click RButton", "click RButton", "click RButton", "wait 6");
            screen = run.Do("screen");
            Assert.Contains("ServerGold: 777", screen);
            Assert.Contains("LocalGold: 5", screen);
            screen = run.Do("click SelectServer", "wait 1", "screen");
            Assert.Contains("Title: Download Complete", screen);
            // After the download, the game's key in the cloud store reads "Empty".
            Assert.Equal("Empty", NPBindingCloud());
            Assert.Contains("(the game quit)", run.Do("click MButton"));

            run = new GameRun(dataPath: run.DataPath);
            run.Do("wait 8");
            // The next start loads the downloaded 777.
            Assert.Equal(777, run.App.UserProperty.Gold.Value);
        }

        static string NPBindingCloud()
        {
            // Reads the cloud store's value under the game's key.
            return VoxelBusters.NativePlugins.NPBinding.CloudServices.GetString("com.velrovo.wzc");
        }

        [Fact]
        public void CloudRefusesAnotherAccountAnEmptyCloudAFailedSyncAndNoNetwork()
        {
            var run = Options();
            // A different UserID than the saved data makes the upload refuse.
            run.App.UserProperty.UserID = "another player";
            Assert.Contains("Content: The account does not match.", run.Do("click CloudUp", "screen"));
            Assert.Contains("(the game quit)", run.Do("click LButton"));

            // A fresh run has a fresh folder, so its cloud store holds nothing to download.
            run = Options(up => up.Gold.Value = 5);
            string screen = run.Do("click CloudDown", "click RButton", "click RButton", "click RButton", "wait 2", "screen");
            Assert.Contains("Content: There is no data saved in the cloud.", screen);
            Assert.DoesNotContain("ServerGold", screen);
            // With the network off, the upload fails.
            run.Do("net off", "click CloudUp", "click RButton", "click RButton", "wait 1");
            Assert.Contains("Title: Upload Failed", run.Do("screen"));

            // After the failure and a reopening of the window, both cloud buttons are disabled.
            run.Do("click MButton", "click OptionUI/BackgroundBttn", "wait 1", "click ConfigButton", "wait 1");
            Assert.False(Window.CloudUp.enabled);
            Assert.False(Window.CloudDown.enabled);
        }

        /// <summary>
        /// The download steps, joined by '|' so one string can be split into host commands.
        /// </summary>
        const string Download = "click CloudDown|click RButton|click RButton|click RButton|wait 6|click SelectServer|wait 1";

        [Fact]
        public void CloudDataWithADamagedFileIsRefusedAndTheLocalDataKept()
        {
            var run = Options(up => { up.Gold.Value = 777; up.AddZombie(101); });
            run.Do("click CloudUp", "click RButton", "click RButton", "wait 1", "click MButton");
            run = new GameRun(dataPath: run.DataPath);
            run.Do("wait 8");
            // The cloud's copy of the lobby file is cut short.
            var saved = JsonSerializer.Deserialize<Dictionary<string, string>>(NPBindingCloud());
            // The cloud entry holds file names mapped to contents; the lobby file's content is cut
            // to half its length and written back.
            saved["Lobby"] = saved["Lobby"].Substring(0, saved["Lobby"].Length / 2);
            VoxelBusters.NativePlugins.NPBinding.CloudServices.SetString("com.velrovo.wzc", JsonSerializer.Serialize(saved));
            run.App.UserProperty.Gold.Value = 5;
            run.Do("click Scene_Title/StartButton", "wait 5", "click ConfigButton", "wait 1");

            Assert.Contains("Title: Load Failed", run.Do(Download.Split('|').Append("screen").ToArray()));
            // The failed load leaves the local zombie in place, and after a restart the local gold
            // of 5 and the zombie are still there.
            Assert.Equal(new[] { 101 }, run.App.UserProperty.ZombieList.ConvertAll(z => z.ID));
            run = run.Restart();
            run.Do("wait 8");
            Assert.Equal(5, run.App.UserProperty.Gold.Value);
            Assert.Equal(new[] { 101 }, run.App.UserProperty.ZombieList.ConvertAll(z => z.ID));
        }

        [Fact]
        public void AnotherAccountsCloudDataIsRefusedAndTheGameStillSaves()
        {
            var other = Options(up => up.Gold.Value = 777);
            other.Do("click CloudUp", "click RButton", "click RButton", "wait 1", "click MButton");
            var run = Options(up => up.Gold.Value = 5);
            // The other player's cloud store file, copied into this folder, holds another
            // account's data.
            File.Copy(Path.Combine(other.DataPath, "CloudKeyValueStore.json"), Path.Combine(run.DataPath, "CloudKeyValueStore.json"));

            Assert.Contains("Title: Load Failed", run.Do(Download.Split('|').Append("screen").ToArray()));
            run.Do("click MButton");
            run.App.UserProperty.Gold.Value = 4321;
            run = run.Restart();
            run.Do("wait 8");
            // The game still saves after the refusal: 4321 survives the restart.
            Assert.Equal(4321, run.App.UserProperty.Gold.Value);
        }

        [Fact]
        public void SupportRewardPaysCandyOnceThenShowsNoReward()
        {
            var run = Options(up => up.Gem.Value = 10);
            string uid = PhoneInfo.UID;
            // The rewards file maps the short ID (last 12 UID characters, upper case) to 300 gems.
            File.WriteAllText(Path.Combine(run.DataPath, "GameServerRewards.json"), "{\"" + uid.Substring(uid.Length - 12).ToUpper() + "\":300}");
            string screen = run.Do("click Support", "click RButton", "wait 2", "screen");
            Assert.Contains("Title: Reward Found", screen);
            screen = run.Do("click LButton", "screen");
            // 10 gems + 300 = 310.
            Assert.Equal(310, run.App.UserProperty.Gem.Value);
            Assert.Contains("300", screen);
            Assert.Contains("GemText: 310", screen);

            // A second claim finds nothing, and the gems stay 310 through a restart.
            screen = run.Do("click LButton", "click Support", "click RButton", "wait 2", "screen");
            Assert.Contains("Title: No Response", screen);
            Assert.Equal(310, run.App.UserProperty.Gem.Value);
            run = run.Restart();
            run.Do("wait 8");
            Assert.Equal(310, run.App.UserProperty.Gem.Value);
        }

        [Fact]
        public void AnEmptySupportAnswerShowsNoResponseAndFreesTheScreen()
        {
            var run = Options();
            // Binding port 0 lets the system pick a free port; the listener is stopped so
            // HttpListener can take that port.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            string address = "127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The rewards server answers, but with an empty body.
            using (var server = new System.Net.HttpListener())
            {
                server.Prefixes.Add("http://" + address + "/");
                server.Start();
                // Answers the first request with an empty body.
                server.GetContextAsync().ContinueWith(t => t.Result.Response.Close(new byte[0], false));
                // Sends the rewards host name to the local listener.
                WWW.HostMap["rewards.example"] = address;

                Assert.Contains("Title: No Response", run.Do("click Support", "click RButton", "wait 2", "screen"));
                run.Do("click LButton");
                // The blocker is down and no response object is left after the popup closes.
                Assert.False(run.App.Blocker.activeSelf);
                Assert.Null(GameRun.Find<VelrovoDoorResponse>());
                Assert.Empty(run.Session.Errors);
            }
        }

        [Fact]
        public void NewGameRefusesAWrongWordThenWipesTheSaveAndStartsOver()
        {
            var run = Options(up => { up.Gold.Value = 5000; up.AddZombie(105); });
            // NewGame opens a popup whose Yes leads to a final check that asks for a word.
            run.Do("click NewGame", "wait 1", "click NewGamePopup/Yes", "wait 1");
            // A wrong word is refused and the lobby save file stays.
            Assert.Contains("The text does not match.", run.Do("type FinalCheck/Input new game", "click FinalCheck/Yes", "screen"));
            Assert.True(File.Exists(PhoneInfo.GetSavePath(eFile.Lobby)));

            // The accepted word is Lang.Word(600053) in the current language.
            run.Do("type FinalCheck/Input " + run.App.Lang.Word(600053), "click FinalCheck/Yes", "wait 5");
            Assert.True(GameRun.Find<UINewGameFinalCheck>().Finished.activeInHierarchy);
            Assert.True(run.App.NewGamePreserved);
            // No save file of any eFile kind is left.
            Assert.DoesNotContain(Enum.GetValues(typeof(eFile)).Cast<eFile>(), f => File.Exists(PhoneInfo.GetSavePath(f)));

            run = run.Restart();
            run.Do("wait 8");
            // The next start is a fresh game: tutorial -1, no zombies and 100 gold.
            Assert.Equal(-1, run.App.UserProperty.Tutorial);
            Assert.Empty(run.App.UserProperty.ZombieList);
            Assert.Equal(100, run.App.UserProperty.Gold.Value);
        }
    
        /// <summary>A player at the tutorial step given, whose servers list count games (RATE percent shown at the title) and one game for the notice.</summary>
        internal static GameRun Promoted(int tutorial, int count, int rate)
        {
            // The first start makes the folder; the two server files written into it are read
            // after the restart.
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.Tutorial = tutorial;
            // Game i gets app ID i, a package built from i and empty country lists.
            var games = Enumerable.Range(1, count).Select(i => "{\"AOS_ALLOW_CONTRY_CODE\":\"\",\"AOS_DENY_CONTRY_CODE\":\"\",\"IOS_ALLOW_CONTRY_CODE\":\"\",\"IOS_DENY_CONTRY_CODE\":\"\",\"iOS_APPID\":\"" + i + "\",\"AOS_PACKAGE\":\"com.game" + i + "\",\"IMG_URL\":\"http://cdn.example/icon" + i + "\"}");
            File.WriteAllText(Path.Combine(run.DataPath, "GameServerMoreList.json"), "{\"DENY_APPID\":\"\",\"RATE\":" + rate + ",\"PACKAGE\":[" + string.Join(",", games) + "]}");
            File.WriteAllText(Path.Combine(run.DataPath, "GameServerExtNotify.json"), "{\"notilistcnt\":1,\"notilist\":[{\"id\":\"com.other\",\"url\":\"http://crosspromo.example/other\"}]}");
            run = run.Restart();
            run.Do("wait 8");
            return run;
        }

        /// <summary>
        /// Looked up anew each time, so it follows the current scene.
        /// </summary>
        static bool MoreGamesShown => GameRun.Find<App>().CrossPromotionMoreWindow.MoreGameWindow.activeInHierarchy;

        [Fact]
        public void MoreGamesShowAtTheTitleAndFromTheLobbyAndClose()
        {
            // Tutorial 250 is past the tutorial; rate 100 shows the more-games window at the
            // title.
            var run = Promoted(250, 12, 100);
            var urls = Urls();
            Assert.True(MoreGamesShown);
            Assert.True(run.App.IsShowingCrossPromotion);
            // The second market button opens one game's store page and MoreButton the publisher's
            // page; Close then hides the window.
            run.Do("click GoMarketButton#2", "click MoreButton", "click CrossPromotionMoreWindow/Close");
            Assert.False(MoreGamesShown);
            Assert.False(run.App.IsShowingCrossPromotion);
            Assert.Matches(@"^market://details\?id=com\.game\d+$", urls[0]);
            Assert.Equal("http://www.publisher.example/moregames", urls[1]);

            // The lobby's button opens the window again, and its StartButton closes it.
            run.Do("click Scene_Title/StartButton", "wait 5", "click GPGS_CPI_More_Application_Button");
            Assert.True(MoreGamesShown);
            run.Do("click CrossPromotionMoreWindow/StartButton");
            Assert.False(MoreGamesShown);
            Assert.Empty(run.Session.Errors);
        }

        [Fact]
        public void TheOneGameNoticeShowsWhenNoMoreGamesAreDueAndCloses()
        {
            // With rate 0 the more-games window stays shut and the one-game notice shows instead.
            var run = Promoted(250, 12, 0);
            var notice = GameRun.Find<UICrossPromotion_OneGame>();
            Assert.False(MoreGamesShown);
            Assert.True(notice.ImgParent.activeInHierarchy);
            Assert.True(run.App.IsShowingCrossPromotion);
            run.Do("click GoToMarket", "click CrossPromotionOneGame/Close", "wait 0.1");
            // Unity's == reports a destroyed object as null, so the notice was destroyed on close.
            Assert.True(notice == null);
            Assert.False(run.App.IsShowingCrossPromotion);
        }

        [Fact]
        public void NothingIsPromotedInTheTutorialAndTooFewGamesOpenTheStorePage()
        {
            // At tutorial step 150 neither window shows, and the notice is gone once the lobby
            // opens.
            var run = Promoted(150, 12, 100);
            Assert.False(MoreGamesShown);
            Assert.False(GameRun.Find<UICrossPromotion_OneGame>().ImgParent.activeInHierarchy);
            run.Do("click Scene_Title/StartButton", "wait 5");
            Assert.True(GameRun.Find<UICrossPromotion_OneGame>() == null);

            // With 3 games instead of 12, the lobby button opens the publisher's store page and no
            // window.
            run = Promoted(250, 3, 100);
            var urls = Urls();
            Assert.False(MoreGamesShown);
            run.Do("click Scene_Title/StartButton", "wait 5", "click GPGS_CPI_More_Application_Button");
            Assert.False(MoreGamesShown);
            Assert.Equal(new[] { "http://www.publisher.example/moregames" }, urls);
            Assert.Empty(run.Session.Errors);
        }
    }
}
