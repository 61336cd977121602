// Stand-in for UnityEngine's Screen: a 1080x1920 phone screen (engine stand-in; no Unity here).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;

        public static float dpi => 420f;

        // Nothing here goes to sleep; the setting is only kept.
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
