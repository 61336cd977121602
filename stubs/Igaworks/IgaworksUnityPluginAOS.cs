// Stand-in for the IGAWorks Adbrix Android plug-in: events are recorded in memory and logged, nothing is sent.
using System.Collections.Generic;
using System.Globalization;
using StandIns;
using UnityEngine;

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        // The events sent in this run of the engine, oldest first.
        public static List<string> RecordedEvents
        {
            get { return StandInRunner.Session<State>().Events; }
        }

        public static void InitPlugin()
        {
            StandInRunner.Session<State>().Initialized = true;
            Debug.Log("Adbrix: plug-in initialised");
        }

        static void Record(string entry)
        {
            if (!StandInRunner.Session<State>().Initialized)
            {
                Debug.LogWarning("Adbrix: plug-in not initialised, event dropped: " + entry);
                return;
            }
            RecordedEvents.Add(entry);
            Debug.Log("Adbrix event: " + entry);
        }

        sealed class State
        {
            public readonly List<string> Events = new List<string>();
            public bool Initialized;
        }

        public static class Adbrix
        {
            public static void firstTimeExperience(string name)
            {
                Record("firstTimeExperience " + name);
            }

            public static void retention(string name)
            {
                Record("retention " + name);
            }

            public static void purchase(string orderId, string productId, string productName, double price, int quantity, string currencyString, string category)
            {
                Record(string.Format(CultureInfo.InvariantCulture, "purchase {0} {1} {2} {3} {4} {5} {6}",
                    orderId, productId, productName, price, quantity, currencyString, category));
            }

            // ISO 4217 codes.
            public static class Currency
            {
                public const string KR_KRW = "KRW";
                public const string US_USD = "USD";
                public const string JP_JPY = "JPY";
                public const string EU_EUR = "EUR";
                public const string UK_GBP = "GBP";
                public const string CH_CNY = "CNY";
                public const string TW_TWD = "TWD";
                public const string HK_HKD = "HKD";
                public const string ID_IDR = "IDR";
                public const string IN_INR = "INR";
                public const string RU_RUB = "RUB";
                public const string TH_THB = "THB";
                public const string VN_VND = "VND";
                public const string MY_MYR = "MYR";
            }
        }
    }
}
