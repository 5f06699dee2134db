// Stands in for the Appodeal ads SDK (AppodealAds.Unity): ads are ready once initialized; show calls the listener back on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialShown();
        void onInterstitialClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1, REWARDED_VIDEO = 2;

        static int s_types; // ad types initialized
        static IInterstitialAdListener s_inter;
        static IRewardedVideoAdListener s_video;
        static List<(long frame, Action call)> s_queue = new List<(long, Action)>();

        static Appodeal()
        {
            Engine.TweenStep += Step;
            Engine.OnReset += () => { s_types = 0; s_inter = null; s_video = null; s_queue.Clear(); };
        }

        // Runs what was asked for on an earlier frame.
        static void Step()
        {
            foreach (var q in s_queue.ToArray())
            {
                if (q.frame >= Engine.s_frame) continue;
                s_queue.Remove(q);
                try { q.call(); } catch (Exception e) { Engine.Report(e); }
            }
        }

        static string Name(int types) => ((types & REWARDED_VIDEO) != 0 ? "REWARDED_VIDEO " : "") + ((types & INTERSTITIAL) != 0 ? "INTERSTITIAL" : "");

        static void Later(string line, Action call) => s_queue.Add((Engine.s_frame, () => { Console.WriteLine("Appodeal: " + line); call(); }));

        public static void initialize(string appKey, int adTypes)
        {
            Console.WriteLine("Appodeal: initialize " + Name(adTypes).Trim());
            s_types |= adTypes;
        }

        /// <summary>
        /// Reports an ad type as loaded as soon as it has been initialized, with nothing fetched,
        /// while the real SDK returns true only once an ad has actually loaded.
        /// </summary>
        public static bool isLoaded(int adType) => (s_types & adType) != 0;
        public static bool canShow(int adType) => isLoaded(adType);
        public static bool isPrecache(int adType) => false;
        public static void cache(int adType) => Console.WriteLine("Appodeal: cache " + Name(adType).Trim());
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => s_inter = listener;
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => s_video = listener;

        public static bool show(int adType)
        {
            bool ok = isLoaded(adType);
            Console.WriteLine("Appodeal: show " + Name(adType).Trim() + (ok ? "" : ": not loaded"));
            if (!ok) return false;
            if (adType == REWARDED_VIDEO)
                Later("rewarded video shown, finished, closed", () =>
                {
                    s_video?.onRewardedVideoShown();
                    // Always grants an amount of 1 named "reward" and closes with finished set to
                    // true, whereas the real SDK passes the reward configured for the ad and may
                    // report an unfinished view.
                    s_video?.onRewardedVideoFinished(1, "reward");
                    s_video?.onRewardedVideoClosed(true);
                });
            else
                Later("interstitial shown, closed", () => { s_inter?.onInterstitialShown(); s_inter?.onInterstitialClosed(); });
            return true;
        }
    }
}
