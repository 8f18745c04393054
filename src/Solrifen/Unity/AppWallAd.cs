/*
 * Stores the caller's app-wall handlers in ImpController, then reports failure at once through
 * didFail. No Java call is made, and rewardAmount and title are not read.
 */
using Solrifen.Native;
using UnityEngine;

namespace Solrifen.Unity
{
    /// <summary>
    /// 应用墙广告
    /// </summary>
    public class AppWallAd : MonoBehaviour
    {
        public void showAppWall(string adId, double rewardAmount, string title, ADDelegate.DidShow didShow = null,
            ADDelegate.DidFail didFail = null,
            ADDelegate.DidReward didReward = null, ADDelegate.DidHide didHide = null)
        {
            ImpController.Instance.wallDidShowDelegate = didShow;
            ImpController.Instance.wallDidFailDelegate = didFail;
            ImpController.Instance.wallDidRewardDelegate = didReward;
            ImpController.Instance.wallDidHideDelegate = didHide;
            didFail?.Invoke(adId);
        }
    }
}
