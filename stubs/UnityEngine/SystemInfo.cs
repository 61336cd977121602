// Stand-in for UnityEngine's SystemInfo: the device the stand-in plays (engine stand-in; no Unity here).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // One device per data folder: a stable id made from the folder's path.
        public static string deviceUniqueIdentifier
        {
            get
            {
                var hash = SHA1.HashData(Encoding.UTF8.GetBytes(Engine.Options.DataPath ?? ""));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string deviceModel => "Stand-in Android device";
    }
}
