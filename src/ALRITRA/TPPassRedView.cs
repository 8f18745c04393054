/*
 * Shows the level-pass red packet popup, can gate its reward behind a rewarded video, and can
 * follow a close with an interstitial. Triggered checks the global pass data, the envelope switch
 * and the daily limit. If the switch is off, it refetches the pass data. Show fills the title, the
 * video tip and the remaining count, then fades in. Opening plays a video first when the server
 * asks for one, then fetches the award. Success stores the new pass data, adds the coins and opens
 * TPRedSettleView through a nested delegate that reads this singleton. Both close paths decide on
 * an interstitial from counters kept in TPArchiveManager. The listener gets OnInsFinish after that
 * ad's stat callback, or immediately when no interstitial is shown.
 */
using UnityEngine.Events;
using Solrifen.Unity;
using DG.Tweening;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace ALRITRA
{
    public class TPPassRedView : TPView<TPPassRedView>
    {
        //文字标题
        public Text titleText;
        //视频提示
        public Text videoTips;
        //打开红包按钮
        public GameObject openBtn;
        //今日剩余红包剩余数量
        public Text leftText;
        //关闭按钮
        public CountdownCloseBtn closeBtn;

        public CanvasGroup canvasGroup;

        /// <summary>
        /// Snapshot of TPGlobalData.passData, taken in Show and replaced after a successful fetch;
        /// CheckNeedShowInsWhenUserClose and the settle delegate read it.
        /// </summary>
        private GameData passData;

        private TPRedLifeDelegate lifeDelegate;

        /// <summary>
        /// First award of the last successful fetch, returned to the settle view by GetAward.
        /// </summary>
        private GameAward currentGameAward;
        //是否已展示视频广告
        private bool hasShowVideo = false;






        /// <summary>
        /// Start runs once per instance, so button and close wiring are not repeated when Triggered
        /// reuses the view.
        /// </summary>
        void Start()
        {
            //打开红包按钮抖动动画
            openBtn.transform.DOScale(0.9f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            //设置视频提示文字
            videoTips.text = TPTemplateConfig.Instance.normalRedTips;

            
            closeBtn.closeClickedDelegate = Close;


            ButtonClickHelper.AddClickEvent(openBtn, this.OnOpenClicked);
        }

        void Close()
        {
            // The increment comes before CheckNeedShowInsWhenUserClose, so the check counts the
            // current close.
            TPArchiveManager.PassCloseCount += 1;
            //过关红包-关闭-点击
            EventTrackCategory.Track(SdkMgr.EventTracker, "过关红包-关闭-点击");

            //隐藏粒子并渐隐页面
            StopEffect();
            // CanvasGroup alpha fades only UI graphics, so the particle objects are deactivated
            // directly rather than left visible during the fade.
            canvasGroup.DOFade(0, 0.3f).OnComplete(delegate
            {
                lifeDelegate?.OnDestory(TPRedDismissReason.UserClose);
                this.RemoveFromSuperView();
            });
            //取消之前的广告请求
            SdkMgr.MixtureAd.CancelMixtureAdByClient(TPTemplateConfig.Instance.normalRedVideoAdId);
            // Any pending video and interstitial requests for this popup are cancelled before an
            // interstitial may be shown for the close.
            SdkMgr.MixtureAd.CancelMixtureAdByClient(TPTemplateConfig.Instance.normalRedInsAdId);

            // When no interstitial is due, OnInsFinish fires at once; otherwise it waits for the
            // ad callback in ShowMixtureAdByClient.
            if (CheckNeedShowInsWhenUserClose())
            {
                ShowMixtureAdByClient();
            }
            else
            {
                lifeDelegate?.OnInsFinish();
            }
        }

        /// <summary>
        /// Only this popup's close path increments PassCloseInsCount, the value compared with
        /// interstitialMax; the settle view's version of this method does not.
        /// </summary>
        private void ShowMixtureAdByClient()
        {
            Debug.Log("展示插屏：" + TPTemplateConfig.Instance.normalRedInsAdId);
            SdkMgr.MixtureAd.CancelMixtureAdByClient(TPTemplateConfig.Instance.normalRedInsAdId);
            SdkMgr.MixtureAd.ShowMixtureAdByClient(TPTemplateConfig.Instance.normalRedInsAdId, delegate (string adId) {
            }, delegate (string adId) {
            }, null, delegate (string adId) {
                TPRequestMgr<GameNet>.Instance.StatAd(GameNet.GAME_CODE_RED_PASS, 1, 1);
                lifeDelegate?.OnInsFinish();
                TPArchiveManager.PassCloseInsCount += 1;
            }, delegate (string adId) {
                Debug.Log("刷新插屏:" + adId);
            },false,"pass_close");
        }


        void OnOpenClicked(GameObject obj)
        {
            //过关红包-领取-点击
            EventTrackCategory.Track(SdkMgr.EventTracker, "过关红包-领取-点击");

            lifeDelegate?.OnOpen();
            // Missing pass data or no network ends here after OnOpen has already fired; the view
            // stays visible, so the user can tap again.
            if (TPGlobalData.passData == null || Application.internetReachability == NetworkReachability.NotReachable)
            {
                TPToastView.Show("网络开小差，请稍后重试～");
                Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();
                paramsDictionary.Add("reason", "红包数据为空或者无网络");
                EventTrackCategory.Track(SdkMgr.EventTracker, "pass_open_fail", paramsDictionary);
                return;
            }
            // The server's actual.video flag decides whether the award fetch must wait for a
            // rewarded video.
            if (TPGlobalData.passData.ads.actual.video)
            {
                Debug.Log("展示广告：" + TPTemplateConfig.Instance.randomRedVideoAdId);
                // If the video fails to show, the popup stays active and only a toast and a
                // failure event result.
                SdkMgr.MixtureAd.ShowMixtureAdByClient(TPTemplateConfig.Instance.normalRedVideoAdId, delegate (string adId) {
                }, delegate (string adId) {
                    TPToastView.Show("网络开小差，请稍后重试～");
                    Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();
                    paramsDictionary.Add("reason", "展示广告失败");
                    EventTrackCategory.Track(SdkMgr.EventTracker, "pass_open_fail", paramsDictionary);
                }, delegate (string adId) {
                }, delegate (string adId) {
                    Debug.Log("获取奖励");
                    // The popup may be destroyed while the video plays, so ShowSettleView runs
                    // only if it still exists; hasShowVideo is set either way.
                    TPRequestMgr<GameNet>.Instance.StatAd(GameNet.GAME_CODE_RED_PASS, 0, 1);
                    if (this != null)
                    {
                        ShowSettleView();
                    }
                    // Recording the video lets the settle view's OnHide skip the interstitial for
                    // a user who already watched one.
                    hasShowVideo = true;
                }, null,true,"pass");
            }
            else
            {
                ShowSettleView();
            }
        }

        //展示结算页面
        void ShowSettleView()
        {
            // Unity's overloaded == treats a destroyed view as null, so a late call does nothing.
            if (this == null)
            {
                return;
            }
            // The view is hidden, not destroyed, so the nested delegate can read passData and
            // currentGameAward through the singleton.
            this.gameObject.SetActive(false);
            //获取游戏的奖励
            TPRequestMgr<GameNet>.Instance.FetchGameAward(GameNet.GAME_CODE_RED_PASS, delegate (bool success, string code, string errMsg, GameData gameServerData) {
                if (success && gameServerData.awards != null)
                {
                    // Fresh server data replaces the global pass data, including the daily
                    // envelope counts that the next Triggered checks.
                    TPGlobalData.passData = gameServerData;
                    this.passData = TPGlobalData.passData;
                    Debug.Log(string.Format("当前双倍控制:{0}", TPGlobalData.passData.doubled));
                    currentGameAward = gameServerData.awards[0];
                    // Only the first award's amount is added to the global coin total and shown in
                    // the settlement.
                    TPGlobalData.coinAmount += currentGameAward.amount;
                    TPRedSettleView.Show(new SettleDelegateImp());
                    //刷新任务
                    DailyTaskManager.GetInstance().CompleteStep(TaskType.PassRed);
                }
                else
                {
                    // On failure after destruction, the toast, OnDestory(SettleFailed) and removal
                    // are all skipped.
                    if (this != null)
                    {
                        TPToastView.Show("网络开小差，请稍后重试～");
                        {
                            //失败的时候回调
                            lifeDelegate?.OnDestory(TPRedDismissReason.SettleFailed);
                        }
                        
                        this.RemoveFromSuperView();
                    }
                }
            });
        }

        /// <summary>
        /// Has no state of its own; every member goes through the TPPassRedView singleton, which
        /// stays alive until OnHide removes it.
        /// </summary>
        private class SettleDelegateImp : TPRedSettleView.TPRedSettleDataDelegate
        {
            //获取游戏数据
            GameData TPRedSettleView.TPRedSettleDataDelegate.GetGameData()
            {
                return TPView<TPPassRedView>.Instance.passData;
            }
            //获取原生广告
            string TPRedSettleView.TPRedSettleDataDelegate.GetNativeAdId()
            {
                Debug.Log(string.Format("·················当前双倍控制:{0}", TPView<TPPassRedView>.Instance.passData.doubled));
                // The doubled flag on the stored pass data picks the plain or the double native ad
                // id.
                if (TPView<TPPassRedView>.Instance.passData.doubled==false)
                {
                    return TPTemplateConfig.Instance.normalRedNativeAdId;
                }
                return TPTemplateConfig.Instance.normalRedNativeDoubleAdId;
            }

            string TPRedSettleView.TPRedSettleDataDelegate.GetDoubleAdId()
            {
                // The double-reward video id comes from the template config.
                return TPTemplateConfig.Instance.normalRedDoubleVideoAdId;
            }

            GameAward TPRedSettleView.TPRedSettleDataDelegate.GetAward()
            {
                return TPView<TPPassRedView>.Instance.currentGameAward;
            }

            int TPRedSettleView.TPRedSettleDataDelegate.GetCloseBtnDuration()
            {
                // A fixed value of 3 is handed to the settle view for its close button.
                return 3;
            }

            void TPRedSettleView.TPRedSettleDataDelegate.OnShow()
            {
                EventTrackCategory.Track(SdkMgr.EventTracker, "pass_settlement_show", null);
            }

            void TPRedSettleView.TPRedSettleDataDelegate.OnHide(int type)
            {
                EventTrackCategory.Track(SdkMgr.EventTracker, "pass_settlement_close", null);
                // An interstitial is shown only for hide type 0, with no rewarded video watched,
                // and the server's interstitial flag set. For example, type 0, no video and
                // interstitial true show the ad and defer OnInsFinish; any other combination calls
                // OnInsFinish now.
                if (type == 0 && !TPView<TPPassRedView>.Instance.hasShowVideo && TPView<TPPassRedView>.Instance.passData.ads.actual.interstitial)
                {
                    ShowMixtureAdByClient();
                }
                else
                {
                    TPView<TPPassRedView>.Instance.lifeDelegate?.OnInsFinish();
                }
                // These run at once, so the listener gets OnDestory(SettleComplete) and the popup
                // is removed before a shown interstitial reports OnInsFinish.
                TPView<TPPassRedView>.Instance.lifeDelegate?.OnDestory(TPRedDismissReason.SettleComplete);
                TPView<TPPassRedView>.Instance.RemoveFromSuperView();
            }

            private void ShowMixtureAdByClient()
            {
                Debug.Log("展示插屏：" + TPTemplateConfig.Instance.normalRedInsAdId);
                SdkMgr.MixtureAd.CancelMixtureAdByClient(TPTemplateConfig.Instance.normalRedInsAdId);
                SdkMgr.MixtureAd.ShowMixtureAdByClient(TPTemplateConfig.Instance.normalRedInsAdId, delegate (string adId) {
                }, delegate (string adId) {
                }, null, delegate (string adId) {
                    // When the global pass data keeps interstitials enabled, the next one is
                    // preloaded before the stat is sent and OnInsFinish fires.
                    if (TPGlobalData.passData.extensions.gamePassEnvelope.interstitial)
                    {
                        SdkMgr.MixtureAd.PreloadByClient(TPTemplateConfig.Instance.normalRedInsAdId);
                    }
                    TPRequestMgr<GameNet>.Instance.StatAd(GameNet.GAME_CODE_RED_PASS, 1, 1);
                    //插屏回调
                    TPView<TPPassRedView>.Instance.lifeDelegate?.OnInsFinish();
                }, delegate (string adId) {
                    Debug.Log("刷新插屏:" + adId);
                }, false,"pass_close");
            }

            void TPRedSettleView.TPRedSettleDataDelegate.OnDoubleClicked()
            {
            }

            void TPRedSettleView.TPRedSettleDataDelegate.onDoubleRewardAdShow()
            {
            }

            void TPRedSettleView.TPRedSettleDataDelegate.OnDoubleComplete(bool success, string errorMsg)
            {
            }

            void TPRedSettleView.TPRedSettleDataDelegate.OnWithdrawClicked()
            {
                // "pass" tags the withdraw entrance with this popup as its source.
                TPWithdrawEntranceView.Show("pass");
            }

            void TPRedSettleView.TPRedSettleDataDelegate.OnSettle()
            {
            }

            string TPRedSettleView.TPRedSettleDataDelegate.GetGameCode()
            {
                return GameNet.GAME_CODE_RED_PASS;
            }
        }

        //标题，出现的文字
        void Show(string title)
        {
            // A null or empty title falls back to the configured default title.
            if (!string.IsNullOrEmpty(title))
            {
                titleText.text = title;
            }
            else
            {
                titleText.text = TPTemplateConfig.Instance.normalRedTitle;
            }

            //过关红包显示
            EventTrackCategory.Track(SdkMgr.EventTracker, "pass_show", null);
            // The listener must already be assigned, which Triggered does just before calling
            // Show, so OnShow reaches it.
            lifeDelegate?.OnShow();
            // Alpha is reset to 0, so a reused instance fades in from transparent.
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1, 0.3f);
            //设置页面左侧的倒计时
            closeBtn.StartTimer(0, 0);
            //调度图层比转盘的要低
            SortingOrder();
            // The snapshot is taken here, so Close and CheckNeedShowInsWhenUserClose work even if
            // the open flow never fetched an award.
            passData = TPGlobalData.passData;
            Debug.Log("...拿到过关红包的数据");
            //有视频广告时显示视频提示
            videoTips.gameObject.SetActive(TPGlobalData.passData.ads.actual.video);
            //过关红包后续剩余红包数量
            string leftstring = (TPGlobalData.passData.extensions.gamePassEnvelope.dailyEnvelopeMax - TPGlobalData.passData.extensions.gamePassEnvelope.dailyEnvelope).ToString(); ;
            // The remaining count is max minus used; with a max of 10 and 3 used, the text shows 7
            // inside a colour rich-text tag.
            leftText.text = "今日剩余红包<color=#10E200FF>" + leftstring + "</color>个";

        }
        //调整层级
        void SortingOrder()
        {
        }
        //主动让相关的动画和粒子隐藏
        void StopEffect()
        {
            // Each particle object is deactivated rather than stopped, so it disappears
            // immediately instead of letting live particles finish.
            ParticleSystem[] componentsInChildren = base.transform.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                componentsInChildren[i].gameObject.SetActive(false);
            }
        }
        //显示过关红包
        public static void Triggered(TPRedLifeDelegate lifeDelegate = null, string title = null)
        {
            //数据非空的时候才显示
            if (TPGlobalData.passData != null)
            {
                //红包开关打开
                if (TPGlobalData.passData.extensions.gamePassEnvelope.envelope)
                {
                    //今日红包未达上限
                    if (TPGlobalData.passData.extensions.gamePassEnvelope.dailyEnvelopeMax != TPGlobalData.passData.extensions.gamePassEnvelope.dailyEnvelope)
                    {
                        // An existing instance is reused; only a missing one is added to TPCanvas.
                        if(TPPassRedView.Instance==null)
                        {
                            //添加实例
                            TPView<TPCanvas>.Instance.AddView<TPPassRedView>();
                        }
                        // The listener is set before Show, because Show calls OnShow on it.
                        TPPassRedView.Instance.lifeDelegate = lifeDelegate;
                        Debug.Log("...红包数据提前赋值");
                        TPPassRedView.Instance.Show(title);


                    }
                    else
                    {
                        // The limit test is inequality, so equal counts count as reached; with max
                        // 5 and 5 used, the listener gets OnFailed(MaxLimit).
                        if (lifeDelegate != null)
                        {
                            //当前达到红包上线
                            lifeDelegate.OnFailed(TPRedDismissReason.MaxLimit);
                        }
                    }
                }
                else
                {
                    if (lifeDelegate != null)
                    {
                        // With the envelope switch off, the call fails now and the refetch below
                        // refreshes the data for later Triggered calls.
                        lifeDelegate.OnFailed(TPRedDismissReason.ServerNo);
                    }
                    //重新获取配置数据
                    TPRequestMgr<GameNet>.Instance.FetchGameAward(GameNet.GAME_CODE_RED_PASS, delegate (bool success, string code, string errMsg, GameData gameServerData) {
                        // On success the global pass data is replaced, and the interstitial is
                        // preloaded if the new data enables it; failure leaves the old data.
                        if (success)
                        {
                            TPGlobalData.passData = gameServerData;
                            if (TPGlobalData.passData.extensions.gamePassEnvelope.interstitial)
                            {
                                SdkMgr.MixtureAd.PreloadByClient(TPTemplateConfig.Instance.normalRedInsAdId);
                            }
                        }
                    });
                }
            }
            else
            {
                // Without any pass data, nothing is shown or fetched; only OnFailed(ServerNo)
                // reports it.
                if (lifeDelegate != null)
                {
                    lifeDelegate.OnFailed(TPRedDismissReason.ServerNo);
                }
            }
        }

        /// <summary>
        /// Decides whether a close from the popup should show an interstitial, using the close
        /// count already incremented by Close.
        /// </summary>
        bool CheckNeedShowInsWhenUserClose()
        {
            // With the switch off, no interstitial is shown, whatever the counters are.
            if (passData.extensions.gamePassEnvelope.interstitial)
            {// 开关打开
                // Once PassCloseInsCount reaches interstitialMax, no more close interstitials are
                // shown.
                if (TPArchiveManager.PassCloseInsCount >= passData.extensions.gamePassEnvelope.interstitialMax)
                {
                    return false;
                }
                // Interstitials start at interstitialBegin closes, then repeat every
                // interstitialClose + 1 closes. With begin 2 and close 1, counts 2 and 4 give true
                // and count 3 gives false. With close 0, every close from the begin count on gives
                // true.
                if (TPArchiveManager.PassCloseCount >= passData.extensions.gamePassEnvelope.interstitialBegin)
                {
                    if (TPArchiveManager.PassCloseCount == passData.extensions.gamePassEnvelope.interstitialBegin)
                    {
                        return true;
                    } else if ((TPArchiveManager.PassCloseCount - passData.extensions.gamePassEnvelope.interstitialBegin) % (passData.extensions.gamePassEnvelope.interstitialClose + 1) == 0)
                    {
                        return true;
                    }
                }
            }
            // Closes below interstitialBegin, and counts between repeats, end here.
            return false;
        }
    }
}
