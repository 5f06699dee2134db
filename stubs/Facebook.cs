// Stands in for the Facebook SDK (Facebook.Unity): Init succeeds at once; app events and purchases print one line each.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class AppEventName
    {
        public const string CompletedTutorial = "CompletedTutorial", AchievedLevel = "AchievedLevel";
    }

    public static class AppEventParameterName
    {
        public const string Success = "Success", Level = "Level";
    }

    public static class FB
    {
        /// <summary>
        /// Engine.Reset clears IsInitialized, so each test must call Init again; the SDK itself has
        /// no such reset.
        /// </summary>
        static FB() { Engine.OnReset += () => IsInitialized = false; }

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            Console.WriteLine("FB: Init");
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() => Console.WriteLine("FB: ActivateApp");

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Console.WriteLine("FB: LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum : "") + " " + JsonSerializer.Serialize(parameters));

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) =>
            Console.WriteLine("FB: LogPurchase " + logPurchase + " " + currency + " " + JsonSerializer.Serialize(parameters));
    }
}
