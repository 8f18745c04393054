/*
 * Shows a tappable bubble red envelope on the shared canvas and carries it from display to reward
 * settlement. Triggered checks the cached config in TPGlobalData.bubbleData, creates or reuses the
 * single instance and calls Layout. A tap either plays a rewarded video first or settles at once,
 * and ShowSettleView asks the server for the award before opening TPRedSettleView. The nested
 * SettleDelegateImp reaches the award and delegate through the TPBubbleRedView singleton, so one
 * bubble settles at a time. Each ending reports a TPRedDismissReason to the optional lifeDelegate
 * before the view removes itself.
 */
using DG.Tweening;
using Solrifen.Unity;
using UnityEngine;

namespace ALRITRA
{
    public class TPBubbleRedView : TPView<TPBubbleRedView>
    {
        public GameObject redObj;
        public GameObject newGuide;
        public CircleGuidance circleGuidance;
        GameData bubbleData;
        /// <summary>
        /// Set by Triggered before each Layout and told OnShow, OnOpen and OnDestory. It may be
        /// null, so every call on it is null-conditional.
        /// </summary>
        TPRedLifeDelegate lifeDelegate;
        GameAward currentGameAward;//结算后对玩家的奖励
        /// <summary>
        /// Read only by SettleDelegateImp.OnHide, which shows an interstitial when this is true and
        /// the settle view closes with type 0.
        /// </summary>
        bool needShowIns;

        // Start is called before the first frame update
        void Start()
        {
            ButtonClickHelper.AddClickEvent(redObj, OnRedClicked);
            SortingOrder();
        }

        /// <summary>
        /// 设置特效的显示顺序, 要在Canvas的基础上加1, 使特效在红包本身的上面
        /// </summary>
        private void SortingOrder()
        {
            // Requires the parent to carry a Canvas and every child ParticleSystem to have a
            // Renderer. With a canvas order of 10, each particle renders at 11.
            var canvas = transform.parent.GetComponent<Canvas>();
            int order = canvas.sortingOrder;
            var particles = transform.GetComponentsInChildren<ParticleSystem>();
            foreach (var particle in particles)
            {
                particle.GetComponent<Renderer>().sortingOrder = order + 1;
            }
        }

