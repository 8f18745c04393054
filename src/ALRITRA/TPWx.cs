/*
 * Sets up the TPWx bridge once per run. Init creates a GameObject carrying this component that is
 * kept across scene loads, starts TPWxController on it and, on Android, calls initSdk through the
 * controller's AndroidUtils. SendAuth stores the success and failure callbacks on the controller.
 * On Android it then calls the static sA method; on any other platform it reports failure at once
 * through the controller.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    public class TPWx : MonoBehaviour
    {
        /// <summary>
        /// Set even when an object of this name already exists, so every later Init call does
        /// nothing.
        /// </summary>
        private static bool _isInitialized = false;

        public static void Init(string appId, bool debug)
        {
            if (!_isInitialized)
            {
                string objName = typeof(TPWx).Name;
                if (!GameObject.Find(objName))
                {
                    GameObject gameObject = new GameObject(objName);
                    gameObject.AddComponent<TPWx>();
                    TPWxController.Start(gameObject.transform);
                    TPWxController.Instance.StartInit();
                    // Kept across scene loads so the controller and its stored callbacks survive.
                    DontDestroyOnLoad(gameObject);
                }

                _isInitialized = true;

                if (Application.platform == RuntimePlatform.Android)
                {
                    if (TPWxController.Instance.AndroidUtils != null)
                    {
                        TPWxController.Instance.AndroidUtils.CallStatic("initSdk", appId, debug);
                    }
                }
            }
        }

        public static void SendAuth(TPWxDelegate.WAuthSuccess didSuccess = null, TPWxDelegate.WAuthFailure didFailure = null)
        {
            
            // Stored before the native call so the controller holds them when the result comes
            // back; a second SendAuth replaces the callbacks of the first.
            TPWxController.Instance.wAuthSuccessDelegate = didSuccess;
            TPWxController.Instance.wAuthFailureDelegate = didFailure;

            if (Application.platform == RuntimePlatform.Android)
            {
                if (TPWxController.Instance.AndroidUtils != null)
                {
                    if (TPWxController.Instance.wAuthSuccessDelegate == null)
                    {
                        Debug.Log("xxxxxxxxxxxxxxxxxxxxx");
                    }

                    TPWxController.Instance.AndroidUtils.CallStatic("sA");
                }
            }
            else
            {
                TPWxController.Instance.WAuthFailure("RuntimePlatform Not Android");
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
