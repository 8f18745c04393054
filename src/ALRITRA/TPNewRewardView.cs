/*
 * Shows a one-time registration red packet popup and hands the reward to the settlement view. Show
 * runs only when registration data exists and both coin and money balances are zero. It creates
 * the singleton view if needed, reports activation step 10 once per PlayerPrefs store, and calls
 * Layout to fade the popup in. Opening checks connectivity, hides the view and fetches the
 * registration award. On success it updates the global data and the coin total, then opens
 * TPRedSettleView with a nested delegate that reads this singleton's fields. The settle view's
 * OnHide removes this popup; Close removes it after a fade.
 */
using UnityEngine.Events;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Solrifen.Unity;
using System.Collections.Generic;
using System;

namespace ALRITRA
{
    public class TPNewRewardView : TPView<TPNewRewardView>
    {
        //文字
        public Text titleText;
        ////视频提示
        public Text videoTips;
        ////打开红包
        public GameObject openBtn;
        //今日注册红包左边文字
        public Text leftText;
        //关闭按钮
        public CountdownCloseBtn closeBtn;

        public CanvasGroup canvasGroup;

        

        //注册数据
        private GameData registerData;

        /// <summary>
        /// Optional lifecycle listener set by Show and again by Layout; every call on it is
        /// null-checked, so a popup shown without a listener still works.
        /// </summary>
        private TPRedLifeDelegate lifeDelegate;

        /// <summary>
        /// Holds the first award of the last successful fetch; the settle delegate's GetAward
        /// returns it.
        /// </summary>
        private GameAward currentGameAward;
        //是否已展示视频广告
        private bool hasShowVideo = false;


        /// <summary>
        /// Start runs once per instance, so the button and close wiring happen once, while Layout
        /// runs again on every Show.
        /// </summary>
        void Start()
        {
            //打开红包按钮抖动动画
            openBtn.transform.DOScale(0.9f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            //设置视频提示框文字内容
            videoTips.text = TPTemplateConfig.Instance.registerTitle;

            ButtonClickHelper.AddClickEvent(openBtn, this.OnOpenClicked);
            closeBtn.closeClickedDelegate = Close;
        }

        void Close() {

            // This counter is shared with TPPassRedView, whose CheckNeedShowInsWhenUserClose reads
            // it, so closing this popup also advances the pass-popup interstitial schedule.
            TPArchiveManager.PassCloseCount += 1;
            //过关红包-关闭-点击
            EventTrackCategory.Track(SdkMgr.EventTracker, "pass_close");

            // Removal waits for the 0.3 second fade, but OnInsFinish below fires at once, so the
            // listener sees OnInsFinish before OnDestory(UserClose).
            canvasGroup.DOFade(0, 0.3f).OnComplete(delegate
            {
                lifeDelegate?.OnDestory(TPRedDismissReason.UserClose);
                this.RemoveFromSuperView();
            });
            lifeDelegate?.OnInsFinish();
        }

        void OnOpenClicked(GameObject obj)
        {
            lifeDelegate?.OnOpen();

            EventTrackCategory.Track(SdkMgr.EventTracker, "register_dialog_getclick");

            //判断有没有网络
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                //没有网络的时候弹小弹窗显示没有网络
                TPToastView.Show("网络开小差，请稍后重试～");
                // OnOpen has already fired before this branch, so a listener sees OnOpen even when
                // the open fails here.
                Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();
                paramsDictionary.Add("reason", "无网络");
                EventTrackCategory.Track(SdkMgr.EventTracker, "register_rewardget_fail", paramsDictionary);
                return;
            }
            else
            {
                ShowSettleView();
            }
        }

