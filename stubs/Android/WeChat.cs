// Stand-in for the WeChat open SDK, reached through com.unity3d.player.wutils; answers go to the TPWxController GameObject.
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;

namespace Android
{
    [JavaClass("com.unity3d.player.wutils")]
    public static class WeChat
    {
        /// <summary>The game's receiver (ALRITRA.TPWxController, named after its type).</summary>
        public const string Receiver = "TPWxController";
        /// <summary>Frames spent in WeChat's confirm screen before the app returns.</summary>
        public const int AuthFrames = 3;
        const string CodeChars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

        static string appId;

        public static void initSdk(string id, bool debug) { appId = id; }

        /// <summary>SendAuth: the user confirms in WeChat, which returns a fresh one-time code (WAuthSuccess);
        /// without initSdk the request never reaches WeChat (WAuthFailure).</summary>
        public static void sA()
        {
            if (string.IsNullOrEmpty(appId)) { UnityPlayer.UnitySendMessage(Receiver, "WAuthFailure", "WXAPI not registered"); return; }
            var code = new string(Enumerable.Range(0, 32).Select(_ => CodeChars[RandomNumberGenerator.GetInt32(CodeChars.Length)]).ToArray());
            Device.Later(AuthFrames - 1, () => UnityPlayer.UnitySendMessage(Receiver, "WAuthSuccess", code));
        }
    }
}
