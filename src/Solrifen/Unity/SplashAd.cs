/*
 * Starts or cancels the cold-start full-screen splash through Java on Android; PreloadSplash and
 * ShowSplash take arguments but do nothing.
 */
using Solrifen.Native;
using UnityEngine;

namespace Solrifen.Unity
{
    public class SplashAd : MonoBehaviour
    {
        public void PreloadSplash(string adId, long delayLoad)
        {
        }

        public void ShowSplash(string adId)
        {
        }

        //冷启动全屏视频
        public void showLaunchGameSplash()
        {
            // No handlers are registered, so no result comes back through ImpController.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    ImpController.Instance.AndroidAdUtils.CallStatic("showLaunchGameSplash");
                }
            }
        }

        //冷启动全屏视频页面取消
        public void cancelLaunchGameSplash()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    // The cancel needs no handler either and returns nothing to C#.
                    ImpController.Instance.AndroidAdUtils.CallStatic("cancelLaunchGameSplash");
                }
            }
        }
    }
}
