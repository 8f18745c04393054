/*
 * Wraps device and channel queries plus a few commands sent to Java. Instance methods rely on the
 * handle that SdkMgr.Init creates, and fall back to fixed values outside Android or when the
 * handle is absent. The static helpers create the handle themselves when it is null, instead of
 * skipping the call. The OAID arrives asynchronously through ImpController.oaIdDidResult rather
 * than as a return value.
 */
using Solrifen.Native;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Solrifen.Unity
{
    /// <summary>
    /// 提供一些工具类
    /// </summary>
    public class Utils : MonoBehaviour
    {
        public void GetOaId(CommonDelegate.DidResult didResult)
        {
            // Stored before the request so the Java reply, relayed by ImpController.OaId, finds
            // it; a later GetOaId replaces it.
            ImpController.Instance.oaIdDidResult = didResult;
            if (Application.platform == RuntimePlatform.Android)
            {
                // On Android with no handle, the request is dropped and the handler is never
                // called.
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    ImpController.Instance.AndroidAdUtils.CallStatic("getOaId");
                }
            }
            else
            {
                // Outside Android the result is null, delivered synchronously; didResult must not
                // be null, since it is called without a check.
                didResult(null);
            }
        }

        public string GetIMEI()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    // Synchronous Java call that returns the string directly, or null here when
                    // the platform or handle check fails.
                    return ImpController.Instance.AndroidAdUtils.CallStatic<string>("getIMEI");
                }
            }

            return null;
        }

        public string GetCountry()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    return ImpController.Instance.AndroidAdUtils.CallStatic<string>("getCountry");
                }
            }

            return null;
        }

        public string GetAndroidId()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    return ImpController.Instance.AndroidAdUtils.CallStatic<string>("getAndroidId");
                }
            }

            // Outside Android, or with no handle, the ID comes from the PlayerPrefs key "yuan", or
            // an empty string if that key was never set; GetIMEI and GetCountry return null in the
            // same case.
            string localYuan = PlayerPrefs.GetString("yuan", string.Empty);
            Debug.Log("本地ID: " + PlayerPrefs.GetString("yuan", string.Empty));

            return localYuan;
        }

        public bool IsVpn()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    // IsVpn, IsRoot, IsDebug and IsAgency each return false whenever the platform
                    // or handle check fails.
                    return ImpController.Instance.AndroidAdUtils.CallStatic<bool>("isVpn");
                }
            }

            return false;
        }

        public bool IsRoot()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    return ImpController.Instance.AndroidAdUtils.CallStatic<bool>("isRoot");
                }
            }

            return false;
        }

        public bool IsDebug()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    return ImpController.Instance.AndroidAdUtils.CallStatic<bool>("isDebug");
                }
            }

            return false;
        }

        public bool IsAgency()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    return ImpController.Instance.AndroidAdUtils.CallStatic<bool>("isAgency");
                }
            }

            return false;
        }

        public void GetBusinessResult(CommonDelegate.DidResult didResult)
        {
            // The handler is stored and then called at once with null, so the caller gets null
            // synchronously. A later BusinessCallback relay would call the same handler again.
            // didResult must not be null.
            ImpController.Instance.businessDidResult = didResult;
            didResult(null);
        }

        public void RequestPermissions()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    // Returns without waiting; no permission result is reported back through
                    // ImpController.
                    ImpController.Instance.AndroidAdUtils.CallStatic("requestPermissions");
                }
            }
        }

        public static void startAB(string config)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // Unlike the instance methods, the static helpers create the handle on demand, so
                // they do not depend on StartInit having run.
                if (ImpController.Instance.AndroidAdUtils == null)
                {
                    ImpController.Instance.AndroidAdUtils = new AndroidJavaClass("com.unity3d.player.unity");
                }

                // No null check follows, because the handle was ensured just above; the call
                // returns nothing.
                ImpController.Instance.AndroidAdUtils.CallStatic("startAB", config);
            }
        }

        public static void startFine(string config)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils == null)
                {
                    ImpController.Instance.AndroidAdUtils = new AndroidJavaClass("com.unity3d.player.unity");
                }

                ImpController.Instance.AndroidAdUtils.CallStatic("startFine", config);
            }
        }

        /// <summary>
        /// 获取渠道name
        /// </summary>
        /// <returns></returns>
        public static string GetChannelName()
        {
            // Starts empty, so outside Android the caller gets an empty string rather than null.
            string name = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils == null)
                {
                    ImpController.Instance.AndroidAdUtils = new AndroidJavaClass("com.unity3d.player.unity");
                }

                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    name = ImpController.Instance.AndroidAdUtils.CallStatic<string>("getChannelName");
                }
            }

            return name;
        }

        /// <summary>
        /// 关闭浏览器
        /// </summary>
        public static void CloseAd()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils == null)
                {
                    ImpController.Instance.AndroidAdUtils = new AndroidJavaClass("com.unity3d.player.unity");
                }

                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    // The call returns nothing, and no callback comes back to C#.
                    ImpController.Instance.AndroidAdUtils.CallStatic("closeAd");
                }
            }
        }

        /// <summary>
        /// 浏览器退回
        /// </summary>
        public static void OpenAd()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils == null)
                {
                    ImpController.Instance.AndroidAdUtils = new AndroidJavaClass("com.unity3d.player.unity");
                }

                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    // Same pattern as CloseAd, with a different Java method name.
                    ImpController.Instance.AndroidAdUtils.CallStatic("openAd");
                }
            }
        }

        /// <summary>
        /// 获取userAgent
        /// </summary>
        /// <returns></returns>
        public static string GetUserAgent()
        {
            // Defaults to an empty string outside Android, matching GetChannelName.
            string value = string.Empty;
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils == null)
                {
                    ImpController.Instance.AndroidAdUtils = new AndroidJavaClass("com.unity3d.player.unity");
                }

                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    value = ImpController.Instance.AndroidAdUtils.CallStatic<string>("getUserAgent");
                }
            }

            return value;
        }
    }
}
