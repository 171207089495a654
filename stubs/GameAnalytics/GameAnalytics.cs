// Stand-in for GameAnalyticsSDK.GameAnalytics (GameAnalytics Unity SDK): keeps every event the game
// sends in Events (in order) and logs it with Debug.Log; nothing leaves the machine.
// The SDK's enums (GAProgressionStatus, GAResourceFlowType ...) are declared in the game's own
// src/GameAnalyticsSDK, which this assembly cannot see, so the calls taking them are generic over the
// enum type; callers write them exactly as with the SDK.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public partial class GameAnalytics
    {
        /// <summary>One event as sent: its kind ("design", "resource", "business", "progression"),
        /// its id (the call's parts joined with ':': design "name", resource
        /// "flowType:currency:itemType:itemId", business "currency:itemType:itemId", progression
        /// "status:p01:p02[:p03]") and its value (amount, score), if any.</summary>
        public partial class Event
        {
            public string Category;
            public string EventId;
            public double? Value;

            public override string ToString()
            {
                return Category + " " + EventId + (Value == null ? "" : " " + Value.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public static readonly List<Event> Events = new List<Event>();

        public static bool Initialized { get; private set; }

        public static string CustomDimension01 { get; private set; }

        static GameAnalytics()
        {
            Engine.OnReset += () =>
            {
                Events.Clear();
                Initialized = false;
                CustomDimension01 = null;
            };
        }

        public static void Initialize()
        {
            Initialized = true;
            Debug.Log("#GameAnalytics# Initialized");
        }

        public static void NewDesignEvent(string eventName)
        {
            Add("design", eventName, null);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Add("design", eventName, eventValue);
        }

        public static void NewResourceEvent<TFlowType>(TFlowType flowType, string currency, float amount, string itemType, string itemId)
            where TFlowType : struct, Enum
        {
            Add("resource", Join(flowType.ToString(), currency, itemType, itemId), amount);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Add("business", Join(currency, itemType, itemId), amount);
        }

        public static void NewProgressionEvent<TStatus>(TStatus progressionStatus, string progression01, string progression02)
            where TStatus : struct, Enum
        {
            Add("progression", Join(progressionStatus.ToString(), progression01, progression02), null);
        }

        public static void NewProgressionEvent<TStatus>(TStatus progressionStatus, string progression01, string progression02, string progression03)
            where TStatus : struct, Enum
        {
            Add("progression", Join(progressionStatus.ToString(), progression01, progression02, progression03), null);
        }

        public static void NewProgressionEvent<TStatus>(TStatus progressionStatus, string progression01, string progression02, int score)
            where TStatus : struct, Enum
        {
            Add("progression", Join(progressionStatus.ToString(), progression01, progression02), score);
        }

        public static void SetCustomDimension01(string customDimension)
        {
            CustomDimension01 = customDimension;
            Debug.Log("#GameAnalytics# custom dimension 01 " + customDimension);
        }

        private static void Add(string category, string eventId, double? value)
        {
            var e = new Event { Category = category, EventId = eventId, Value = value };
            Events.Add(e);
            Debug.Log("#GameAnalytics# " + e);
        }

        private static string Join(params string[] parts)
        {
            return string.Join(":", parts);
        }
    }
}
