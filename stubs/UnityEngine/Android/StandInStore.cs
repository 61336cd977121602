// Stand-in for the Unity activity's Java side that the game calls: the project's Google Play billing bridge and the package manager. Every purchase answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StandIns;

namespace UnityEngine
{
    // The current activity. Answers reach the listener object by SendMessage on the next frame.
    public sealed class StandInStore : AndroidJavaObject
    {
        const string ResultOk = "0";                // BILLING_RESPONSE_RESULT_OK
        const string ResultUserCancelled = "-1005"; // IABHELPER_USER_CANCELLED
        const string Currency = "USD";

        /// <summary>
        /// Prices are fixed in USD here, while Google Play gives each product the price and
        /// currency set for the buyer's country.
        /// </summary>
        static readonly Dictionary<string, decimal> Catalogue = new Dictionary<string, decimal>
        {
            { "com.wzc.price2000", 1.99m },
            { "com.wzc.price5000", 4.99m },
            { "com.wzc.price10000", 9.99m },
            { "com.wzc.price30000", 29.99m },
            { "com.wzc.price50000", 49.99m },
            { "com.wzc.price100000", 99.99m },
            { "com.wzc.removeads.price10000", 9.99m },
            { "com.wzc.removeads.price30000", 29.99m },
        };

        internal StandInStore()
        {
        }

        // Tests only: records a paid purchase of the SKU, delivered by the next purchase of that
        // SKU or the next recovery check.
        public static void RecordPurchaseForTest(string sku)
        {
            State.Paid.Add(sku);
        }

        static StoreState State
        {
            get { return StandInRunner.Session<StoreState>(); }
        }

        internal override object Invoke(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "SetEventListenerObjectName":
                    State.Listener = (string)args[0];
                    return null;
                case "Initilaize":
                    State.Skus = ((string)args[3]).Split(',');
                    // Set-up never fails here, while on a device Google Play billing set-up can
                    // fail, for example when billing is unavailable.
                    Send("onSetupFinished", ResultOk);
                    return null;
                case "RequestSKUPrices":
                    SendPrices();
                    return null;
                case "CheckRecoveryPurchase":
                    CheckRecovery();
                    return null;
                case "PurchaseItem":
                    Purchase((string)args[0]);
                    return null;
                case "getPackageManager":
                    return new PackageManager();
                default:
                    return base.Invoke(methodName, args);
            }
        }

        // Prices in the order the SKUs were given at set-up: "$1.99@..." and "USD@1990000@...".
        static void SendPrices()
        {
            var skus = State.Skus;
            if (skus == null || skus.Any(sku => !Catalogue.ContainsKey(sku)))
            {
                Send("onRecivedSKUPrice", "Error");
                Send("onRecivedSKUAmountPrice", "Error");
                return;
            }
            var prices = skus.Select(sku => "$" + Catalogue[sku].ToString("0.00", CultureInfo.InvariantCulture));
            var micros = skus.Select(sku => ((long)(Catalogue[sku] * 1000000m)).ToString(CultureInfo.InvariantCulture));
            Send("onRecivedSKUPrice", string.Join("@", prices));
            Send("onRecivedSKUAmountPrice", Currency + "@" + string.Join("@", micros));
        }

        static void CheckRecovery()
        {
            var paid = State.Paid;
            if (paid.Count == 0)
            {
                Send("onRecoveryPurchaseStart", "");
                return;
            }
            string sku = paid[0];
            paid.RemoveAt(0);
            Send("onRecoveryPurchaseStart", sku);
            Send("onPurchaseFinished", sku);
        }

        static void Purchase(string sku)
        {
            // No purchase screen appears here. Unless a test recorded the SKU, every purchase
            // answers user-cancelled at once, while Google Play shows its purchase dialog and
            // waits for the user.
            if (State.Paid.Remove(sku))
            {
                Send("onPurchaseFinished", sku);
            }
            else
            {
                Send("onError", ResultUserCancelled);
            }
        }

        static void Send(string method, string argument)
        {
            string listener = State.Listener;
            StandInRunner.NextFrame(() =>
            {
                var target = Engine.LiveObjects.FirstOrDefault(go => go.name == listener && go.activeInHierarchy);
                if (target == null)
                {
                    Debug.LogWarning("SendMessage: object " + listener + " not found");
                    return;
                }
                target.SendMessage(method, argument);
            });
        }

        sealed class StoreState
        {
            public string Listener;
            public string[] Skus;
            public readonly List<string> Paid = new List<string>();
        }

        // Nothing else is installed on the stand-in device.
        sealed class PackageManager : AndroidJavaObject
        {
            internal override object Invoke(string methodName, object[] args)
            {
                return methodName == "getLaunchIntentForPackage" ? null : base.Invoke(methodName, args);
            }
        }
    }
}
