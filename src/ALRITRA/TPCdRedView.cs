/*
 * Shows an envelope popup for one game code and runs its claim flow. Triggered checks the config
 * entry and the daily quota, adds the single view and calls Show, which fills the texts and parses
 * the interstitial rules. Pressing open plays a rewarded ad when video is enabled. ShowSettleView
 * then fetches the award and opens TPRedSettleView, whose SettleDelegateImp reads this view's
 * fields through the static Instance. Closing counts the close per game code and may show an
 * interstitial by those rules. Along the way lifeDelegate hears OnShow, OnOpen, OnInsFinish and
 * OnDestory with a reason.
 */
using DG.Tweening;
using Solrifen.Unity;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    public class TPCdRedView : TPView<TPCdRedView>
    {
        public Text titleText;
        public Text videoTips;
        public GameObject openBtn;
        public Text leftText;
        public CountdownCloseBtn closeBtn;
        public CanvasGroup canvasGroup;

        /// <summary>
        /// Set by Show and used as the key for ad stats, close counts and the award fetch.
        /// </summary>
        private string gameCode;

        /// <summary>
        /// Data passed to Triggered; it is replaced by the server's data once the award fetch
        /// succeeds.
        /// </summary>
        private GameDataDynamic passData;
        /// <summary>
        /// Holds only the doubled flag, which the settle view receives and which picks the native
        /// ad id.
        /// </summary>
        private GameData gameData;
        /// <summary>
        /// Interstitial rules parsed in Show; when it is null, CheckNeedShowInsWhenUserClose
        /// returns false.
        /// </summary>
        private ActionJson actionJson;
        private TPRedLifeDelegate lifeDelegate;

        /// <summary>
        /// First award of the last successful fetch, handed to the settle view.
        /// </summary>
        private GameAward currentGameAward;
        /// <summary>
        /// Set once the rewarded video pays out; it stops OnHide from adding an interstitial.
        /// </summary>
        private bool hasShowVideo;

        /// <summary>
        /// Chooses the shrink-to-button close and the "autogame_" event prefix.
        /// </summary>
        private bool useCloseAnim = false;

        /// <summary>
        /// Config entry found by GetCdBoxInfo; Close and the ad calls read its ad ids, so they
        /// depend on Show having run.
        /// </summary>
        private CdRedInfo cdBoxInfo;

        // 小红包按钮(收起动画的目标位置)
        public GameObject smallRedBtn;

        /// <summary>
        /// Panel that ShowCloseAnim shrinks toward smallRedBtn.
        /// </summary>
        public GameObject redBg;

        /// <summary>
        /// Entry point. A null code or data or a code with no config entry reports ServerNo and a
        /// used-up daily quota reports MaxLimit; in both cases no view is created.
        /// </summary>
        public static void Triggered(string gameCode, GameDataDynamic gameData, TPRedLifeDelegate lifeDelegate = null, bool useCloseAnim = false, GameObject smallRedBtn = null)
        {
            if (gameCode == null || gameData == null || GetCdBoxInfo(gameCode) == null)
            {
                if (lifeDelegate != null)
                {
                    lifeDelegate.OnFailed(TPRedDismissReason.ServerNo);
                }
                return;
            }
            // Both counts come from the passed data's extensions for this code; with a max of 5
            // and 5 used, MaxLimit is reported.
            int envelopeMax = (int)gameData.extensions[gameCode]["dailyEnvelopeMax"];
            int envelope = (int)gameData.extensions[gameCode]["dailyEnvelope"];

            if (envelope >= envelopeMax)
            {
                if (lifeDelegate != null)
                {
                    lifeDelegate.OnFailed(TPRedDismissReason.MaxLimit);
                }
                return;
            }
            // The view is added before its fields are set, so Instance refers to the new view
            // here.
            TPCanvas.Instance.AddView<TPCdRedView>(false);
            TPCdRedView.Instance.lifeDelegate = lifeDelegate;
            TPCdRedView.Instance.Show(gameCode, gameData, useCloseAnim, smallRedBtn);
        }

        private void Show(string code, GameDataDynamic data, bool useAnim, GameObject smallBtn)
        {
            // OnShow fires before the fade-in starts.
            lifeDelegate?.OnShow();
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1, 0.3f);
            closeBtn.StartTimer(0, 0);
            gameCode = code;
            passData = data;
            useCloseAnim = useAnim;
            this.smallRedBtn = smallBtn;
            gameData = new GameData();
            gameData.doubled = passData.doubled;
            // Trimming the outer quotes and removing every backslash turns a quoted, escaped value
            // like "{\"a\":1}" into {"a":1}; this also changes the passed object's actionJson.
            char[] charsToTrim = { '"' };
            data.actionJson = data.actionJson.TrimStart(charsToTrim);
            data.actionJson = data.actionJson.TrimEnd(charsToTrim);
            data.actionJson = data.actionJson.Replace("\\", "");
            // Ignoring nulls keeps the field defaults, false and 0, wherever the JSON has null.
            JsonSerializerSettings settings = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore
            };
            this.actionJson = JsonConvert.DeserializeObject<ActionJson>(data.actionJson, settings);

            // Triggered has checked that a config entry matches; the title and ad ids below read
            // from it.
            this.cdBoxInfo = GetCdBoxInfo(code);

            titleText.text = this.cdBoxInfo.title;

            // The video tip appears only when the passed data enables video, which is also when
            // the open button plays a rewarded ad.
            videoTips.gameObject.SetActive(passData.ads.actual.video);
            if (passData.ads.actual.video)
            {
                videoTips.text = this.cdBoxInfo.tips;
            }
            int envelopeMax = (int)passData.extensions[gameCode]["dailyEnvelopeMax"];
            int envelope = (int)passData.extensions[gameCode]["dailyEnvelope"];
            // The remaining count is max minus used, so 5 and 2 show 3.
            leftText.text = "今日剩余红包<color=#10E200FF>" + (envelopeMax - envelope) + "</color>个";
        }

        private static CdRedInfo GetCdBoxInfo(string gameCode)
        {
            CdRedInfo cdRedInfo = null;
            for (int i = 0; i < TPTemplateConfig.Instance.cdRedInfos.Count; i++)
            {
                // Config ids are matched with a "GameBubble__" prefix, so Id 3 matches the code
                // "GameBubble__3"; the first match wins and no match gives null.
                string code = "GameBubble__" + TPTemplateConfig.Instance.cdRedInfos[i].Id;
                if (code.Equals(gameCode))
                {
                    cdRedInfo = TPTemplateConfig.Instance.cdRedInfos[i];
                    break;
                }
            }
            return cdRedInfo;
        }

        private void Start()
        {
            // The open button pulses between its scale and 0.9 in an endless yoyo loop.
            openBtn.transform.DOScale(0.9f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            closeBtn.closeClickedDelegate = Close;
            ButtonClickHelper.AddClickEvent(openBtn, OnOpenClicked);
            // The show event name joins the trigger prefix, the free or video part, and "show".
            EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + GetEventTrackerTypeVideo() + "show");
        }
        protected void Close()
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "过关红包-关闭-点击");
            // 业务方取消缓存
            SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedVideoAdId);

            // The shrink animation needs a target, so without smallRedBtn the fade path is used
            // even when useCloseAnim is set.
            if (useCloseAnim && smallRedBtn != null)
            {
                ShowCloseAnim(redBg);
            }
            else
            {
                // On the fade path ShowIns runs at once, while the fade and the removal finish 0.3
                // seconds later.
                canvasGroup.DOFade(0, 0.3f).OnComplete(() =>
                {
                    lifeDelegate?.OnDestory(TPRedDismissReason.UserClose);
                    RemoveFromSuperView();
                });
                ShowIns();
            }
            EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + GetEventTrackerTypeVideo() + "closeclick");
        }

        private void ShowCloseAnim(GameObject panel)
        {
            // Scale and move run together for 0.5 seconds, toward the small button's world
            // position.
            panel.transform.DOScale(0.1f, 0.5f);
            panel.transform.DOMove(smallRedBtn.transform.position, 0.5f).OnComplete(() =>
            {
                panel.SetActive(false);
                this.gameObject.SetActive(false);
                // Zero-length tweens put the panel back at scale 1 and the world origin before the
                // view is removed.
                panel.transform.DOScale(1, 0);
                panel.transform.DOMove(Vector3.zero, 0);
                lifeDelegate?.OnDestory(TPRedDismissReason.UserClose);
                RemoveFromSuperView();
                // On this path ShowIns runs only after the animation and the removal.
                ShowIns();
            });
        }

        private void ShowIns()
        {
            // The count is raised before the check, so the first close is checked with a count of
            // 1.
            TPArchiveManager.SetCdBoxInsCount(gameCode, TPArchiveManager.GetCdBoxInsCount(gameCode) + 1);
            if (CheckNeedShowInsWhenUserClose())
            {
                ShowMixtureAdByClient();
            }
            else
            {
                // When no interstitial is due, lifeDelegate still hears OnInsFinish, at once.
                lifeDelegate?.OnInsFinish();
            }
        }

        private void ShowMixtureAdByClient()
        {
            Debug.Log("展示插屏：" + cdBoxInfo.cdRedInsAdId);
            // Any pending instance of this interstitial id is cancelled before it is shown.
            SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedInsAdId);
            SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedInsAdId,(adId) => {
            },(adId) => {
            },null,(adId) => {
                // Another interstitial is preloaded only when the global pass data's
                // gamePassEnvelope allows interstitials.
                if (TPGlobalData.passData.extensions.gamePassEnvelope.interstitial)
                {
                    SOLRIFENCategory.PreloadByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedInsAdId);
                }
                // Interstitial stats pass 1 as the second argument, while rewarded videos pass 0.
                TPRequestMgr<GameNet>.Instance.StatAd(gameCode, 1, 1);
                lifeDelegate?.OnInsFinish();
            },(adId) => {
                Debug.Log("刷新插屏:" + adId);
            },false,"");
        }


        private void OnOpenClicked(GameObject obj)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "过关红包-领取-点击");
            // Missing data or no network ends here with a toast and an "openfail" event carrying
            // the reason.
            if (passData == null || Application.internetReachability == NetworkReachability.NotReachable)
            {
                TPToastView.Show("网络开小差，请稍后重试～");
                Dictionary<string, string> properties = new Dictionary<string, string>();
                properties.Add("reason", "红包数据为空或者无网络");
                EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + "openfail", properties);
                return;
            }
            // Without video the award is fetched straight away.
            if (!passData.ads.actual.video)
            {
                ShowSettleView();
                return;
            }
            Debug.Log("展示广告：" + cdBoxInfo.cdRedVideoAdId);
            // Only the callbacks passed second and fourth act: the second shows a toast, and the
            // fourth grants the reward.
            SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedVideoAdId, (adId) => {
            }, (adId) => {
                TPToastView.Show("网络开小差，请稍后重试～");
            }, (adId) => {
            }, (adId) => {
                Debug.Log("获取奖励");
                TPRequestMgr<GameNet>.Instance.StatAd(gameCode, 0, 1);
                // Unity's null test is true once the view is destroyed, so a view removed during
                // the ad skips the award fetch.
                if(this != null)
                {
                        ShowSettleView();
                }
                // Set even when the view is gone; it keeps OnHide from showing an interstitial
                // after a watched video.
                hasShowVideo = true;
                EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + "adfinish_success");
            }, null, true, "");
        }

        private void ShowSettleView()
        {
            // The popup hides itself before the fetch; on failure it is removed rather than shown
            // again.
            gameObject.SetActive(false);
            TPRequestMgr<GameNet>.Instance.FetchGameAwardDynamic(gameCode, (bool success, string code, string errMsg, GameDataDynamic gameServerData) =>
            {
                if (success && gameServerData.awards != null)
                {
                    // The fresh server data replaces the cache for this code and also passData, so
                    // the settle view and OnHide read it.
                    TPGlobalData.cdRedDataDict[gameCode] = gameServerData;
                    passData = TPGlobalData.cdRedDataDict[gameCode];
                    gameData.doubled = passData.doubled;
                    // Only the first award is used, and its amount is added to the global coin
                    // total before the settle view opens.
                    currentGameAward = gameServerData.awards[0];
                    TPGlobalData.coinAmount += currentGameAward.amount;
                    TPRedSettleView.Show(new SettleDelegateImp(), true);
                    lifeDelegate?.OnOpen();
                }
                else
                {
                    Dictionary<string, string> properties = new Dictionary<string, string>();
                    properties.Add("reason", errMsg);
                    EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + "openfail", properties);

                    // The failure event is tracked even if the view was destroyed meanwhile; the
                    // toast, OnDestory and removal run only while it exists.
                    if (this != null)
                    {
                        TPToastView.Show("网络开小差，请稍后重试～");
                        lifeDelegate?.OnDestory(TPRedDismissReason.SettleFailed);
                        RemoveFromSuperView();
                    }
                }
            });
        }

        /// <summary>
        /// Callbacks for TPRedSettleView; every member reads through the static Instance, so it
        /// acts on whichever popup is current.
        /// </summary>
        class SettleDelegateImp : TPRedSettleView.TPRedSettleDataDelegate
        {
            public GameData GetGameData()
            {
                return Instance.gameData;
            }

            public string GetNativeAdId()
            {
                // A doubled award uses the double native ad id.
                if (Instance.gameData.doubled)
                {
                    return Instance.cdBoxInfo.cdRedNativeDoubleAdId;
                }
                return Instance.cdBoxInfo.cdRedNativeAdId;
            }

            public string GetDoubleAdId()
            {
                return Instance.cdBoxInfo.cdRedDoubleVideoAdId;
            }

            public GameAward GetAward()
            {
                return Instance.currentGameAward;
            }

            public int GetCloseBtnDuration()
            {
                return 3;
            }

            public void OnShow()
            {
                if (Instance.passData.ads.actual.video)
                {
                    EventTrackCategory.Track(SdkMgr.EventTracker, Instance.GetEventTrackerType() + "settlement_video_show");
                }
                else
                {
                    EventTrackCategory.Track(SdkMgr.EventTracker, Instance.GetEventTrackerType() + "settlement_show");
                }
            }

            public void OnHide(int type)
            {
                // An interstitial follows only for type 0, when no rewarded video was watched and
                // the current data allows interstitials; otherwise OnInsFinish fires at once.
                if(type == 0 && !Instance.hasShowVideo && Instance.passData.ads.actual.interstitial)
                {
                    ShowMixtureAdByClient();
                }
                else
                {
                    Instance.lifeDelegate?.OnInsFinish();
                }
                // OnDestory and removal run right away, before any interstitial started above has
                // finished.
                Instance.lifeDelegate?.OnDestory(TPRedDismissReason.SettleComplete);
                Instance.RemoveFromSuperView();
            }

            private void ShowMixtureAdByClient()
            {
                Debug.Log("展示插屏:" + Instance.cdBoxInfo.cdRedInsAdId);
                SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, Instance.cdBoxInfo.cdRedInsAdId);
                SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, Instance.cdBoxInfo.cdRedInsAdId, (adId) => {
                }, (adId) => {
                }, null, (adId) => {
                    // When the fourth callback fires, the stat and OnInsFinish go through Instance
                    // as it is at that moment.
                    TPRequestMgr<GameNet>.Instance.StatAd(Instance.gameCode, 1, 1);
                    Instance.lifeDelegate?.OnInsFinish();
                }, (adId) => {
                    Debug.Log("刷新插屏:" + adId);
                }, false, "");
            }

            public void OnDoubleClicked()
            {
                EventTrackCategory.Track(SdkMgr.EventTracker, Instance.GetEventTrackerType() + "settlement_doubleclick");
            }

            public void onDoubleRewardAdShow()
            {

            }

            public void OnDoubleComplete(bool success, string errorMsg)
            {
                // Only a successful double is tracked; failures are ignored.
                if (success)
                {
                    EventTrackCategory.Track(SdkMgr.EventTracker, Instance.GetEventTrackerType() + "settlement_double_show");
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
                return Instance.gameCode;
            }
        }

        /// <summary>
        /// Interstitial rules read by CheckNeedShowInsWhenUserClose; the field names match the JSON
        /// keys.
        /// </summary>
        class ActionJson
        {
            public bool interstitial;
            public int interstitialBegin;
            public int interstitialClose;
            public int interstitialMax;

        }

        private string GetEventTrackerType()
        {
            if (useCloseAnim)
            {
                return "autogame_";
            }
            return "fixgame_";
        }

        private string GetEventTrackerTypeVideo()
        {
            if (!passData.ads.actual.video)
            {
                return "dialogfree2coin_";
            }
            return "dialogvideo2coin_";
        }

        /// <summary>
        /// With n closes counted for this code, the result is false when the flag is off or n
        /// reaches interstitialMax. It is true when n equals interstitialBegin, and then again
        /// every interstitialClose + 1 closes. With begin 2, close 1 and max 10, closes 2, 4, 6 and
        /// 8 each show one.
        /// </summary>
        private bool CheckNeedShowInsWhenUserClose()
        {
            if (actionJson == null)
            {
                return false;
            }
            if (actionJson.interstitial)
            {
                int unUserShowNum = TPArchiveManager.GetCdBoxInsCount(gameCode);
                if (unUserShowNum >= actionJson.interstitialMax)
                {
                    return false;
                }
                if (unUserShowNum >= actionJson.interstitialBegin)
                {
                    if (unUserShowNum == actionJson.interstitialBegin)
                    {
                        return true;
                    }
                    if ((unUserShowNum - actionJson.interstitialBegin) % (actionJson.interstitialClose + 1) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

    }
}
