// Stand-in for VoxelBusters Native Plugins' game services (Play Games): a local player; achievements and scores kept in GameServices.json in the data folder.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIns;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    /// <summary>
    /// Unlike the platform service, nothing here leaves the device. Sign-in always succeeds and
    /// only sets a flag held in memory. Each report reloads the stored record, changes it and
    /// writes it back. Every callback runs inside StandInRunner.NextFrame and fails with the
    /// not-signed-in message while that flag is unset.
    /// </summary>
    public enum eLeaderboardTimeScope
    {
        ALL_TIME,
    }

    public sealed class Achievement
    {
        internal Achievement(string globalIdentifier, double percentageCompleted)
        {
            GlobalIdentifier = globalIdentifier;
            PercentageCompleted = percentageCompleted;
        }

        public string GlobalIdentifier { get; }
        public double PercentageCompleted { get; }

        public bool Completed
        {
            get { return PercentageCompleted >= 100d; }
        }
    }

    public sealed class LocalUser
    {
        internal LocalUser()
        {
        }

        public bool IsAuthenticated { get; private set; }

        public string UserName
        {
            get { return "LocalPlayer"; }
        }

        // Made at the first sign-in and kept in the data folder.
        public string Identifier
        {
            get { return GameServices.Load().PlayerId; }
        }

        public void Authenticate(Action<bool, string> onCompletion)
        {
            StandInRunner.NextFrame(() =>
            {
                var record = GameServices.Load();
                if (string.IsNullOrEmpty(record.PlayerId))
                {
                    // The local player of this device: a stable id from the device's.
                    record.PlayerId = "player-" + SystemInfo.deviceUniqueIdentifier.Substring(0, 16);
                    GameServices.Save(record);
                }
                IsAuthenticated = true;
                onCompletion?.Invoke(true, null);
            });
        }

        public void SignOut(Action<bool, string> onCompletion)
        {
            StandInRunner.NextFrame(() =>
            {
                IsAuthenticated = false;
                onCompletion?.Invoke(true, null);
            });
        }
    }

    public sealed class GameServices
    {
        const string FileName = "GameServices.json";
        const string NotSignedIn = "The local player is not signed in.";

        internal GameServices()
        {
        }

        public LocalUser LocalUser { get; } = new LocalUser();

        public bool IsAvailable()
        {
            // Fixed to true in this stub, where the plugin's call reports whether game services
            // can be used on the device.
            return true;
        }

        // The achievements the player has made progress on.
        public void LoadAchievements(Action<Achievement[], string> onCompletion)
        {
            StandInRunner.NextFrame(() =>
            {
                if (!LocalUser.IsAuthenticated)
                {
                    onCompletion?.Invoke(null, NotSignedIn);
                    return;
                }
                var achievements = Load().Achievements.Select(a => new Achievement(a.Key, a.Value)).ToArray();
                onCompletion?.Invoke(achievements, null);
            });
        }

        // Progress is a percentage; it never goes down.
        public void ReportProgressWithGlobalID(string globalID, double progress, Action<bool, string> onCompletion)
        {
            Update(onCompletion, record =>
            {
                double old;
                record.Achievements.TryGetValue(globalID, out old);
                record.Achievements[globalID] = Math.Min(100d, Math.Max(old, progress));
            });
        }

        // The leaderboard keeps the player's best score.
        public void ReportScoreWithGlobalID(string globalID, long score, Action<bool, string> onCompletion)
        {
            Update(onCompletion, record =>
            {
                long old;
                if (!record.Scores.TryGetValue(globalID, out old) || score > old)
                {
                    record.Scores[globalID] = score;
                }
            });
        }

        // No screen is drawn: the overlay opens and is dismissed at once.
        public void ShowAchievementsUI(Action<string> onCompletion)
        {
            ShowUI("achievements", onCompletion);
        }

        public void ShowLeaderboardUIWithGlobalID(string globalID, eLeaderboardTimeScope timeScope, Action<string> onCompletion)
        {
            ShowUI("leaderboard " + globalID, onCompletion);
        }

        void Update(Action<bool, string> onCompletion, Action<Record> change)
        {
            StandInRunner.NextFrame(() =>
            {
                if (!LocalUser.IsAuthenticated)
                {
                    onCompletion?.Invoke(false, NotSignedIn);
                    return;
                }
                var record = Load();
                change(record);
                Save(record);
                onCompletion?.Invoke(true, null);
            });
        }

        void ShowUI(string what, Action<string> onCompletion)
        {
            StandInRunner.NextFrame(() =>
            {
                if (!LocalUser.IsAuthenticated)
                {
                    onCompletion?.Invoke(NotSignedIn);
                    return;
                }
                Debug.Log("Game services: " + what + " shown");
                onCompletion?.Invoke(null);
            });
        }

        internal static Record Load()
        {
            return DataFile.Read<Record>(FileName);
        }

        internal static void Save(Record record)
        {
            DataFile.Write(FileName, record);
        }

        internal sealed class Record
        {
            public string PlayerId { get; set; }
            public Dictionary<string, double> Achievements { get; set; } = new Dictionary<string, double>();
            public Dictionary<string, long> Scores { get; set; } = new Dictionary<string, long>();
        }
    }
}