        /// <summary>
        /// 点击红包, 展示结算并请求奖励塞入游戏
        /// </summary>
        private void OnRedClicked(GameObject obj)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "气泡红包-点击");
            // OnOpen is reported before the checks below, so a delegate sees it even when opening
            // then fails.
            lifeDelegate?.OnOpen();
            // Fails fast when there is no network or no cached config. The bubble is removed with
            // NetErr and no reward request is sent.
            if (TPGlobalData.bubbleData == null || Application.internetReachability == NetworkReachability.NotReachable)
            {
                TPToastView.Show("网络开小差，红包飞走了~");

                var tkProps = new System.Collections.Generic.Dictionary<string, string>();
                tkProps.Add("reason", "红包数据为空或者无网络");
                EventTrackCategory.Track(SdkMgr.EventTracker, "Bubble_open_fail", tkProps);

                lifeDelegate?.OnDestory(TPRedDismissReason.NetErr);
                RemoveFromSuperView();
                return;
            }
            // The flag comes from the cached server config, so the choice can change whenever a
            // fetch replaces TPGlobalData.bubbleData.
            if (TPGlobalData.bubbleData.ads.actual.video)
            { //需要看广告才能领取奖励
                Debug.Log("展示广告：" + TPTemplateConfig.Instance.randomRedVideoAdId);
                SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, TPTemplateConfig.Instance.randomRedVideoAdId, adId =>
                {
                }, adId =>
                {
                    // This callback is the ad failure path. The bubble is removed with AdErr and
                    // the award is never requested.
                    TPToastView.Show("网络开小差，红包飞走了~");

                    var tkProps = new System.Collections.Generic.Dictionary<string, string>();
                    tkProps.Add("reason", "展示广告失败");
                    EventTrackCategory.Track(SdkMgr.EventTracker, "Bubble_open_fail", tkProps);

                    lifeDelegate?.OnDestory(TPRedDismissReason.AdErr);
                    RemoveFromSuperView();
                }, adId =>
                {
                }, adId =>
                {
                    // This callback is the reward path. The view is hidden rather than removed, so
                    // the singleton stays alive for ShowSettleView and the settle delegate. The ad
                    // is reported with 0 as the second argument.
                    Hide();
                    Debug.Log("获取奖励");
                    TPRequestMgr<GameNet>.Instance.StatAd(GameNet.GAME_CODE_RED_BUBBLE, 0, 1);
                    ShowSettleView();
                }, null, true, "Bubble");
            }
            else
            {
                // Hidden, not removed, for the same reason: the settle delegate reaches this
                // instance through TPView<TPBubbleRedView>.Instance.
                this.Hide();
                ShowSettleView();
            }
        }

        public void ShowSettleView()
        {
            // Settlement needs a successful response with at least one award, and only the first
            // award is used. On success the response replaces the shared bubble config, so later
            // Triggered calls check the new data.
            TPRequestMgr<GameNet>.Instance.FetchGameAward(GameNet.GAME_CODE_RED_BUBBLE, (success, code, errMsg, gameServerData) =>
            {
                if (success && gameServerData != null && gameServerData.awards?.Count > 0)
                {
                    TPGlobalData.bubbleData = gameServerData;
                    currentGameAward = gameServerData.awards[0];
                    bubbleData = TPGlobalData.bubbleData;
                    
                    var tkProps = new System.Collections.Generic.Dictionary<string, string>();
                    tkProps.Add("source", "home");
                    EventTrackCategory.Track(SdkMgr.EventTracker, "Bubble_settlement_show", tkProps);

                    // Adding through the coinAmount setter also recomputes moneyAmount and raises
                    // both balance events. For example, 5000 coins plus an award of 300 gives 5300
                    // coins and 0.53 money.
                    TPGlobalData.coinAmount += currentGameAward.amount;

                    TPRedSettleView.Show(new SettleDelegateImp(), false, new SettleDataSourceImp());
                    DailyTaskManager.GetInstance().CompleteStep(TaskType.BubbleRed);
                }
                else
                {
                    // A destroyed Unity object compares equal to null. If the view was torn down
                    // while the request was in flight, the toast and removal are skipped, but the
                    // failure is still tracked.
                    if (this != null)
                    {
                        TPToastView.Show("网络开小差，请稍后重试～");
                        lifeDelegate?.OnDestory(TPRedDismissReason.SettleFailed);
                        RemoveFromSuperView();
                    }

                    var tkProps = new System.Collections.Generic.Dictionary<string, string>();
                    tkProps.Add("reason", "服务器结算失败");
                    EventTrackCategory.Track(SdkMgr.EventTracker, "Bubble_open_fail", tkProps);
                }
            });
        }

        /// <summary>
        /// Supplies the settle view with the bubble's ids and callbacks. Every method reads state
        /// through static singletons, so it only works while this view's instance is still
        /// registered.
        /// </summary>
        private class SettleDelegateImp : TPRedSettleView.TPRedSettleDataDelegate
        {
            public string GetGameCode()
            {
                return GameNet.GAME_CODE_RED_BUBBLE;
            }

            public GameData GetGameData()
            {
                return TPGlobalData.bubbleData;
            }

            public string GetNativeAdId()
            {
                return TPGlobalData.bubbleData.doubled ? TPTemplateConfig.Instance.randomRedNativeDoubleAdId : TPTemplateConfig.Instance.randomRedNativeAdId;
            }

            public string GetDoubleAdId()
            {
                return TPTemplateConfig.Instance.randomRedDoubleVideoAdId;
            }

            public int GetCloseBtnDuration()
            {
                return 3;
            }

            public GameAward GetAward()
            {
                return TPView<TPBubbleRedView>.Instance.currentGameAward;
            }
            
            public void OnShow()
            {
            }

            /// <summary>
            /// Ends the bubble's life. The interstitial is considered only for type 0; then,
            /// whatever the type, the delegate gets SettleComplete and the view is removed.
            /// </summary>
            public void OnHide(int type)
            {
                EventTrackCategory.Track(SdkMgr.EventTracker, "Bubble_settlement_close");
                if (type == 0 && TPView<TPBubbleRedView>.Instance.needShowIns)
                {
                    ShowMixtureAdByClient();
                }
                TPView<TPBubbleRedView>.Instance.lifeDelegate?.OnDestory(TPRedDismissReason.SettleComplete);
                TPView<TPBubbleRedView>.Instance.RemoveFromSuperView();
            }

            private void ShowMixtureAdByClient()
            {
                Debug.Log("展示插屏：" + TPTemplateConfig.Instance.randomRedInsAdId);
                SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, TPTemplateConfig.Instance.randomRedInsAdId);
                SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, TPTemplateConfig.Instance.randomRedInsAdId, adId =>
                {
                }, adId =>
                {
                }, null, adId =>
                {
                    TPRequestMgr<GameNet>.Instance.StatAd(GameNet.GAME_CODE_RED_BUBBLE, 1, 1);
                }, adId =>
                {
                    Debug.Log("刷新插屏:" + adId);
                }, false, "");
            }


            public void onDoubleRewardAdShow()
            {
            }

            /// <summary>
            /// Only tracks the outcome. A successful double is logged as another
            /// Bubble_settlement_show with source double, and a failure as Bubble_double_fail
            /// carrying the error text.
            /// </summary>
            public void OnDoubleComplete(bool success, string errorMsg)
            {
                System.Collections.Generic.Dictionary<string, string> tkProps;
                if (success) {
                    tkProps = new System.Collections.Generic.Dictionary<string, string>();
                    tkProps.Add("source", "double");
                    EventTrackCategory.Track(SdkMgr.EventTracker, "Bubble_settlement_show", tkProps);
                }
                else
                {
                    tkProps = new System.Collections.Generic.Dictionary<string, string>();
                    tkProps.Add("reason", errorMsg);
                    EventTrackCategory.Track(SdkMgr.EventTracker, "Bubble_double_fail", tkProps);
                }
            }

            public void OnDoubleClicked()
            {
                EventTrackCategory.Track(SdkMgr.EventTracker, "Bubble_double_click");
            }

            public void OnWithdrawClicked()
            {
                TPWithdrawEntranceView.Show("bubble");
            }

            public void OnSettle()
            {
            }
        }

        private class SettleDataSourceImp : TPRedSettleView.TPRedSettleDataSource
        {
            public string GetDoubleEventName()
            {
                return "Bubble_double";
            }
        }

        private void Layout(Vector3 position)
        {
            // Sibling index 0 draws the bubble beneath the canvas's other views, so any later view
            // covers it.
            transform.SetSiblingIndex(0);
            lifeDelegate?.OnShow();

            EventTrackCategory.Track(SdkMgr.EventTracker, "Bubble_show");

            gameObject.SetActive(true);
            var pos = TPUtil.WorldToCanvasPoint(position, TPView<TPCanvas>.Instance.transform.GetComponent<Canvas>());
            redObj.transform.localPosition = pos;
            newGuide.transform.localPosition = pos;
            bubbleData = TPGlobalData.bubbleData;
            // The guide appears only for the first bubble ever shown, because the flag is saved
            // before the guide is activated.
            if (TPArchiveManager.HasBubble == false)
            {
                TPArchiveManager.HasBubble = true;
                newGuide.SetActive(true);
            }
            
            if (TPGlobalData.bubbleData == null)
            {
                TPRequestMgr<GameNet>.Instance.FetchGameInfo(GameNet.GAME_CODE_RED_BUBBLE, (success, code, errMsg, gameServerData) =>
                {
                    if (success)
                    {
                        TPGlobalData.bubbleData = gameServerData;
                        bubbleData = TPGlobalData.bubbleData;
                    }
                });
            }
        }
        
        public void Move(Vector3 position, float duration)
        {
            var pos = TPUtil.WorldToCanvasPoint(position, TPView<TPCanvas>.Instance.transform.GetComponent<Canvas>());
            redObj.transform.DOLocalMove(pos, duration);
            newGuide.transform.DOLocalMove(pos, duration);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Remove()
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "Bubble_close");
            lifeDelegate?.OnDestory(TPRedDismissReason.DeveloperClose);
            RemoveFromSuperView();
        }

        /// <summary>
        /// Entry point from gameplay. The bubble is shown only when the config is cached, envelopes
        /// are enabled and today's count differs from the daily maximum. For example, dailyEnvelope
        /// 5 with dailyEnvelopeMax 5 ends in OnFailed(MaxLimit) and no view is created. Without a
        /// config it reports ServerNo and starts a fetch, so a later call can succeed.
        /// </summary>
        public static void Triggered(Vector3 position, TPRedLifeDelegate lifeDelegate = null)
        {
            if (TPGlobalData.bubbleData != null)
            {
                if (TPGlobalData.bubbleData.extensions.gameBubble.envelope)
                {
                    if (TPGlobalData.bubbleData.extensions.gameBubble.dailyEnvelopeMax != TPGlobalData.bubbleData.extensions.gameBubble.dailyEnvelope)
                    {
                        if(TPView<TPBubbleRedView>.Instance == null) {
                            TPView<TPCanvas>.Instance.AddView<TPBubbleRedView>();
                        }
                        position.z = 0;
                        // The delegate on the shared instance is replaced. A second Triggered
                        // while a bubble is showing moves the existing bubble and detaches the
                        // first delegate without calling its OnDestory.
                        TPView<TPBubbleRedView>.Instance.lifeDelegate = lifeDelegate;
                        TPView<TPBubbleRedView>.Instance.Layout(position);
                    }
                    else
                    {
                        lifeDelegate?.OnFailed(TPRedDismissReason.MaxLimit);
                    }
                }
                else
                {
                    lifeDelegate?.OnFailed(TPRedDismissReason.ServerNo);
                    // Server disabled envelopes: config is cleared and fetched again.
                    TPGlobalData.bubbleData = null;
                    TPRequestMgr<GameNet>.Instance.FetchGameInfo(GameNet.GAME_CODE_RED_BUBBLE, (success, code, errMsg, gameServerData) =>
                    {
                        if (success)
                        {
                            TPGlobalData.bubbleData = gameServerData;
                        }
                    });
                }
            }
            else
            {
                lifeDelegate?.OnFailed(TPRedDismissReason.ServerNo);
                TPRequestMgr<GameNet>.Instance.FetchGameInfo(GameNet.GAME_CODE_RED_BUBBLE, (success, code, errMsg, gameServerData) =>
                {
                    if (success)
                    {
                        TPGlobalData.bubbleData = gameServerData;
                    }
                });
            }
        }
    }
}
