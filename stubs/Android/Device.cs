// Stand-in for the Android phone itself: its stored identifiers, build profile and the activity/package info reached through com.unity3d.player.UnityPlayer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using UnityEngine;

namespace Android
{
    /// <summary>The phone: build profile plus identifiers generated on first use and kept in persistentDataPath/device.json.</summary>
    public static class Device
    {
        public const string Release = "12", Model = "M2102J2SC", BuildId = "SKQ1.211006.001", WebViewChrome = "96.0.4664.104";
        /// <summary>The APK's manifest versionCode and its packed channel (build-time values).</summary>
        public const int VersionCode = 7;
        public const string Channel = "official";

        static string loadedFrom;
        static Dictionary<string, string> ids;

        static string FilePath => Path.Combine(Application.persistentDataPath, "device.json");

        /// <summary>The identifier stored under key, made by create and saved the first time it is asked for.</summary>
        public static string Id(string key, Func<string> create)
        {
            var path = FilePath;
            if (ids == null || loadedFrom != path)
            {
                ids = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>() : new Dictionary<string, string>();
                loadedFrom = path;
            }
            if (!ids.TryGetValue(key, out var v) || string.IsNullOrEmpty(v))
            {
                ids[key] = v = create();
                File.WriteAllText(path, JsonConvert.SerializeObject(ids, Formatting.Indented));
            }
            return v;
        }

        public static string Hex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();
        public static int Digit() => RandomNumberGenerator.GetInt32(10);

        public static string AndroidId => Id("androidId", () => Hex(8));
        public static string OaId => Id("oaid", () => Guid.NewGuid().ToString());
        /// <summary>A 15-digit IMEI: 8-digit type code, 6-digit serial, Luhn check digit.</summary>
        public static string Imei => Id("imei", () =>
        {
            var d = new[] { 8, 6 }.Concat(Enumerable.Range(0, 12).Select(_ => Digit())).ToArray();
            int sum = 0;
            for (int i = 0; i < 14; i++) { int x = d[i] * (i % 2 == 1 ? 2 : 1); sum += x > 9 ? x - 9 : x; }
            return string.Concat(d) + (10 - sum % 10) % 10;
        });
        /// <summary>A randomized, locally administered unicast MAC, as Android gives apps per network.</summary>
        public static string Mac => Id("mac", () =>
        {
            var b = RandomNumberGenerator.GetBytes(6);
            b[0] = (byte)((b[0] & 0xFC) | 0x02);
            return string.Join(":", b.Select(x => x.ToString("x2")));
        });

        public static string UserAgent =>
            $"Mozilla/5.0 (Linux; Android {Release}; {Model} Build/{BuildId}; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/{WebViewChrome} Mobile Safari/537.36";

        /// <summary>Runs a after the given number of frames (0 = now).</summary>
        public static void Later(int frames, Action a)
        {
            if (frames <= 0) a();
            else Loop.Post(() => Later(frames - 1, a));
        }
    }

    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayerActivity
    {
        static readonly Activity activity = new Activity();
        public static AndroidJavaObject currentActivity => new AndroidJavaObject("android.app.Activity", activity);
    }

    [JavaClass("android.app.Activity")]
    public class Activity
    {
        static readonly PackageManager pm = new PackageManager();
        public string getPackageName() => Application.identifier;
        public AndroidJavaObject getPackageManager() => new AndroidJavaObject("android.content.pm.PackageManager", pm);
    }

    [JavaClass("android.content.pm.PackageManager")]
    public class PackageManager
    {
        /// <summary>Only this app is installed as far as the game can see; another name is Java's NameNotFoundException.</summary>
        public AndroidJavaObject getPackageInfo(string packageName, int flags)
        {
            if (packageName != Application.identifier) throw new InvalidOperationException("NameNotFoundException: " + packageName);
            return new AndroidJavaObject("android.content.pm.PackageInfo", new PackageInfo(packageName));
        }
    }

    [JavaClass("android.content.pm.PackageInfo")]
    public class PackageInfo
    {
        public PackageInfo(string packageName) { this.packageName = packageName; }
        public string packageName { get; }
        public string versionName => Application.version;
        public int versionCode => Device.VersionCode;
    }
}
