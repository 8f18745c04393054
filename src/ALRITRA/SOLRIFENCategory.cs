/*
 * Wraps the ad SDK with request bookkeeping. PreloadAd first fetches a JSON mapping from ad ids to
 * ad unit ids and preload rules, then preloads matching ads; a success puts the unit into adCache.
 * ShowMixtureAdByClient consumes that cache entry, guards against repeated requests through
 * adLoading, and turns the SDK's show, fail, reward, hide and click callbacks into caller
 * callbacks, task progress and finish events.
 */
using System;
using System.Collections.Generic;
using Solrifen.Native;
using Solrifen.Unity;
using UnityEngine;

namespace ALRITRA
{
    public static class SOLRIFENCategory
    {
        /// <summary>
        /// adLoading is keyed by the caller's adId, while adPreloading and adCache hold the
        /// adUnitId that GetAdUnitId maps an adId to.
        /// </summary>
        private static HashSet<string> adLoading = new HashSet<string>();//正在请求的广告
        private static HashSet<string> adPreloading = new HashSet<string>();//预加载中的广告
        private static HashSet<string> adCache = new HashSet<string>();//已经加载成功的广告

        /// <summary>
        /// Both flags are reset at the start of each show and read in its hide callback to choose
        /// between reporting a hide or a failure.
        /// </summary>
        private static bool hasShowVideo = false;
        private static bool hasFailed = false;

        /// <summary>
        /// Stays null until GetBusinessResult receives a non-empty mapping; until then GetAdUnitId
        /// returns an empty string.
        /// </summary>
        private static BusinessResult[] businessResultArray;

       
        /// <summary>
        /// Remembers the last type passed to PreloadAd, so the preload that GetBusinessResult runs
        /// after the mapping arrives uses the same type.
        /// </summary>
        private static int cachePreloadAdType = 0; 

        public static void PreloadByClient(this MixtureAd mixtureAd, string adId)
        {
            
        }

