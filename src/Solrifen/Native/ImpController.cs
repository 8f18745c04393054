/*
 * Central holder for the Solrifen Java class handle and for the delegates that ad and utility
 * calls register. The facades store their callbacks in these fields and then call Java. Each event
 * method here only invokes the matching field. Because every facade assigns with =, a new request
 * replaces the previous handlers in its group. Some groups are shared: BannerAd and MixtureView
 * both use the mixView fields.
 */
using System.Collections.Generic;
using UnityEngine;
using Solrifen.Unity;
using ALRITRA;

namespace Solrifen.Native
{
    public class ImpController : BaseController<ImpController>
    {
        /// <summary>
        /// The Java class behind every CallStatic in the Solrifen namespace; Utils repeats this
        /// literal when it creates the class lazily, so both must change together.
        /// </summary>
        public const string AD_CONTROLLER_PATH = "com.unity3d.player.unity";
        /// <summary>
        /// Created by StartInit on Android, or on demand by the static helpers in Utils. Every call
        /// site either checks it for null or creates it first.
        /// </summary>
        public AndroidJavaClass AndroidAdUtils;

        //聚合广告回调
        public ADDelegate.DidLoaded mixtureDidLoadedDelegate;
        /// <summary>
        /// Load delegates are replaced with = in PreloadMixtureAd, so only the most recent preload's
        /// handlers receive load results.
        /// </summary>
        public ADDelegate.DidLoadFail mixtureDidLoadFailDelegate;
        /// <summary>
        /// ShowMixtureAd replaces the fail, show, reward, hide and click handlers together, so each
        /// show overwrites all five and sets unused ones to null.
        /// </summary>
        public ADDelegate.DidFail mixtureDidFailDelegate;
        public ADDelegate.DidShow mixtureDidShowDelegate;
        public ADDelegate.DidReward mixturDidRewardDelegate;
        public ADDelegate.DidHide mixturDidHideDelegate;
        public ADDelegate.DidClick mixturDidClickDelegate;

        //聚合信息流广告回调
        public ADDelegate.DidFail mixViewDidFailDelegate;
        /// <summary>
        /// Shared by BannerAd.ShowBanner and MixtureView.ShowMixtureView: whichever ran last owns
        /// the show, fail and hide handlers.
        /// </summary>
        public ADDelegate.DidShow mixViewDidShowDelegate;
        public ADDelegate.DidHide mixViewDidHideDelegate;
        public ADDelegate.DidClick mixViewDidClickDelegate;
        /// <summary>
        /// Set by MixtureView.adClick and invoked by MixtureViewClickSuccess or
        /// MixtureViewClickFail.
        /// </summary>
        public CommonDelegate.DidSuccess clickDidSuccess;
        public CommonDelegate.DidFail clickDidFail;

        //应用墙广告回调
        public ADDelegate.DidFail wallDidFailDelegate;
        /// <summary>
        /// All four app-wall handlers are assigned together by AppWallAd.showAppWall.
        /// </summary>
        public ADDelegate.DidShow wallDidShowDelegate;
        public ADDelegate.DidReward wallDidRewardDelegate;
        public ADDelegate.DidHide wallDidHideDelegate;

        //渠道回退
        public CommonDelegate.DidResult channelDidResult;

        //oaid
        public CommonDelegate.DidResult oaIdDidResult;

        //业务回调结果
        public CommonDelegate.DidResult businessDidResult;

        private void Start()
        {
        }

        /// <summary>
        /// Outside Android the handle stays null, and the facades take their non-Android branches
        /// instead.
        /// </summary>
        public void StartInit()
        {
            if (Application.platform.Equals(RuntimePlatform.Android))
            {
                AndroidAdUtils = new AndroidJavaClass(AD_CONTROLLER_PATH);
            }
        }

        private Dictionary<string, ADDelegate.DidLoaded> didLoadedDict =
            new Dictionary<string, ADDelegate.DidLoaded>();

        //聚合广告
        public void MixtureLoaded(string adId)
        {
            // The null-conditional call turns an event with no registered handler into a no-op;
            // every relay below works the same way.
            mixtureDidLoadedDelegate?.Invoke(adId);
        }

        public void MixtureLoadFail(string adId)
        {
            mixtureDidLoadFailDelegate?.Invoke(adId);
        }

        public void MixtureFail(string adId)
        {
            mixtureDidFailDelegate?.Invoke(adId);
        }

        public void MixtureShow(string adId)
        {
            mixtureDidShowDelegate?.Invoke(adId);
        }

        public void MixtureReward(string adId)
        {
            mixturDidRewardDelegate?.Invoke(adId);
        }

        public void MixtureHide(string adId)
        {
            mixturDidHideDelegate?.Invoke(adId);
        }

        public void MixtureClick(string adId)
        {
            Debug.Log("MixtureClick...刷新广告");
            // Logs, then forwards the click; the log line is the only difference from the other
            // relays.
            mixturDidClickDelegate?.Invoke(adId);
        }

        //聚合广告banner和信息流
        public void MixtureViewFail(string adId)
        {
            mixViewDidFailDelegate?.Invoke(adId);
        }

        public void MixtureViewShow(string adId)
        {
            mixViewDidShowDelegate?.Invoke(adId);
        }

        public void MixtureViewHide(string adId)
        {
            mixViewDidHideDelegate?.Invoke(adId);
        }

        public void MixtureViewClick(string adId)
        {
            Debug.Log("MixtureViewClick...刷新广告");
            mixViewDidClickDelegate?.Invoke(adId);
        }

        public void MixtureViewClickSuccess()
        {
            clickDidSuccess?.Invoke();
        }

        public void MixtureViewClickFail()
        {
            clickDidFail?.Invoke();
        }

        //应用墙
        public void AppWallFail(string adId)
        {
            wallDidFailDelegate?.Invoke(adId);
        }

        public void AppWallShow(string adId)
        {
            wallDidShowDelegate?.Invoke(adId);
        }

        public void AppWallReward(string adId)
        {
            wallDidRewardDelegate?.Invoke(adId);
        }

        public void AppWallHide(string adId)
        {
            wallDidHideDelegate?.Invoke(adId);
        }

        public void Channel(string channel)
        {
            channelDidResult?.Invoke(channel);
        }

        public void OaId(string oaId)
        {
            oaIdDidResult?.Invoke(oaId);
        }

        public void BusinessCallback(string businessResult)
        {
            businessDidResult?.Invoke(businessResult);
        }
    }
}
