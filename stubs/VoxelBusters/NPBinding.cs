// Stand-in for VoxelBusters Native Plugins' NPBinding: the services of this run, and the JSON files they keep in the data folder.
using System.IO;
using System.Text.Json;
using StandIns;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    /// <summary>
    /// All three properties go through StandInRunner.Session&lt;Services&gt;(). DataFile returns a
    /// new T when its file is missing and creates the folder before each write.
    /// </summary>
    public static class NPBinding
    {
        public static GameServices GameServices
        {
            get { return StandInRunner.Session<Services>().GameServices; }
        }

        public static NotificationService NotificationService
        {
            get { return StandInRunner.Session<Services>().NotificationService; }
        }

        public static CloudServices CloudServices
        {
            get { return StandInRunner.Session<Services>().CloudServices; }
        }

        sealed class Services
        {
            public readonly GameServices GameServices = new GameServices();
            public readonly NotificationService NotificationService = new NotificationService();
            public readonly CloudServices CloudServices = new CloudServices();
        }
    }

    // A JSON file in Application.persistentDataPath.
    internal static class DataFile
    {
        internal static T Read<T>(string name) where T : new()
        {
            string path = Path.Combine(Application.persistentDataPath, name);
            return File.Exists(path) ? JsonSerializer.Deserialize<T>(File.ReadAllText(path)) : new T();
        }

        internal static void Write<T>(string name, T value)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, name), JsonSerializer.Serialize(value));
        }
    }
}