        //展示注册结算页面
        void ShowSettleView()
        {
            // Unity's overloaded == treats a destroyed component as null, so this stops work on a
            // view that was removed before the call.
            if (this == null)
            {
                return;
            }
            ////隐藏掉当前页面，避免页面丢失
            this.gameObject.SetActive(false);
            // The award arrives asynchronously; the view stays inactive rather than destroyed so
            // the nested settle delegate can still read registerData and currentGameAward through
            // the singleton.
            TPRequestMgr<GameNet>.Instance.FetchGameAward(GameNet.GAME_CODE_REGISTER, delegate (bool success, string code, string errMsg, GameData gameServerData) {
                if (success && gameServerData.awards != null)
                {
                    // The isNew flag is set on the fresh server data before it becomes the global
                    // registration data.
                    gameServerData.extensions.gameRegister.award.isNew = true;
                    TPGlobalData.gameRegister = gameServerData;
                    this.registerData = TPGlobalData.gameRegister;
                    currentGameAward = gameServerData.awards[0];
                    // Adding the award to the global coin total also closes Show's gate: with a
                    // positive amount, coinAmount is no longer 0, so later Show calls report
                    // ServerNo instead.
                    TPGlobalData.coinAmount += currentGameAward.amount;
                    TPRedSettleView.Show(new SettleDelegateImp());
                    //注册红包领取成功
                    EventTrackCategory.Track(SdkMgr.EventTracker, "register_reward_success");
                }
                else
                {
                    // The request can finish after the view is destroyed; the toast, OnDestory and
                    // removal are skipped then, but the failure event below is still tracked.
                    if (this != null)
                    {
                        TPToastView.Show("网络开小差，请稍后重试～");
                        lifeDelegate?.OnDestory(TPRedDismissReason.SettleFailed);
                        this.RemoveFromSuperView();
                    }
                    Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();
                    paramsDictionary.Add("reason", errMsg);
                    EventTrackCategory.Track(SdkMgr.EventTracker, "register_rewardget_fail", paramsDictionary);
                }
            });
        }

        /// <summary>
        /// Has no fields of its own; each member reads state through the TPNewRewardView singleton,
        /// so that view must stay alive until OnHide removes it.
        /// </summary>
        private class SettleDelegateImp : TPRedSettleView.TPRedSettleDataDelegate
        {
            //游戏数据
            GameData TPRedSettleView.TPRedSettleDataDelegate.GetGameData()
            {
                return TPView<TPNewRewardView>.Instance.registerData;
            }
            //原生广告id
            string TPRedSettleView.TPRedSettleDataDelegate.GetNativeAdId()
            {
                // The server's doubled flag chooses between the two native ad ids in the template
                // config.
                if (TPView<TPNewRewardView>.Instance.registerData.doubled==false)
                {
                    return TPTemplateConfig.Instance.normalRedNativeAdId;
                }
                return TPTemplateConfig.Instance.normalRedNativeDoubleAdId;
                
            }
            //激励id
            string TPRedSettleView.TPRedSettleDataDelegate.GetDoubleAdId()
            {
                return "";
            }
            //红包结算显示的奖励
            GameAward TPRedSettleView.TPRedSettleDataDelegate.GetAward()
            {
                return TPView<TPNewRewardView>.Instance.currentGameAward;
            }
            //获取关闭按钮倒计时
            int TPRedSettleView.TPRedSettleDataDelegate.GetCloseBtnDuration()
            {
                // A fixed value of 3 is handed to the settle view for its close button.
                return 3;
            }

            void TPRedSettleView.TPRedSettleDataDelegate.OnShow()
            {
            }

            /// <summary>
            /// The hide type is ignored here: the listener gets OnDestory(SettleComplete), then
            /// OnInsFinish, and then the popup is removed.
            /// </summary>
            void TPRedSettleView.TPRedSettleDataDelegate.OnHide(int type)
            {
                TPView<TPNewRewardView>.Instance.lifeDelegate?.OnDestory(TPRedDismissReason.SettleComplete);
                TPView<TPNewRewardView>.Instance.lifeDelegate?.OnInsFinish();
                TPView<TPNewRewardView>.Instance.RemoveFromSuperView();
            }

