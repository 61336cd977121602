// Stand-in for UnityEngine's Application and its enums (engine stand-in; no Unity here).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Korean = 23,
        Russian = 30,
        Spanish = 34,
        Thai = 36,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    public static class Application
    {
        public static RuntimePlatform platform => Engine.Options.Editor ? RuntimePlatform.WindowsEditor : RuntimePlatform.Android;

        public static bool isEditor => Engine.Options.Editor;

        public static bool isPlaying => true;

        public static string persistentDataPath => Engine.Options.DataPath;

        public static string version => Engine.Options.Version;

        /// <summary>
        /// This is always English, while Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static NetworkReachability internetReachability =>
            Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// This only logs the address, while Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        public static void Quit() => Engine.QuitRequested = true;

        /// <summary>
        /// No file is written, while Unity saves the screenshot as a PNG.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
        }
    }
}