        /// <summary>
        /// Reports a failure when ads are off, and returns with no callback when this adId is
        /// already in flight. Every callback may be null.
        /// </summary>
        public static void ShowMixtureAdByClient(this MixtureAd mixtureAd, string adId, ADDelegate.DidShow didShow = null, ADDelegate.DidFail didFail = null, ADDelegate.DidReward didReward = null, ADDelegate.DidHide didHide = null, ADDelegate.DidClick didClick = null, bool showLoading = false, string eventName = "")
        {
            if (!TPGlobalData.isOpenAd)
            {
                didFail?.Invoke(adId);
                return;
            }
            // A second request for the same adId while one is in flight returns with no callback.
            // The entry is cleared by the show, fail or hide callback, or by
            // CancelMixtureAdByClient.
            if (adLoading.Contains(adId))
            {
                return;
            }
            adLoading.Add(adId);
            
            bool hasCache = false;
            var adUnitId = GetAdUnitId(adId);
            // A cached unit is taken out of the cache, so a later show does not claim the same
            // preloaded ad. hasCache tells the SDK whether a preloaded ad exists.
            if (adCache.Contains(adUnitId))
            {
                hasCache = true;
                adCache.Remove(adUnitId);
            }

            hasShowVideo = false;
            hasFailed = false;

           

            // The loading view's action cancels the request, reports failure and sets this
            // captured flag. A failure callback the SDK sends afterwards then does not call
            // didFail a second time.
            var cancel = false;
            if (showLoading)
            {
                TPLoadingView.Show(() =>
                {                    
                    CancelMixtureAdByClient(SdkMgr.MixtureAd, adId);
                    didFail?.Invoke(adId);
                    cancel = true;
                });
            }
            
            SolrifenLog(adId + " show mixtureAd by cache:" + hasCache);
            mixtureAd.ShowMixtureAd(adId, hasCache, (backAdId) =>
            {
                SolrifenLog(backAdId + "  成功展示");
                if (showLoading)
                {
                    TPLoadingView.Hide();
                }
                hasShowVideo = true;
                // These two loops only log, once per in-flight entry, before and after removal.
                for (int i = 0; i < adLoading.Count; i++)
                {
                    SolrifenLog(backAdId + "  ---------  " + adLoading.Count);
                }
                if (adLoading.Contains(backAdId))
                {
                    SolrifenLog("移除:" +backAdId);
                    adLoading.Remove(backAdId);
                }
                for (int i = 0; i < adLoading.Count; i++)
                {
                    SolrifenLog(backAdId + "  ++++++++++  " +adLoading.Count);
                }
                didShow?.Invoke(backAdId);
            }, (backAdId) =>
            {
                SolrifenLog(backAdId + "  成功失败");
                if(showLoading)
                {
                    TPLoadingView.Hide();
                }
                // The hide callback checks this flag so a failed request never reports a
                // successful hide.
                hasFailed = true;
                if (adLoading.Contains(backAdId))
                {                   
                    adLoading.Remove(backAdId);
                }
                if (!cancel)
                {
                    didFail?.Invoke(backAdId);
                }
                
                if (!string.IsNullOrEmpty(eventName))
                {
                    var dictad = new Dictionary<string, string>();
                    dictad.Add("result", "0");
                    EventTrackCategory.Track(SdkMgr.EventTracker, eventName + "_adfinish", dictad);
                }
            }, (backAdId) =>
            {
                if (didReward != null)
                {
                    didReward(backAdId);
                }
            }, (backAdId) =>
            {
                // Counts one watched ad on a close after a show when a reward callback was supplied.
                if (didReward != null && hasShowVideo)
                {
                    TPGlobalData.CurAdsNum ++;
                    Debug.Log("累计广告次数");
                }
                SolrifenLog(backAdId + "  关闭");
                if (showLoading)
                {
                    TPLoadingView.Hide();
                }
                // Shown and not failed reports didHide with result 1. Never shown reports didFail
                // with result 2. Shown but failed reports nothing further here, since the fail
                // callback already tracked result 0.
                if (hasShowVideo)
                {
                    if (!hasFailed)
                    {
                        didHide?.Invoke(backAdId);
                        if (didReward != null)
                        {
                            DailyTaskManager.GetInstance().CompleteStep(TaskType.WatchRewardedVideo);
                        }
                        if (!string.IsNullOrEmpty(eventName))
                        {
                            var dictad = new Dictionary<string, string>();
                            dictad.Add("result", "1");
                            EventTrackCategory.Track(SdkMgr.EventTracker, eventName + "_adfinish", dictad);
                        }
                    }
                    
                }
                else
                {
                    didFail?.Invoke(backAdId);

                    if (!string.IsNullOrEmpty(eventName))
                    {
                        var dictad = new Dictionary<string, string>();
                        dictad.Add("result", "2");
                        EventTrackCategory.Track(SdkMgr.EventTracker, eventName + "_adfinish", dictad);
                    }
                }
                hasShowVideo = false;

                if (adLoading.Contains(backAdId))
                {
                    adLoading.Remove(backAdId);
                }
                // Runs only for the first hide ever recorded in the archive; the flag stays set
                // afterwards.
                if (!TPArchiveManager.HasWatchVideo)
                {
                    TPArchiveManager.HasWatchVideo = true;
                    TPRequestMgr<StepNet>.Instance.TrackActivated(2002);
                }
            }, (backAdId) =>
            {
                if (didClick != null)
                {
                    didClick(backAdId);
                }
            }
            );
        }

        /// <summary>
        /// Only a request still in adLoading is cancelled with the SDK; otherwise the call does
        /// nothing.
        /// </summary>
        public static void CancelMixtureAdByClient(this MixtureAd mixtureAd, string adId)
        {
            if (adLoading.Contains(adId))
            {
                adLoading.Remove(adId);
                mixtureAd.CancelMixtureAd(adId);
            }         
        }

