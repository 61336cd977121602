// Game data, the player's save across restarts, damaged saves, backups and the language.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test drives a GameRun with scripted commands ("wait N" in seconds, clicks, keys) and
    /// reads state through run.App. Restart, or a new GameRun given the same DataPath, starts the
    /// game again on the files the last run left, so anything asserted afterwards has to come from
    /// disk.
    /// </summary>
    public class SaveTests : GameTest
    {
        [Fact]
        public void NewPlayerStartsWithTheDefaults()
        {
            var run = new GameRun();
            // Every test waits 8 seconds after a start before it reads UserProperty or the screen.
            run.Do("wait 8");

            UserProperty up = run.App.UserProperty;
            // These are the values a start with no save file is expected to produce.
            Assert.Equal(100, up.Gold.Value);
            Assert.Equal(0, up.Gem.Value);
            Assert.Equal(3, up.NewbieStackCount);
            Assert.Equal(-1, up.Tutorial);
            Assert.Empty(up.ZombieList);
            Assert.Equal(1, up.MaxClearedStage);
        }

        [Fact]
        public void ProgressComesBackAfterQuitAndStart()
        {
            var run = new GameRun();
            run.Do("wait 8");
            UserProperty up = run.App.UserProperty;
            // The values below change only memory, so the restart shows whether each one reaches
            // the save and is read back.
            up.Gold.Value = 12345;
            up.Gem.Value = 67;
            up.AddZombie(101);
            up.AddZombie(103).IsLock = true;
            up.ZombieLevelDic[103] = 42;
            up.BattleLevelDic[eBattleFirmType.AttackPowerGold] = 3;
            up.ProductLevelDic[eProductFirmType.MaxZombieInven] = 2;
            up.Tutorial = 250;
            DateTime now = run.App.CurrentTime;
            // Rebuilding the time from its parts drops the sub-second ticks of CurrentTime, so the
            // equality check after the restart compares whole seconds only.
            DateTime buffEnd = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second).AddMinutes(10);
            up.CoolTimeDic[eCoolTime.ADGoldBuff] = buffEnd;

            // Restart returns a new run, so `up` is fetched again; the old reference belongs to
            // the previous run.
            run = run.Restart();
            run.Do("wait 8");
            up = run.App.UserProperty;
            Assert.True(up.IsLoadProcessFinished);
            Assert.Equal(12345, up.Gold.Value);
            Assert.Equal(67, up.Gem.Value);
            Assert.Equal(new[] { 101, 103 }, up.ZombieList.ConvertAll(z => z.ID));
            Assert.True(up.ZombieList[1].IsLock);
            Assert.Equal(42, up.ZombieLevelDic[103]);
            Assert.Equal(3, up.BattleLevelDic[eBattleFirmType.AttackPowerGold]);
            GameData data = run.App.GameData;
            // The product level is not read back directly: its effect must show, with the
            // inventory cap equal to the lobby upgrade entry for level 2.
            Assert.Equal(data.LobbyUpgradeDic[2].MaxCount, data.MaxZombieInvenCount);
            Assert.Equal(250, up.Tutorial);
            Assert.Equal(buffEnd, up.CoolTimeDic[eCoolTime.ADGoldBuff]);
            // A set LastSavedTime shows that the save carried a timestamp.
            Assert.NotEqual(DateTime.MinValue, up.LastSavedTime);
        }

        [Fact]
        public void DamagedSaveWithoutBackupShowsTheFileErrorPopup()
        {
            var run = new GameRun();
            run.Do("wait 8");
            // Writing the damaged contents between two restarts makes them the file that the next
            // start reads.
            run = run.Restart();
            File.WriteAllText(PhoneInfo.GetSavePath(eFile.Property), "not a save file");
            run = run.Restart();
            string screen = run.Do("wait 8", "screen");

            Assert.Contains("ECode : 403", screen);
            // The load stays unfinished while the error popup is shown.
            Assert.False(run.App.UserProperty.IsLoadProcessFinished);
            // Even with no regular backup, loading the damaged save leaves a file at the emergency
            // backup path.
            Assert.True(File.Exists(PhoneInfo.GetEmergencyBackupSavePath()));
        }

        [Fact]
        public void BackupIsWrittenAndLoadedWhenTheSaveIsDamaged()
        {
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.Gold.Value = 777;
            // Escape followed by the left button quits through the dialog, which writes the save
            // with 777 gold.
            run.Do("key Escape", "click LButton");
            run = new GameRun(dataPath: run.DataPath);
            run.Do("wait 8");
            run.App.UserProperty.Gold.Value = 888;
            // The backup taken at a save holds the save before it.
            run.Do("wait 601", "key Escape", "click LButton");
            int slot = run.App.UserProperty.BackupSlot;
            Assert.True(File.Exists(Path.Combine(PhoneInfo.GetBackupSavePath(slot), "Property.data")));

            File.WriteAllText(PhoneInfo.GetSavePath(eFile.Property), "not a save file");
            run = new GameRun(dataPath: run.DataPath);
            string screen = run.Do("wait 8", "screen");

            // The test expects code 100 when a backup is loaded in place of the save. The gold is
            // 777, not 888, because the backup holds the save before the last one.
            Assert.Contains("ECode : 100", screen);
            Assert.Equal(777, run.App.UserProperty.Gold.Value);
        }

        // The score loader, which runs after the zombies' loader, throws on a save that lacks a zombie's count.
        const int Uncounted = 110;

        [Fact]
        public void BackupsLoadOnFreshDataAfterALoadThatFailedPartway()
        {
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.AddZombie(101);
            run.App.UserProperty.AddZombie(103);
            run.Do("key Escape", "click LButton");
            run = new GameRun(dataPath: run.DataPath);
            // The save after 601 seconds takes the first backup, which holds the two zombies.
            run.Do("wait 8", "wait 601", "key Escape", "click LButton");
            run = new GameRun(dataPath: run.DataPath);
            run.Do("wait 8");
            // With no make count for this zombie, the next save is one that the score loader
            // rejects after the zombies are already read.
            run.App.UserProperty.ZombieMakeCountDic.Remove(Uncounted);
            // Each start's clock starts anew: the next backup is due 600 s after the last one.
            run.Do("wait 1210", "key Escape", "click LButton");

            // The save fails to load after the zombies are read; the newest backup comes instead.
            run = new GameRun(dataPath: run.DataPath);
            Assert.Contains("ECode : 100", run.Do("wait 8", "screen"));
            Assert.Equal(new[] { 101, 103 }, run.App.UserProperty.ZombieList.ConvertAll(z => z.ID));

            // That backup's slot now holds the failing save; the slot before it is loaded.
            run.Do("click RButton", "wait 8", "wait 1210", "key Escape", "click LButton");
            // Damaging the main file sends the next start to the backups again.
            File.WriteAllText(PhoneInfo.GetSavePath(eFile.Property), "not a save file");
            run = new GameRun(dataPath: run.DataPath);
            Assert.Contains("ECode : 100", run.Do("wait 8", "screen"));
            // Exactly two IDs, not repeated, show that each backup tried is read into fresh data,
            // not on top of what a failed load added.
            Assert.Equal(new[] { 101, 103 }, run.App.UserProperty.ZombieList.ConvertAll(z => z.ID));
        }

        [Fact]
        public void StartingOverAfterALoadThatFailedPartwayKeepsNothing()
        {
            var run = new GameRun();
            run.Do("wait 8");
            run.App.UserProperty.AddZombie(101);
            // The restart writes this save, which has no count for the zombie, and no backup
            // exists yet.
            run.App.UserProperty.ZombieMakeCountDic.Remove(Uncounted);
            run = run.Restart();
            Assert.Contains("ECode : 403", run.Do("wait 8", "screen"));

            // The right button on the error popup starts over, and the new data must not keep the
            // zombie that the failed load read.
            run.Do("click RButton", "wait 8");
            Assert.True(run.App.UserProperty.IsLoadProcessFinished);
            Assert.Empty(run.App.UserProperty.ZombieList);
            // The count comes back as 0 because the fresh defaults are used, not the partial load.
            Assert.Equal(0, run.App.UserProperty.ZombieMakeCountDic[Uncounted]);
        }

        [Fact]
        public void AnOldSaveDueARefundFinishesLoadingWithoutANoticeInItsLanguage()
        {
            var run = new GameRun();
            run.Do("wait 8");
            UserProperty up = run.App.UserProperty;
            PhoneInfo.Language = eLang.DE;
            // An old save version together with an AutoProductTime level makes DataModifyByUpdate
            // pay a refund in gems.
            up.LoadedSaveSystemVersion = "1.0.0";
            up.ProductLevelDic[eProductFirmType.AutoProductTime] = 1;
            // The flag is cleared so the test can see DataModifyByUpdate set it again, with German
            // chosen and no notice stopping it.
            up.IsLoadProcessFinished = false;
            up.DataModifyByUpdate();

            Assert.True(up.Gem.Value > 0);
            Assert.True(up.IsLoadProcessFinished);
            // The save is stamped with the running version.
            Assert.Equal(Application.version, up.LoadedSaveSystemVersion);
        }

        [Fact]
        public void LanguageChosenInTheOptionsIsUsedAndKept()
        {
            var run = new GameRun();
            run.Do("wait 8", "click Scene_Title/StartButton", "wait 3", "click ConfigButton", "wait 1");
            // English is the language shown by default in the options.
            Assert.Contains("LangText: English", run.Do("screen"));

            // A single click on ChangeLang moves from English to Japanese.
            Assert.Contains("LangText: 日本語", run.Do("click OptionUI/ChangeLang", "screen"));
            run.Do("click OptionUI/BackgroundBttn", "wait 1");
            Assert.Equal(eLang.JP, run.App.Lang.Current);

            // The restart shows that the choice was saved.
            run = run.Restart();
            run.Do("wait 8");
            Assert.Equal(eLang.JP, run.App.Lang.Current);
        }
    }
}
