/*
 * Builds a persistent GameObject once per process, carrying this component and the
 * BridgeController singleton. Static calls then ask Java to start or stop network-change
 * monitoring. Init must run first, because both registration calls go through the controller's
 * AndroidUtils handle. StartInit creates that handle on Android only.
 */
using UnityEngine;

namespace ALRITRA
{
    public class TPSDKBridge:MonoBehaviour
    {
        private static bool _isInitialized;
        public static bool isInitialized
        {
            get { return _isInitialized; }
        }


        public static void Init()
        {
            if (_isInitialized)
            {
                return;
            }

            string bridgeName = typeof(TPSDKBridge).Name;
            // If an object with this name already exists, no controller is built, yet
            // _isInitialized is still set below, so later Init calls return early.
            if (!GameObject.Find(bridgeName))
            {
                GameObject adsMgr = new GameObject(bridgeName);
                adsMgr.AddComponent<TPSDKBridge>();

                //初始化平台类
                BridgeBaseController<BridgeController>.Start(adsMgr.transform);
                BridgeBaseController<BridgeController>.Instance.StartInit();

                // Keeps the bridge object and its controller alive across scene loads.
                DontDestroyOnLoad(adsMgr);
            }

            _isInitialized = true;
        }
        
        public static void RegisterNetworkChange()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (BridgeBaseController<BridgeController>.Instance.AndroidUtils != null)
                {
                    BridgeBaseController<BridgeController>.Instance.AndroidUtils.CallStatic("registerNetworkChange");
                }
            }
        }

        public static void UnRegisterNetworkChange()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (BridgeBaseController<BridgeController>.Instance.AndroidUtils != null)
                {
                    BridgeBaseController<BridgeController>.Instance.AndroidUtils.CallStatic("unregisterNetworkChange");
                }
            }
        }
    }
}
