// Stand-in for the Facebook SDK's FB app-events API: events are recorded in memory and logged, nothing is sent.
using System.Collections.Generic;
using System.Globalization;
using StandIns;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        // The events logged in this run of the engine, oldest first.
        public static List<string> LoggedEvents
        {
            get { return StandInRunner.Session<State>().Events; }
        }

        public static bool IsInitialized
        {
            get { return StandInRunner.Session<State>().Initialized; }
        }

        // Initialises on the next frame, then calls onInitComplete.
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            // onHideUnity is never called in this stub, unlike the SDK, which calls it when its
            // own views hide or show the game.
            StandInRunner.NextFrame(() =>
            {
                StandInRunner.Session<State>().Initialized = true;
                Debug.Log("FB: initialised");
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp()
        {
            Record("fb_mobile_activate_app");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // The parameters are dropped here, while the SDK sends them with the event.
            Record(valueToSum.HasValue ? logEvent + " " + Format(valueToSum.Value) : logEvent);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Record("fb_mobile_purchase " + Format(logPurchase) + " " + currency);
        }

        static string Format(float value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        static void Record(string entry)
        {
            LoggedEvents.Add(entry);
            Debug.Log("FB event: " + entry);
        }

        sealed class State
        {
            public readonly List<string> Events = new List<string>();
            public bool Initialized;
        }
    }
}