        /// <summary>
        /// Reads the value through a Java static call on Android when the utils object exists, and
        /// returns an empty string everywhere else.
        /// </summary>
        public static string GetMac(this Utils utils)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                var utilsObj = BaseController<ImpController>.Instance.AndroidAdUtils;
                if (utilsObj != null)
                {
                    return utilsObj.CallStatic<String>("getMac");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取业务方 id与广告位的映射
        /// </summary>
        /// <param name="retry"></param> 重试一次
        private static void GetBusinessResult(bool retry = true)
        {
            SolrifenLog("GetBusinessResult:");
            // Off Android no request is made, so businessResultArray stays null and each PreloadAd
            // call lands back here.
            if (Application.platform == RuntimePlatform.Android)
            {
                SdkMgr.Utils.GetBusinessResult((businessResult) =>
                {
                    SolrifenLog("businessResult:" + businessResult);
                    if (!string.IsNullOrEmpty(businessResult))
                    {
                        // With the mapping in place, PreloadAd now takes the iterating branch
                        // instead of calling back into this method.
                        businessResultArray = Newtonsoft.Json.JsonConvert.DeserializeObject<BusinessResult[]>(businessResult);
                        PreloadAd(SdkMgr.MixtureAd, cachePreloadAdType);
                    }
                    else
                    {
                        // An empty reply is retried once: the retry passes false, so a second
                        // empty reply ends the attempts.
                        if (retry)
                        {
                            GetBusinessResult(false);
                        }
                    }

                });
            }
        }

        /// <summary>
        /// 根据businessResultArray内容预加载广告
        /// </summary>
        public static void PreloadAd(this MixtureAd mixtureAd, int type = -1)
        {
            // Without a network the type is not stored and nothing is requested, only the
            // nonetwork event is tracked.
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                SolrifenLog("NotReachable");
                EventTrackCategory.Track(SdkMgr.EventTracker, "ad_request_nonetwork", null);
                return;
            }
            cachePreloadAdType = type;

            if (businessResultArray != null)
            {
                var resultDict = new Dictionary<string, string>();
                resultDict.Add("occasion", Convert.ToString(cachePreloadAdType));
                EventTrackCategory.Track(SdkMgr.EventTracker, "ad_request", resultDict);
                SolrifenLog("Iterate BusinessResultArray");
                for (int i = 0; i < businessResultArray.Length; i++)
                {
                    // Each entry is tested with its own adId, so its rules, cache and preloading
                    // state decide whether to request it.
                    if (NeedLoadAdUnitId(businessResultArray[i].adId, type))
                    {
                        var adUnitId = GetAdUnitId(businessResultArray[i].adId);
                        SolrifenLog("start preload:" + adUnitId + " " + businessResultArray[i].adId);
                        // The unit is marked as preloading before the request, so a repeated
                        // PreloadAd call skips it until a callback removes it.
                        adPreloading.Add(adUnitId);
                        SdkMgr.MixtureAd.PreloadMixtureAd(businessResultArray[i].adId, (adId) =>
                        {
                            var loadedUnitId = GetAdUnitId(adId);
                            adPreloading.Remove(loadedUnitId);
                            adCache.Add(loadedUnitId);
                            SolrifenLog("PreloadMixtureAd Success:" + loadedUnitId + " " + adId);
                        }, (adId) =>
                        {
                            var failedUnitId = GetAdUnitId(adId);
                            adPreloading.Remove(failedUnitId);
                            SolrifenLog("PreloadMixtureAd Failure:" + failedUnitId + " " + adId);
                            // A failed preload may be retried once; the retry's own failure
                            // callback does not retry again.
                            PreloadAdRetry(adId, failedUnitId);
                        });
                    }
                }
            }
            else
            {
                GetBusinessResult();
            }
        }

        /// <summary>
        /// 根据广告位预加载广告
        /// </summary>
        private static void PreloadAdRetry(string adId, string adUnitId)
        {
            // Retries only when the matched entry's preloadNew contains the character 4.
            if (!NeedPreloadAdRetry(adId))
            {
                return;
            }
            adPreloading.Add(adUnitId);
            SolrifenLog("PreloadAdRetry start:" + adUnitId + " " + adId);
            SdkMgr.MixtureAd.PreloadMixtureAd(adId, (backAdId) =>
            {
                var backUnitId = GetAdUnitId(backAdId);
                adPreloading.Remove(backUnitId);
                adCache.Add(backUnitId);
                SolrifenLog("Retry PreloadMixtureAd Success:" + backUnitId + " " + backAdId);
            }, (backAdId) =>
            {
                var backUnitId = GetAdUnitId(backAdId);
                adPreloading.Remove(backUnitId);
                SolrifenLog("Retry PreloadMixtureAd Failure:" + backUnitId + " " + backAdId);
            });
        }