            //双倍奖励-点击
            void TPRedSettleView.TPRedSettleDataDelegate.OnDoubleClicked()
            {
            }

            void TPRedSettleView.TPRedSettleDataDelegate.onDoubleRewardAdShow()
            {
            }
            //双倍奖励-完成
            void TPRedSettleView.TPRedSettleDataDelegate.OnDoubleComplete(bool success, string errorMsg)
            {
            }

            //提现界面
            void TPRedSettleView.TPRedSettleDataDelegate.OnWithdrawClicked()
            {
                // "newReward" tags the withdraw entrance with this popup as its source.
                TPWithdrawEntranceView.Show("newReward");
            }

            void TPRedSettleView.TPRedSettleDataDelegate.OnSettle()
            {
            }
            //业务编码
            string TPRedSettleView.TPRedSettleDataDelegate.GetGameCode()
            {
                return GameNet.GAME_CODE_REGISTER;
            }
        }
        //粒子显示在画布之上
        void SortingOrder()
        {
            // The parent must carry a Canvas. Particles render at one above its order, so with a
            // canvas order of 5 they draw at 6, over the UI.
            int order = base.transform.parent.GetComponent<Canvas>().sortingOrder;
            ParticleSystem[] componentsInChildren = base.transform.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < componentsInChildren.Length; i++)
            {
                componentsInChildren[i].GetComponent<Renderer>().sortingOrder = order + 1;
            }
        }

        void Layout(TPRedLifeDelegate lifeDelegate)
        {
            this.lifeDelegate = lifeDelegate;
            // Layout re-applies title, listener, alpha and data on each Show, so showing an
            // existing instance again resets it.
            titleText.text = TPTemplateConfig.Instance.registerContent;

            SortingOrder();
            if (lifeDelegate != null)
            {
                lifeDelegate.OnShow();
            }
            // Alpha is reset to 0 first, so a re-shown instance fades in from transparent instead
            // of staying fully visible.
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1, 0.3f);
            //设置页面左侧的倒计时
            closeBtn.StartTimer(1, 3);
            registerData = TPGlobalData.gameRegister;
            // Hides the parent of leftText, so this popup never shows the remaining-count row that
            // TPPassRedView fills.
            leftText.transform.parent.gameObject.SetActive(false);
        }
        public static void Show(TPRedLifeDelegate lifeDelegate = null)
        {
            //注册红包出现
            EventTrackCategory.Track(SdkMgr.EventTracker, "register_show");

            //数据非空的时候才显示
            if (TPGlobalData.gameRegister != null && TPGlobalData.coinAmount == 0 && TPGlobalData.moneyAmount == 0)
            {
                // An existing instance is reused; only a missing one is added to TPCanvas.
                if (TPNewRewardView.Instance==null)
                {
                    //添加实例
                    TPView<TPCanvas>.Instance.AddView<TPNewRewardView>();
                    // An empty stored value means activation was never reported. After reporting,
                    // the current UTC short date string is stored, so later first-time creations
                    // skip the report.
                    if (PlayerPrefs.GetString("eventType_10", string.Empty) == string.Empty)
                    {
                        //首次显示时上报激活事件
                        TPRequestMgr<StepNet>.Instance.TrackActivated(10);
                        PlayerPrefs.SetString("eventType_10", DateTime.UtcNow.ToShortDateString());
                    }
                }
                TPNewRewardView.Instance.lifeDelegate = lifeDelegate;
                TPNewRewardView.Instance.Layout(lifeDelegate);
                //注册红包显示
                EventTrackCategory.Track(SdkMgr.EventTracker, "register_dialog_show");
            }
            else
            {
                // When the gate fails, the listener learns of it only through OnFailed(ServerNo);
                // nothing is shown.
                if (lifeDelegate != null)
                {
                    //如果数据为空的情况下 回调接口返回false
                    lifeDelegate.OnFailed(TPRedDismissReason.ServerNo);
                }
            }

        }
    }
}
