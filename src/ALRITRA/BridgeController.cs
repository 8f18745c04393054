/*
 * Holds the ALRITRA Java class handle and reacts to network changes. When the network becomes
 * available, it asks SOLRIFENCategory to preload through SdkMgr.MixtureAd and runs Net.Init if Net
 * is not yet initialised; losing the network only logs.
 */
using UnityEngine;
using Solrifen.Unity;

namespace ALRITRA
{
    public class BridgeController : BridgeBaseController<BridgeController>
    {
        public const string AD_CONTROLLER_PATH = "com.unity3d.player.tputlis";
        public AndroidJavaClass AndroidUtils;

        void Start()
        {
        }

        public void StartInit()
        {
            // AndroidUtils stays null on every other platform, so callers check it before each
            // CallStatic.
            if (Application.platform.Equals(RuntimePlatform.Android))
            {
                AndroidUtils = new AndroidJavaClass(AD_CONTROLLER_PATH);
            }
        }

        //android网络状态回调
        public void NetworkAvailable()
        {
            Debug.Log("SOLRIFEN NetworkAvailable");
            SOLRIFENCategory.PreloadAd(SdkMgr.MixtureAd, 2);
            if (!Net.IsInitialized())
            {
                Net.Init(null);
            }
        }

        public void NetworkUnAvailable()
        {
            Debug.Log("SOLRIFEN NetworkUnAvailable");
        }
    }
}