        private static bool NeedPreloadAdRetry(string adId)
        {
            string preloadStr = "";
            for (int j = 0; j < businessResultArray.Length; j++)
            {
                // Matching is by substring and the first matching entry wins, so an adId such as
                // abc_1 matches an entry whose adId is abc. Entry order therefore matters.
                if (adId.Contains(businessResultArray[j].adId))
                {
                    preloadStr = businessResultArray[j].preloadNew;
                    break;
                }
            }

            if (string.IsNullOrEmpty(preloadStr))
            {
                SolrifenLog(adId + "Retry preload IsNullOrEmpty");
                return false;
            }
            if (!preloadStr.Contains("4"))
            {
                SolrifenLog(adId + "Retry preload is not contains");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only for an adId that maps to a unit id which is neither cached nor
        /// preloading, and whose preloadNew rule lists the type.
        /// </summary>
        public static bool NeedLoadAdUnitId(string adId, int type)
        {
            string adUnitId = "";
            string preloadStr = "";
            for (int j = 0; j < businessResultArray.Length; j++)
            {
                if (adId.Contains(businessResultArray[j].adId))
                {
                    adUnitId = businessResultArray[j].adUnitId;
                    preloadStr = businessResultArray[j].preloadNew;
                    break;
                }
            }
            if (string.IsNullOrEmpty(adUnitId))
            {
                SolrifenLog(adId + " adUnitId IsNullOrEmpty");
                return false;
            }
            if (adCache.Contains(adUnitId))
            {
                SolrifenLog(adId + " " + adUnitId + " has adCache");
                return false;
            }
            if (adPreloading.Contains(adUnitId))
            {
                SolrifenLog(adId + " " + adUnitId + " preloading");
                return false;
            }
            if (string.IsNullOrEmpty(preloadStr))
            {
                SolrifenLog(adId + " " + adUnitId + " preload IsNullOrEmpty");
                return false;
            }
            // The type is shifted by one before the substring test: type 0 looks for 1, and the
            // default type of -1 looks for 0. For example, preloadNew 13 allows types 0 and 2.
            if (!preloadStr.Contains((type + 1).ToString()))//第一局type为0
            {
                SolrifenLog(adId + " " + adUnitId + " preload is not contains");
                return false;
            }
            SolrifenLog(adId + " " + adUnitId + " can preload");
            return true;
        }

        /// <summary>
        /// Returns an empty string when the mapping is missing or no entry's adId is contained in
        /// the given adId.
        /// </summary>
        public static string GetAdUnitId(string adId)
        {
            if (businessResultArray == null)
            {
                return "";
            }
            string adUnitId = "";
            for (int j = 0; j < businessResultArray.Length; j++)
            {
                if (adId.Contains(businessResultArray[j].adId))
                {
                    adUnitId = businessResultArray[j].adUnitId;
                    break;
                }
            }
            return adUnitId;
        }

        /// <summary>
        /// Checking also consumes the entry: a second call for the same adId returns false until
        /// another preload succeeds.
        /// </summary>
        public static bool HasAdCache(this MixtureAd mixtureAd, string adId)
        {
            bool hasCache = false;
            var adUnitId = GetAdUnitId(adId);
            if (adCache.Contains(adUnitId))
            {
                hasCache = true;
                adCache.Remove(adUnitId);
            }
            return hasCache;
        }

        public static void RemoveAdCache(this MixtureAd mixtureAd, string adId)
        {
            var adUnitId = GetAdUnitId(adId);
            if (adCache.Contains(adUnitId))
            {
                adCache.Remove(adUnitId);
            }
        }

        private static void SolrifenLog(string msg)
        {
            Debug.Log("SOLRIFEN " + msg);
        }

        /// <summary>
        /// Filled by JSON deserialization, which maps the reply's fields to these properties by
        /// name.
        /// </summary>
        class BusinessResult
        {
            public string adId { get; set; }
            public string adUnitId { get; set; }
            public string preload { get; set; }
            public string preloadNew {get;set;}
        }
    }
}
