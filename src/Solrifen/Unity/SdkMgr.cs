/*
 * Builds the Solrifen SDK root once: a persistent GameObject carrying every facade component, each
 * exposed through a static field. The same object holds the ImpController singleton, whose Java
 * handle the facades use. Init must run before any static field is read, since the fields stay
 * null until then.
 */
using Solrifen.Native;
using UnityEngine;


namespace Solrifen.Unity
{
    public class SdkMgr : MonoBehaviour
    {
        public static AppWallAd AppWallAd;
        public static MixtureView MixtureView;
        public static MixtureAd MixtureAd;
        public static BannerAd BannerAd;
        public static SplashAd SplashAd;
        public static EventTracker EventTracker;
        public static Utils Utils;

        private static bool _isInitialized;

        /// <summary>
        /// 初始化方法
        /// </summary>
        public static void Init()
        {
            if (_isInitialized)
            {
                return;
            }

            string adsMgrName = typeof(SdkMgr).Name;
            // If an object named SdkMgr already exists, nothing is added and the static fields
            // stay unset, yet _isInitialized is still set below.
            if (!GameObject.Find(adsMgrName))
            {
                GameObject adsMgr = new GameObject(adsMgrName);
                adsMgr.AddComponent<SdkMgr>();
                //关联的Unity类
                AppWallAd = adsMgr.AddComponent<Solrifen.Unity.AppWallAd>();
                MixtureView = adsMgr.AddComponent<Solrifen.Unity.MixtureView>();
                MixtureAd = adsMgr.AddComponent<Solrifen.Unity.MixtureAd>();
                BannerAd = adsMgr.AddComponent<Solrifen.Unity.BannerAd>();
                SplashAd = adsMgr.AddComponent<Solrifen.Unity.SplashAd>();
                EventTracker = adsMgr.AddComponent<Solrifen.Unity.EventTracker>();
                Utils = adsMgr.AddComponent<Solrifen.Unity.Utils>();

                //初始化平台类
                BaseController<ImpController>.Start(adsMgr.transform);
                // StartInit creates the Java handle on Android, once the facade components are
                // attached.
                BaseController<ImpController>.Instance.StartInit();
                DontDestroyOnLoad(adsMgr);
            }

            _isInitialized = true;
        }

        //设置推广UK
        public static void SetUk(string uk)
        {
            // Skipped without notice outside Android or when the handle is missing.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    ImpController.Instance.AndroidAdUtils.CallStatic("setUk", uk);
                }
            }
        }

        void Start()
        {
            Debug.Log("SDK begin init");
        }

        void Update()
        {
        }
    }
}
