// Stand-in for the phone's ad SDK and device helpers, reached through com.unity3d.player.unity; answers go to the ImpController GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
    [JavaClass("com.unity3d.player.unity")]
    public static class AdSdk
    {
        /// <summary>The game's receiver (Solrifen.Native.ImpController, named after its type).</summary>
        public const string Receiver = "ImpController";

        static bool adsOpen = true, launchSplash;
        static string uk;
        static readonly HashSet<string> cached = new HashSet<string>();      // preloaded, not yet shown
        static readonly HashSet<string> shownViews = new HashSet<string>();  // feed views on screen
        static readonly Dictionary<string, int> showTicket = new Dictionary<string, int>(), viewTicket = new Dictionary<string, int>();

        static void Send(string method, string arg) => UnityPlayer.UnitySendMessage(Receiver, method, arg ?? "");
        static int Next(Dictionary<string, int> t, string adId) => t[adId] = (t.TryGetValue(adId, out var n) ? n : 0) + 1;
        static bool Current(Dictionary<string, int> t, string adId, int n) => t.TryGetValue(adId, out var m) && m == n;

        // ---- full-screen (reward/interstitial) ads ----
        public static void preloadMixtureAd(string adId)
        {
            Device.Later(1, () =>
            {
                if (!adsOpen) { Send("MixtureLoadFail", adId); return; }
                cached.Add(adId);
                Send("MixtureLoaded", adId);
            });
        }

        /// <summary>Plays the ad: MixtureShow, MixtureReward, MixtureHide on successive frames. Without a cached
        /// ad it loads first (one frame), or fails at once when isOnlyCache; cancelMixtureAd stops it before it shows.</summary>
        public static void showMixtureAd(string adId, bool isOnlyCache)
        {
            bool hadCache = cached.Remove(adId);
            if (!adsOpen || (isOnlyCache && !hadCache)) { Send("MixtureFail", adId); return; }
            int ticket = Next(showTicket, adId);
            Device.Later(hadCache ? 1 : 2, () =>
            {
                if (!Current(showTicket, adId, ticket)) return;
                showTicket.Remove(adId);
                Send("MixtureShow", adId);
                Device.Later(1, () => Send("MixtureReward", adId));
                Device.Later(2, () => Send("MixtureHide", adId));
            });
        }

        public static void cancelMixtureAd(string adId) => showTicket.Remove(adId);

        /// <summary>The SDK-wide ad switch the game flips from its "ad" strategy.</summary>
        public static void openAd() => adsOpen = true;
        public static void closeAd() => adsOpen = false;

        // ---- feed (native) views ----
        public static void showMixtureView(string adId, float yPointPercent, float maxHeight)
        {
            if (!adsOpen) { Send("MixtureViewFail", adId); return; }
            int ticket = Next(viewTicket, adId);
            Device.Later(1, () =>
            {
                if (!Current(viewTicket, adId, ticket)) return;
                shownViews.Add(adId);
                Debug.Log($"MixtureView {adId} shown at {yPointPercent:0.###} height {maxHeight:0.###}");
                Send("MixtureViewShow", adId);
            });
        }

        public static void dismissMixtureView(string adId)
        {
            viewTicket.Remove(adId);
            if (shownViews.Remove(adId)) Send("MixtureViewHide", adId);
        }

        // ---- launch splash (no callbacks to the game) ----
        public static void showLaunchGameSplash() { launchSplash = adsOpen; }
        public static void cancelLaunchGameSplash() { launchSplash = false; }

        // ---- device info ----
        public static string getAndroidId() => Device.AndroidId;
        public static string getIMEI() => Device.Imei;
        public static string getMac() => Device.Mac;
        public static void getOaId() { var id = Device.OaId; Send("OaId", id); }
        public static string getCountry() => "CN";
        public static string getChannelName() => Device.Channel;
        public static string getUserAgent() => Device.UserAgent;
        public static bool isAgency() => false;
        public static bool isDebug() => false;
        public static bool isRoot() => false;
        public static bool isVpn() => false;
        public static void requestPermissions() { }

        // ---- user, experiments, analytics ----
        public static void setUk(string value) { uk = value; }
        public static void startAB(string config) => Debug.Log("startAB " + config);
        public static void startFine(string config) => Debug.Log("startFine " + config);

        /// <summary>Prints `trackEvent &lt;event&gt; [id=&lt;eventId&gt;] [version=&lt;configVersionId&gt;] &lt;params json or {}&gt;`.</summary>
        public static void trackEvent(string eventName, string eventId, string configVersionId, string paramsJson)
        {
            var line = "trackEvent " + eventName;
            if (!string.IsNullOrEmpty(eventId)) line += " id=" + eventId;
            if (!string.IsNullOrEmpty(configVersionId)) line += " version=" + configVersionId;
            line += " " + (string.IsNullOrEmpty(paramsJson) ? "{}" : paramsJson);
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }
    }
}
