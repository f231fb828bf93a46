// Stand-in for Unity Ads (UnityEngine.Advertisements). No ad service: Show prints the placement and
// keeps the callback until the host ends the ad with the result the user picks.
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;
        static ShowOptions showing;

        public static bool isShowing { get { return showing != null; } }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        /// <summary>True once initialised.</summary>
        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            EngineHost.Print("ad: showing " + placementId);
            showing = options;
        }

        /// <summary>Host: ends the ad that is showing and calls its callback once; false when none shows.</summary>
        public static bool EndShowing(ShowResult result)
        {
            ShowOptions options = showing;
            if (options == null) return false;
            showing = null;
            EngineHost.Print("ad: " + result);
            if (options.resultCallback != null) options.resultCallback(result);
            return true;
        }

        internal static void Reset()
        {
            initialized = false;
            showing = null;
        }
    }
}
