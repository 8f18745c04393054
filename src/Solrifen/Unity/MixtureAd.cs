/*
 * Preloads, shows and cancels mixed ads through Java. Before each request it records the caller's
 * handlers in ImpController, so the later event relays reach them. Outside Android, preload and
 * show report failure synchronously through the supplied fail handler. Show also consults
 * TPGlobalData.isOpenAd before doing anything else.
 */
using Solrifen.Native;
using ALRITRA;
using UnityEngine;

namespace Solrifen.Unity
{
    public class MixtureAd : MonoBehaviour
    {
        /// <summary>
        /// Preloads with no listeners, which clears the load delegates.
        /// </summary>
        public void PreloadMixtureAd(string adId)
        {
            PreloadMixtureAd(adId, null, null);
        }

        public void PreloadMixtureAd(string adId, ADDelegate.DidLoaded didLoaded = null,
            ADDelegate.DidLoadFail didLoadFail = null)
        {
            // Assigned before the platform check, so the Java result reaches these handlers; a
            // preload with null handlers therefore detaches the previous preload's listeners.
            ImpController.Instance.mixtureDidLoadedDelegate = didLoaded;
            ImpController.Instance.mixtureDidLoadFailDelegate = didLoadFail;
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    ImpController.Instance.AndroidAdUtils.CallStatic("preloadMixtureAd", adId);
                }
            }
            else
            {
                // Outside Android the failure is reported synchronously, before this method
                // returns.
                didLoadFail?.Invoke(adId);
            }
        }

        public void ShowMixtureAd(string adId, ADDelegate.DidShow didShow = null, ADDelegate.DidFail didFail = null,
            ADDelegate.DidReward didReward = null, ADDelegate.DidHide didHide = null)
        {
            // Forwards with isOnlyCache false and no click handler, which also clears any click
            // handler stored by an earlier show.
            ShowMixtureAd(adId, false, didShow, didFail, didReward, didHide, null);
        }

        public void ShowMixtureAd(string adId, bool isOnlyCache, ADDelegate.DidShow didShow = null,
            ADDelegate.DidFail didFail = null,
            ADDelegate.DidReward didReward = null, ADDelegate.DidHide didHide = null,
            ADDelegate.DidClick didClick = null)
        {
            // When ads are turned off this reports a failure and returns before touching the delegates.
            if (TPGlobalData.isOpenAd == false)
            {
                didFail?.Invoke(adId);
                return;
            }
            // All five slots are overwritten, so passing null for a handler removes the one a
            // previous show had set.
            ImpController.Instance.mixtureDidShowDelegate = didShow;
            ImpController.Instance.mixtureDidFailDelegate = didFail;
            ImpController.Instance.mixturDidRewardDelegate = didReward;
            ImpController.Instance.mixturDidHideDelegate = didHide;
            ImpController.Instance.mixturDidClickDelegate = didClick;
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    Debug.Log("---------------------adId:" + adId);
                    // isOnlyCache goes to Java unchanged as a boolean.
                    ImpController.Instance.AndroidAdUtils.CallStatic("showMixtureAd", adId, isOnlyCache);
                }
            }
            else
            {
                didFail?.Invoke(adId);
            }
        }

        public void CancelMixtureAd(string adId)
        {
            // Only forwards the cancel. Stored handlers are not cleared, so any later relay event
            // still reaches the last show's handlers.
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    ImpController.Instance.AndroidAdUtils.CallStatic("cancelMixtureAd", adId);
                }
            }
        }
    }
}
