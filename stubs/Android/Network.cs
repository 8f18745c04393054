// Stand-in for the phone's connectivity service, reached through com.unity3d.player.tputlis; changes go to the BridgeController GameObject.
using UnityEngine;

namespace Android
{
    [JavaClass("com.unity3d.player.tputlis")]
    public static class NetworkWatch
    {
        /// <summary>The game's receiver (ALRITRA.BridgeController, named after its type).</summary>
        public const string Receiver = "BridgeController";

        static bool registered;
        static int generation;     // bumped on each register/unregister, so an old watcher stops
        static bool lastUp;

        static bool Up => Application.internetReachability != NetworkReachability.NotReachable;

        /// <summary>Watches reachability once a frame and reports each change (NetworkAvailable / NetworkUnAvailable);
        /// the state at registration is the baseline, like a receiver that skips the initial sticky broadcast.
        /// Registering again while registered changes nothing.</summary>
        public static void registerNetworkChange()
        {
            if (registered) return;
            registered = true;
            int gen = ++generation;
            lastUp = Up;
            void Watch()
            {
                if (generation != gen) return;
                if (Up != lastUp)
                {
                    lastUp = Up;
                    UnityPlayer.UnitySendMessage(Receiver, lastUp ? "NetworkAvailable" : "NetworkUnAvailable", "");
                }
                Loop.Post(Watch);
            }
            Loop.Post(Watch);
        }

        public static void unregisterNetworkChange() { registered = false; generation++; }
    }
}
