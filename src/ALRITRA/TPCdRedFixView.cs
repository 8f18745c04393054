/*
 * Runs one popup for a countdown red envelope, identified by a code of the form "GameBubble__"
 * plus a config Id. Triggered checks the config entry and the daily limit, adds the view to the
 * canvas, sets the life delegate and calls Show, which fills the texts and parses the interstitial
 * schedule from passData.actionJson. Opening either settles at once or first plays a rewarded
 * video, then fetches the award and hands it to TPRedSettleView through SettleDelegateImp, which
 * reads back this view's fields via the TPView singleton Instance. Closing, by the user or after
 * settlement, ends with OnDestory and RemoveFromSuperView. An interstitial may follow, and the
 * delegate then receives OnInsFinish either at once or from an ad callback. FetchGameAwardShowing
 * is shared state: while it is set, close and open clicks are ignored.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ALRITRA
{
    public class TPCdRedFixView : TPView<TPCdRedFixView>
    {
        public Text titleText;
        public Text videoTips;
        public Text contentTips;
        public GameObject openBtn;
        public Text leftText;
        public CountdownCloseBtn closeBtn;

        public CanvasGroup canvasGroup;
        /// <summary>
        /// Full code ("GameBubble__" plus Id), used for config lookup, archive counters, StatAd and
        /// the award fetch.
        /// </summary>
        string gameCode;
        /// <summary>
        /// Data passed to Triggered; ShowSettleView replaces it with the fetched award data on
        /// success.
        /// </summary>
        GameDataDynamic passData;
        /// <summary>
        /// Built in Show only to carry the doubled flag, which SettleDelegateImp.GetNativeAdId
        /// reads to choose between native ad ids.
        /// </summary>
        private GameData gameData = null;
        private ActionJson actionJson;
        TPRedLifeDelegate lifeDelegate;
        private GameAward currentGameAward;
        /// <summary>
        /// Set once the rewarded video's fourth callback runs; SettleDelegateImp.OnHide then skips
        /// the interstitial.
        /// </summary>
        private bool hasShowVideo = false;
        CdRedInfo cdBoxInfo;

        public GameObject redBg;
        /// <summary>
        /// Target of the close animation; the very large vector compared in Close selects the plain
        /// fade instead.
        /// </summary>
        private Vector3 animPosition;
        /// <summary>
        /// True from the start of the award request until its callback, so repeated open or close
        /// clicks do nothing meanwhile.
        /// </summary>
        private bool FetchGameAwardShowing = false;

        /// <summary>
        /// Entry point: reports ServerNo when code or data is null or no config entry matches the
        /// code, and MaxLimit once the daily count has reached dailyEnvelopeMax; then no view is
        /// created.
        /// </summary>
        public static void Triggered(string gameCode, GameDataDynamic gameData, Vector3 position, TPRedLifeDelegate lifeDelegate = null)
        {
            
            if (gameCode == null || gameData == null || GetCdBoxInfo(gameCode) == null)
            {
                if (lifeDelegate != null)
                {
                    lifeDelegate.OnFailed(TPRedDismissReason.ServerNo);
                }
                return;
            }

            // Both values are cast straight to int from the extensions entry, e.g. dailyEnvelope 5
            // with dailyEnvelopeMax 5 reports MaxLimit, and 4 goes on.
            int dailyEnvelopeMax = (int)gameData.extensions[gameCode]["dailyEnvelopeMax"];
            if ((int)gameData.extensions[gameCode]["dailyEnvelope"] >= dailyEnvelopeMax)
            {
                if (lifeDelegate != null)
                {
                    lifeDelegate.OnFailed(TPRedDismissReason.MaxLimit);
                }
                return;
            }
            
            // The view is added before lifeDelegate is set, and lifeDelegate before Show, because
            // Show calls lifeDelegate.OnShow at once.
            TPView<TPCanvas>.Instance.AddView<TPCdRedFixView>(false);
            TPView<TPCdRedFixView>.Instance.lifeDelegate = lifeDelegate;
            TPView<TPCdRedFixView>.Instance.Show(gameCode, gameData, position);
        }

        private void Show(string code, GameDataDynamic data, Vector3 position)
        {
            if (lifeDelegate != null)
            {
                lifeDelegate.OnShow();
            }

            // Starts fully transparent and fades in over 0.3 seconds.
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1, 0.3f);
            closeBtn.StartTimer(0, 0);
            this.gameCode = code;
            this.passData = data;
            this.animPosition = position;

            // A fresh GameData per Show, so a doubled flag from an earlier popup does not carry
            // over.
            gameData = new GameData();
            gameData.doubled = passData.doubled;

            // 解析一下
            char[] charsToTrim = {'"'};
            // The action JSON may arrive as a quoted, escaped string: surrounding double quotes
            // are trimmed and every backslash is removed before deserializing into ActionJson.
            this.passData.actionJson = this.passData.actionJson.TrimStart(charsToTrim);
            this.passData.actionJson = this.passData.actionJson.TrimEnd(charsToTrim);
            this.passData.actionJson = this.passData.actionJson.Replace("\\", "");
            // With NullValueHandling.Ignore, null JSON values leave ActionJson fields at false or
            // 0.
            var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
            actionJson = JsonConvert.DeserializeObject<ActionJson>(this.passData.actionJson, settings);


            // Triggered has checked that a config Id matches the code.
            cdBoxInfo = GetCdBoxInfo(code);
            titleText.text = cdBoxInfo.title;
            contentTips.text = cdBoxInfo.content;
            // The video hint is shown, and given its text, only when the ads settings say a video
            // is played on open.
            videoTips.gameObject.SetActive(this.passData.ads.actual.video);
            if (this.passData.ads.actual.video)
            {
                videoTips.text = cdBoxInfo.tips;
            }
        }

        /// <summary>
        /// Linear search over the config; returns the first entry whose Id, prefixed with
        /// "GameBubble__", equals the code, e.g. Id "7" matches "GameBubble__7", or null if none
        /// match.
        /// </summary>
        private static CdRedInfo GetCdBoxInfo(string gameCode)
        {
            CdRedInfo info = null;
            for (var i = 0; i < TPTemplateConfig.Instance.cdRedInfos.Count; i++)
            {
                if (("GameBubble__" + TPTemplateConfig.Instance.cdRedInfos[i].Id).Equals(gameCode))
                {
                    info = TPTemplateConfig.Instance.cdRedInfos[i]; break;
                }
            }
            return info;
        }

        /// <summary>
        /// Runs after Show has set passData, since GetEventTrackerTypeVideo reads it to build the
        /// key, e.g. "fixgame_dialogvideo2coin_show" when a video is required.
        /// </summary>
        void Start()
        {
            closeBtn.closeClickedDelegate = Close;
            ButtonClickHelper.AddClickEvent(openBtn, OnOpenClicked);
            EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, GetEventTrackerType() + GetEventTrackerTypeVideo() + "show");
        }

        protected void Close()
        {
            // While the award request is pending the view must stay, since its callback still uses
            // it.
            if (FetchGameAwardShowing)
            {
                return;
            }
            Singleton<SDKMananger>.instance.Track("限时红包-关闭-点击");

            // The pending rewarded video is cancelled; ShowIns shows the interstitial by the close
            // schedule.
            SOLRIFENCategory.CancelMixtureAdByClient(Solrifen.Unity.SdkMgr.MixtureAd, cdBoxInfo.cdRedVideoAdId);

            // Any position other than this vector shrinks the panel toward it; that exact vector
            // fades the canvas group instead.
            if (animPosition != new Vector3(10000000000,10000000000,10000000000))
            {
                ShowCloseAnim(redBg);
            }
            else 
            { 
                // OnDestory and removal wait for the 0.3 second fade, but ShowIns runs at once,
                // not after the fade.
                canvasGroup.DOFade(0, 0.3f).OnComplete(() =>
                {
                    if (lifeDelegate != null)
                    {
                        lifeDelegate.OnDestory(TPRedDismissReason.UserClose);
                    }
                    RemoveFromSuperView();
                });
                ShowIns();
            }
            EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, GetEventTrackerType() + GetEventTrackerTypeVideo() + "closeclick");
        }

        /// <summary>
        /// Scales the panel to 0.1 while moving it to animPosition over 0.5 seconds; on completion
        /// it hides, restores scale 1 and position zero with zero-length tweens, notifies, removes
        /// the view, then calls ShowIns.
        /// </summary>
        private void ShowCloseAnim(GameObject panel)
        {
            panel.transform.DOScale(0.1f, 0.5f);
            panel.transform.DOMove(this.animPosition, 0.5f).OnComplete(() =>{
                panel.SetActive(false);
                gameObject.SetActive(false);
                panel.transform.DOScale(1f, 0f);
                panel.transform.DOMove(Vector3.zero, 0f);

                if (lifeDelegate != null)
                {
                    lifeDelegate.OnDestory(TPRedDismissReason.UserClose);
                }
                RemoveFromSuperView();
                ShowIns();
            });
        }

        private void ShowIns()
        {
            // The per-code close count is raised before the schedule check, so the first close is
            // checked with count 1.
            TPArchiveManager.SetCdBoxInsCount(gameCode, TPArchiveManager.GetCdBoxInsCount(gameCode) + 1);
            if (CheckNeedShowInsWhenUserClose())
            {
                ShowMixtureAdByClient();
            }
            else
            {
                lifeDelegate?.OnInsFinish();
            }
        }

        private void ShowMixtureAdByClient()
        {
            // Any pending load for the same interstitial id is cancelled before it is shown.
            SOLRIFENCategory.CancelMixtureAdByClient(Solrifen.Unity.SdkMgr.MixtureAd, cdBoxInfo.cdRedInsAdId);
            Debug.Log("展示插屏:" + cdBoxInfo.cdRedInsAdId);
            SOLRIFENCategory.ShowMixtureAdByClient(Solrifen.Unity.SdkMgr.MixtureAd,
                cdBoxInfo.cdRedInsAdId,
                (adId) => { },
                (adId) => { },
                null,
                (adId) =>
                {
                    // The callback passed fourth preloads the next interstitial only when the
                    // global pass-envelope extension allows it, reports StatAd with 1 as the
                    // second argument, and ends with OnInsFinish.
                    if (TPGlobalData.passData.extensions.gamePassEnvelope.interstitial)
                    {
                        SOLRIFENCategory.PreloadByClient(Solrifen.Unity.SdkMgr.MixtureAd, cdBoxInfo.cdRedInsAdId);
                    }

                    TPRequestMgr<GameNet>.Instance.StatAd(gameCode, 1, 1);
                    lifeDelegate?.OnInsFinish();
                },
                (adId) =>
                {
                    Debug.Log("刷新插屏:" + adId);
                },
                false,
                ""
            );
        }

        private void OnOpenClicked(GameObject obj)
        {
            // This click is tracked even when the guard below returns.
            Singleton<SDKMananger>.instance.Track("限时红包-领取-点击");
            
            if (FetchGameAwardShowing)
            {
                return;
            }

            EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, GetEventTrackerType() + GetEventTrackerTypeVideo() + "getclick");

            // Missing data or no network shows a toast and tracks the reason; the popup stays
            // open.
            if (passData == null || Application.internetReachability == NetworkReachability.NotReachable)
            {
                TPToastView.Show("网络开小差，请稍后重试～", false, 2);
                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("reason", "红包数据为空或者无网络");
                EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, GetEventTrackerType() + "openfail", properties);
                return;
            }

            // With no video required, the award is fetched straight away.
            if (!passData.ads.actual.video)
            {
                ShowSettleView();
                return;
            }

            Debug.Log("展示广告：" + cdBoxInfo.cdRedVideoAdId);
            SOLRIFENCategory.ShowMixtureAdByClient(
                Solrifen.Unity.SdkMgr.MixtureAd,
                cdBoxInfo.cdRedVideoAdId,
                (adId) =>
                {
                },
                (adId) =>
                {
                    TPToastView.Show("网络开小差，请稍后重试～", false, 2);
                },
                (adId) =>
                {

                },
                (adId) =>
                {
                    // The fourth callback grants the reward: StatAd with 0 as the second argument,
                    // then settlement only while this component is not destroyed, since Unity's ==
                    // reports destroyed objects as null.
                    Debug.Log("获取奖励");
                    TPRequestMgr<GameNet>.Instance.StatAd(gameCode, 0, 1);
                    if (this != null)
                    {
                        ShowSettleView();
                    }
                    // Set after ShowSettleView has only sent its request, so the flag is in place
                    // before the settle view can hide.
                    hasShowVideo = true;

                    EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, GetEventTrackerType() + "adfinish_success");
                },
                null,
                true,
                ""
            );
        }

        /// <summary>
        /// Sends the award request once; the callback hides this view's object, but the component
        /// stays in place while TPRedSettleView is shown.
        /// </summary>
        void ShowSettleView()
        {
            if (FetchGameAwardShowing)
            {
                return;
            }
            FetchGameAwardShowing = true;

            // 显示结算界面
            TPRequestMgr<GameNet>.Instance.FetchGameAwardDynamic(gameCode, (success, code, errMsg, gameServerData) =>
            {
                FetchGameAwardShowing = false;
                gameObject.SetActive(false);
                // Success requires a non-null awards list; the fetched data replaces the global
                // entry and passData, and the first award is added to the global coin amount
                // before the settle view opens.
                if (success && gameServerData.awards != null)
                {
                    TPGlobalData.cdRedDataDict[gameCode] = gameServerData;
                    passData = TPGlobalData.cdRedDataDict[gameCode];
                    gameData.doubled = passData.doubled;
                    currentGameAward = gameServerData.awards[0];
                    TPGlobalData.coinAmount += currentGameAward.amount;
                    TPRedSettleView.Show(new SettleDelegateImp(), true, null);
                    lifeDelegate?.OnOpen();
                }
                else
                {
                    // On failure the error message is tracked, then, if this view still exists, a
                    // toast is shown and the view is removed with SettleFailed.
                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    properties.Add("reason", errMsg);
                    EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, GetEventTrackerType() + "openfail", properties);

                    if (this != null)
                    {
                        TPToastView.Show("网络开小差，请稍后重试～", false, 2);

                        if (lifeDelegate != null)
                        {
                            lifeDelegate.OnDestory(TPRedDismissReason.SettleFailed);
                        }

                        RemoveFromSuperView();
                    }
                }
            }, null);
        }

        /// <summary>
        /// Decides from the count already raised by ShowIns: false above or at interstitialMax,
        /// true at interstitialBegin, then every (interstitialClose + 1) closes. With begin 2,
        /// close 3 and max 10, counts 2 and 6 return true, counts 1, 3, 4, 5 return false, and 10
        /// or more return false.
        /// </summary>
        private bool CheckNeedShowInsWhenUserClose()
        {
            if (actionJson == null)
            {
                return false;
            }

            if (actionJson.interstitial)
            {
                if (TPArchiveManager.GetCdBoxInsCount(gameCode) >= actionJson.interstitialMax)
                {
                    return false;
                }
                
                if (TPArchiveManager.GetCdBoxInsCount(gameCode) >= actionJson.interstitialBegin) // 插屏开始显示的开宝箱数
                {
                    if(TPArchiveManager.GetCdBoxInsCount(gameCode) == actionJson.interstitialBegin)
                    {
                        return true;
                    }
                    else if ((TPArchiveManager.GetCdBoxInsCount(gameCode) - actionJson.interstitialBegin) % (actionJson.interstitialClose + 1) == 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private string GetEventTrackerType()
        {
            return "fixgame_";
        }

        /// <summary>
        /// Second part of tracking keys, chosen by whether opening requires a video.
        /// </summary>
        private string GetEventTrackerTypeVideo()
        {
            if(this.passData.ads.actual.video)
                return "dialogvideo2coin_";
            return "dialogfree2coin_";
        }

        /// <summary>
        /// Interstitial schedule parsed in Show; interstitialClose sets how many closes pass
        /// between shows after the first, and all counts are compared with the per-code archive
        /// count.
        /// </summary>
        private class ActionJson
        {
            public bool interstitial;
            public int interstitialBegin;
            public int interstitialClose;
            public int interstitialMax;
        }

        /// <summary>
        /// 覆盖结算界面，也有一些不同的需求
        /// </summary>
        private sealed class SettleDelegateImp : TPRedSettleView.TPRedSettleDataDelegate
        {
            /// <summary>
            /// Every member reads the view through TPView&lt;TPCdRedFixView&gt;.Instance, so the
            /// popup must remain that instance until OnHide removes it.
            /// </summary>
            public GameData GetGameData()
            {
                return TPView<TPCdRedFixView>.Instance.gameData;
            }

            public string GetNativeAdId()
            {
                // doubled comes from the fetched award data set in ShowSettleView.
                if (TPView<TPCdRedFixView>.Instance.gameData.doubled)
                {
                    return TPView<TPCdRedFixView>.Instance.cdBoxInfo.cdRedNativeDoubleAdId;
                }
                return TPView<TPCdRedFixView>.Instance.cdBoxInfo.cdRedNativeAdId;
            }

            public string GetDoubleAdId()
            {
                return TPView<TPCdRedFixView>.Instance.cdBoxInfo.cdRedDoubleVideoAdId;
            }

            public GameAward GetAward()
            {
                return TPView<TPCdRedFixView>.Instance.currentGameAward;
            }

            public int GetCloseBtnDuration()
            {
                return 3;
            }

            public void OnShow()
            {
                if (TPView<TPCdRedFixView>.Instance.passData.ads.actual.video)
                {
                    EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, TPView<TPCdRedFixView>.Instance.GetEventTrackerType() + "settlement_video_show");
                }
                else
                {
                    EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, TPView<TPCdRedFixView>.Instance.GetEventTrackerType() + "settlement_show");
                }
            }

            /// <summary>
            /// Type 0, no video watched and the interstitial ads flag together show an
            /// interstitial; every other case sends OnInsFinish at once. OnDestory with
            /// SettleComplete and removal follow in both cases without waiting for the ad.
            /// </summary>
            public void OnHide(int type)
            {
                if (type == 0 && !TPView<TPCdRedFixView>.Instance.hasShowVideo && TPView<TPCdRedFixView>.Instance.passData.ads.actual.interstitial)
                {
                    ShowMixtureAdByClient();
                }
                else
                {
                    if (TPView<TPCdRedFixView>.Instance.lifeDelegate != null)
                    {
                        TPView<TPCdRedFixView>.Instance.lifeDelegate.OnInsFinish();
                    }
                }

                if (TPView<TPCdRedFixView>.Instance.lifeDelegate != null)
                {
                    TPView<TPCdRedFixView>.Instance.lifeDelegate.OnDestory(TPRedDismissReason.SettleComplete);
                }

                TPView<TPCdRedFixView>.Instance.RemoveFromSuperView();
            }

            /// <summary>
            /// Unlike the outer method, this does not cancel before showing or preload afterwards;
            /// it cancels the ad id in the fifth callback, and the fourth callback reports StatAd
            /// and sends OnInsFinish.
            /// </summary>
            private void ShowMixtureAdByClient()
            {
                Debug.Log("展示插屏:" + TPView<TPCdRedFixView>.Instance.cdBoxInfo.cdRedInsAdId);
                SOLRIFENCategory.ShowMixtureAdByClient(Solrifen.Unity.SdkMgr.MixtureAd,
                    TPView<TPCdRedFixView>.Instance.cdBoxInfo.cdRedInsAdId,
                    (adId) => { },
                    (adId) => { },
                    null,
                    (adId) =>
                    {
                        TPRequestMgr<GameNet>.Instance.StatAd(TPView<TPCdRedFixView>.Instance.gameCode, 1, 1);
                        if (TPView<TPCdRedFixView>.Instance.lifeDelegate != null)
                        {
                            TPView<TPCdRedFixView>.Instance.lifeDelegate.OnInsFinish();
                        }
                    },
                    (adId) =>
                    {
                        Debug.Log("刷新插屏:" + adId);
                        SOLRIFENCategory.CancelMixtureAdByClient(Solrifen.Unity.SdkMgr.MixtureAd, TPView<TPCdRedFixView>.Instance.cdBoxInfo.cdRedInsAdId);
                    },
                    false,
                    ""
                );
            }

            public void OnDoubleClicked()
            {
                EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, TPView<TPCdRedFixView>.Instance.GetEventTrackerType() + "settlement_doubleclick");
            }

            public void onDoubleRewardAdShow()
            {
            }

            public void OnDoubleComplete(bool success, string errorMsg)
            {
                if (success)
                {
                    EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, TPView<TPCdRedFixView>.Instance.GetEventTrackerType() + "settlement_double_show");
                }
            }

            public void OnWithdrawClicked()
            {
                TPWithdrawEntranceView.Show("cdbox");
            }

            public void OnSettle()
            {
            }

            public string GetGameCode()
            {
                return TPView<TPCdRedFixView>.Instance.gameCode;
            }
        }
    }
}
