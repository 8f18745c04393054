/*
 * ShowBanner stores its handlers in ImpController's shared mixView slots and reports failure at
 * once; DismissBanner does nothing. The size and position arguments are not read.
 */
using Solrifen.Native;
using UnityEngine;

namespace Solrifen.Unity
{
    public class BannerAd : MonoBehaviour
    {
        public void ShowBanner(string adId, float heightPercent, float yPointPercent, ADDelegate.DidShow didShow = null,
            ADDelegate.DidFail didFail = null, ADDelegate.DidHide didHide = null)
        {
            ImpController.Instance.mixViewDidShowDelegate = didShow;
            ImpController.Instance.mixViewDidFailDelegate = didFail;
            ImpController.Instance.mixViewDidHideDelegate = didHide;
            didFail?.Invoke(adId);
        }

        public void DismissBanner(string adId)
        {
        }
    }
}
