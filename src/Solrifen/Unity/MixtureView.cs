/*
 * Shows and dismisses an information-flow ad view through Java. It uses the same mixView delegate
 * slots as BannerAd, so a banner call and a view call replace each other's handlers. adClick
 * stores click-result handlers and reports failure at once.
 */
using Solrifen.Native;
using UnityEngine;

namespace Solrifen.Unity
{
    public class MixtureView : MonoBehaviour
    {
        public void ShowMixtureView(string adId, float yPointPercent, float maxHeight, ADDelegate.DidShow didShow = null,
            ADDelegate.DidFail didFail = null, ADDelegate.DidHide didHide = null, ADDelegate.DidClick didClick = null)
        {
            ImpController.Instance.mixViewDidShowDelegate = didShow;
            ImpController.Instance.mixViewDidFailDelegate = didFail;
            ImpController.Instance.mixViewDidHideDelegate = didHide;
            ImpController.Instance.mixViewDidClickDelegate = didClick;
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    // Position and maximum height go to Java unchanged as floats; no range check
                    // happens here.
                    ImpController.Instance.AndroidAdUtils.CallStatic("showMixtureView", adId, yPointPercent, maxHeight);
                }
            }
            else
            {
                didFail?.Invoke(adId);
            }
        }

        public void DismissMixtureView(string adId)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    // Dismissal leaves the stored handlers in place.
                    ImpController.Instance.AndroidAdUtils.CallStatic("dismissMixtureView", adId);
                }
            }
        }


        public void adClick(string adId, CommonDelegate.DidSuccess didSuccess, CommonDelegate.DidFail didFail)
        {
            ImpController.Instance.clickDidSuccess = didSuccess;
            ImpController.Instance.clickDidFail = didFail;
            // didFail must not be null, because it is invoked directly without a check.
            didFail();
        }

        public void adClick()
        {
        }
    }
}
