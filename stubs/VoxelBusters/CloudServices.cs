// Stand-in for VoxelBusters Native Plugins' cloud key-value store: the store is kept in CloudKeyValueStore.json in the data folder; results arrive on the next frame.
using System.Collections.Generic;
using StandIns;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    public enum eCloudDataStoreValueChangeReason
    {
        SERVER_CHANGE,
        INITIAL_SYNC_CHANGE,
        QUOTA_VIOLATION_CHANGE,
        ACCOUNT_CHANGE,
    }

    public delegate void KeyValueStoreInitialised(bool success);

    public delegate void KeyValueStoreSynchronised(bool success);

    public delegate void KeyValueStoreChangedExternally(eCloudDataStoreValueChangeReason reason, string[] changedKeys);

    public sealed class CloudServices
    {
        const string FileName = "CloudKeyValueStore.json";

        // Handlers belong to one run of the engine; a reset sends no OnDisable to remove them.
        static CloudServices()
        {
            Engine.WorldReset += () =>
            {
                KeyValueStoreDidInitialiseEvent = null;
                KeyValueStoreDidSynchroniseEvent = null;
                KeyValueStoreDidChangeExternallyEvent = null;
            };
        }

        internal CloudServices()
        {
        }

        public static event KeyValueStoreInitialised KeyValueStoreDidInitialiseEvent;
        public static event KeyValueStoreSynchronised KeyValueStoreDidSynchroniseEvent;
        // Raised when another device changes the store; this one is the only device.
        public static event KeyValueStoreChangedExternally KeyValueStoreDidChangeExternallyEvent;

        public void Initialise()
        {
            StandInRunner.NextFrame(() => KeyValueStoreDidInitialiseEvent?.Invoke(IsReachable()));
        }

        public void Synchronise()
        {
            StandInRunner.NextFrame(() => KeyValueStoreDidSynchroniseEvent?.Invoke(IsReachable()));
        }

        // Null when the key holds nothing.
        public string GetString(string key)
        {
            string value;
            return Read().TryGetValue(key, out value) ? value : null;
        }

        public void SetString(string key, string value)
        {
            var store = Read();
            store[key] = value;
            DataFile.Write(FileName, store);
        }

        public void RemoveKey(string key)
        {
            var store = Read();
            if (store.Remove(key))
            {
                DataFile.Write(FileName, store);
            }
        }

        static Dictionary<string, string> Read()
        {
            return DataFile.Read<Dictionary<string, string>>(FileName);
        }

        static bool IsReachable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
