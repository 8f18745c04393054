/*
 * Runs a lucky-wheel popup. Show creates or reuses the single Instance, stores the caller's
 * lifecycle delegate and calls Layout. Layout fetches game data when none is cached or all plays
 * are used, then builds the wheel segments, rule text and remaining-count display. The play button
 * either shows a rewarded video or goes straight to FetchAward, which asks the server for a result
 * while isRunning blocks a second request. On success Play spins the wheel to the awarded segment
 * and opens a settle view whose callbacks act on the static Instance; on failure or expiry the
 * view resets.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Solrifen.Unity;
using UnityEngine;
using UnityEngine.UI;
using ADDelegate = Solrifen.Unity.ADDelegate;

namespace ALRITRA
{
    public class TPTurntableView : TPView<TPTurntableView>
    {
        public GameObject table;
        public GameObject closeBtn;
        public GameObject oriItem;
        public Transform oriParent;
        public GameObject playBtn;
        public GameObject playBtnVideoObj;
        public Text leftText;
        public FlashImage lightFlash;
        public GameObject ruleBtn;
        public GameObject fragmentBtn;
        public Text tipsText;
        public ParticleSystem runningEffect;
        public ParticleSystem runningEndEffect;
        public GameObject ruleObj;
        public GameObject ruleCloseBtn;
        public Text ruleContentText;
        public Material grayMat;
        public Image fragmentBar;
        public Text fragmentText;
        public Image fragmentImage;
        public GameObject tipsObj;

        private bool _isRunning = false;
        /// <summary>
        /// Every assignment also drives the play-button tween: it pulses only when no spin is
        /// running and its Button component is enabled. Because Button.enabled is read at the
        /// moment of assignment, a button disabled by UpdateLeft stays still when the spin ends.
        /// </summary>
        private bool isRunning
        {
            get
            {
                return _isRunning;
            }
            set
            {
                _isRunning = value;
                if (_isRunning || !playBtn.GetComponent<Button>().enabled)
                {
                    PlayBtnAnimationStop();
                }
                else
                {
                    PlayBtnAnimationPlay();
                }
            }
        }
        /// <summary>
        /// Starts as the default Color.clear and is filled lazily by UpdateLeft the first time
        /// plays remain.
        /// </summary>
        private Color playTextOutlineColor;

        private TPTurntableDelegate lifeDelegate;
        /// <summary>
        /// Set after the first successful fetch in Layout, so a response that still has no plays
        /// left is laid out instead of fetched again in a loop.
        /// </summary>
        private bool hasGetResponse = false;

        /// <summary>
        /// The play button's starting material, restored by SetButtonEnable after it has been
        /// swapped for grayMat.
        /// </summary>
        private Material oriMat;

        /// <summary>
        /// Pool of segment views reused across Layout calls; it only grows, and entries beyond the
        /// current segment count are left hidden.
        /// </summary>
        public List<TPTurntableItem> items = new List<TPTurntableItem>();
        /// <summary>
        /// The segments actually drawn, built from the server list by CreateTableItemWrapper; Play
        /// and GetWrapperHitIndex index into this list, not the raw one.
        /// </summary>
        private List<GameRoundTableItemInfo> gameRoundTableItemWrapperInfos;
        private List<GameRoundTableItemInfo> gameRoundTableItemInfos;
        public GameRoundTableFragmentInfo fragmentActivityInfo;

        private void Awake()
        {
            // Read before any call to SetButtonEnable can replace the material with grayMat.
            oriMat = playBtn.GetComponent<Image>().material;
            base.Awake();
        }

        void Start()
        {
            ButtonClickHelper.AddClickEvent(closeBtn, OnCloseClcked);
            ButtonClickHelper.AddClickEvent(playBtn, OnPlayClcked);
            ButtonClickHelper.AddClickEvent(ruleBtn, OnRuleClcked);
            ButtonClickHelper.AddClickEvent(fragmentBtn, OnFragmentClcked);
            ButtonClickHelper.AddClickEvent(ruleCloseBtn, OnRuleCloseClcked);

            // The button pulses from the start, before the first Layout has set isRunning.
            PlayBtnAnimationPlay();
        }

        private void PlayBtnAnimationPlay()
        {
            // Killing existing tweens first keeps scale tweens from stacking on repeated calls.
            playBtn.transform.DOKill();
            // Loops scale between the current size and 0.9 every 0.5 seconds, forever, until
            // DOKill.
            playBtn.transform.DOScale(0.9f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }

        private void PlayBtnAnimationStop()
        {
            playBtn.transform.DOKill();
            // Eases the button back to full scale over 0.3 seconds.
            playBtn.transform.DOScale(1, 0.3f);
        }

        /// <summary>
        /// 点击关闭按钮回调
        /// </summary>
        /// <param name="obj"></param>
        private void OnCloseClcked(GameObject obj)
        {
            //没有抽奖，通知外部view关闭个各种弹窗
            SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, TPTemplateConfig.Instance.turntableVideoId);
            // The interstitial is requested even when the close is ignored during a spin.
            ShowMixtureAd();
            EventTrackCategory.Track(SdkMgr.EventTracker, "幸运转盘-关闭-点击");
            // While the wheel is spinning the click is tracked but the view stays open, so the
            // result callbacks still find it.
            if (!isRunning) {
                lifeDelegate?.OnDestory(TPRedDismissReason.UserClose);
                lifeDelegate?.OnInsFinish();
                RemoveFromSuperView();
            }
        }
        /// <summary>
        /// Cancels any pending interstitial with this placement name, then shows it again.
        /// </summary>
        private void ShowMixtureAd() {
            //关闭幸运转盘之前，展示插屏
            SdkMgr.MixtureAd.CancelMixtureAd("插屏-幸运转盘-关闭");
            Debug.Log("展示插屏：插屏-幸运转盘-关闭");
            SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, "插屏-幸运转盘-关闭", (string adId) =>
            {
            }, (string adId) =>
            {
            }, null, (string adId) =>
            {
            }, (string adId) =>
            {
                // The last callback calls ShowMixtureAd again, so each time it fires the
                // interstitial is requested anew; the other callbacks do nothing.
                ShowMixtureAd();
            });
        }

        private void OnRuleClcked(GameObject obj)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "幸运转盘-规则-点击");
            ruleObj.SetActive(true);
        }

        private void OnRuleCloseClcked(GameObject obj)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "幸运转盘-规则-关闭-点击");
            ruleObj.SetActive(false);
        }

        private void OnFragmentClcked(GameObject obj)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "幸运转盘-奖励-点击");
            TPFragmentView.Show(TPGlobalData.turntableData.extensions.gameRoundTablePlay.fragmentActivityInfo);
        }

        private void OnPlayClcked(GameObject obj)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Tracks the number of the coming spin, e.g. currentPlayTimes 2 is sent as level "3".
            dict.Add("level", (TPGlobalData.turntableData.extensions.gameRoundTablePlay.currentPlayTimes + 1).ToString());
            EventTrackCategory.Track(SdkMgr.EventTracker, "幸运转盘-抽奖-点击", dict);

            // A video gates the spin only when the server flag is set and no spin is running;
            // during a spin the else branch is taken, and its FetchAward call returns at once
            // because isRunning is true.
            if (TPGlobalData.turntableData.ads.actual.video && !isRunning)
            {
                SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, TPTemplateConfig.Instance.turntableVideoId, (string adId) =>
                {
                }, (string adId) =>
                {
                    dict.Add("reason", "ad failed");
                    TPToastView.Show("网络开小差，请稍后重试～");
                    // Clearing isRunning also restarts the button pulse if the button is enabled.
                    isRunning = false;
                }, (string adId) =>
                {
                }, (string adId) =>
                {
                    // The spin request is only made from this callback, followed by the ad
                    // statistics report.
                    FetchAward();
                    TPRequestMgr<GameNet>.Instance.StatAd(GameNet.GAME_CODE_TURNTABLE_PLAY, 0, 1);
                }, null, true);
            }
            else
            {
                EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_wheelpage_spinclick_free", dict);
                FetchAward();
            }
        }

        private void Play(GameData gameData)
        {
            // Resolves which drawn segment the server's awardCell maps to.
            int hitIndex = GetWrapperHitIndex(gameData.extensions.gameRoundTablePlay);

            // Unity's overloaded equality makes a destroyed view compare equal to null, so a
            // response that arrives after the view is gone does nothing here.
            if (this == null)
            {
                return;
            }
            runningEffect.gameObject.SetActive(true);
            lightFlash.Play(0.2f);
            // Spins five full turns clockwise plus hitIndex and a half segments, ending in the
            // middle of the hit segment. Example: 8 segments, hitIndex 2 gives -1800 - 45 * 2.5 =
            // -1912.5 degrees over 4 seconds, easing out.
            oriParent.DOLocalRotate(new Vector3(0, 0, -1800 - 360f / gameRoundTableItemWrapperInfos.Count * (0.5f + hitIndex)), 4, RotateMode.FastBeyond360).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                runningEffect.gameObject.SetActive(false);
                runningEndEffect.Play();
                lightFlash.Stop();
                // Waits half a second after the wheel stops before showing the result.
                StartCoroutine(Delay(0.5f, () =>
                {
                    isRunning = false;
                    lifeDelegate?.OnOpen();
                    // A NULL award is only tracked, and the wheel stays on screen. Any other award
                    // hides this view, and the settle view's OnComplete shows it again.
                    if (gameData.extensions.gameRoundTablePlay.awardCell.type != (int)TurntableItemType.NULL)
                    {
                        TPTurntableSettleView.Show(gameData, new SettleDataSourceDelegateImp());
                        this.gameObject.SetActive(false);
                    }
                    else
                    {
                        EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_noprize");
                    }
                }));
            });
        }

        /// <summary>
        /// Settle-view callbacks reach this view through the static Instance, not through a
        /// captured reference.
        /// </summary>
        private sealed class SettleDataSourceDelegateImp : TPTurntableSettleView.DataSourceDelegate
        {
            public string GetActivityId()
            {
                // Supplies the id of the fragment activity that Layout stored.
                return Instance.fragmentActivityInfo.id;
            }

            public void OnComplete()
            {
                Instance.gameObject.SetActive(true);
            }

            public void OnExpired()
            {
                // Expiry reported by the settle view resets the wheel the same way as server code
                // 1007.
                Instance.RefreshActivity();
            }

            public void OnGetProp(string id, int count)
            {
                Instance.lifeDelegate?.OnGetProp(id, count);
            }

            public void OnGetFragment(GameRoundTableFragmentItemInfo fragmentItemInfo)
            {
                // Updates the progress bar and count text with the fragment item passed back.
                Instance.UpdateFragmentProgress(fragmentItemInfo);
            }
        }

        /// <summary>
        /// Creates the view through TPCanvas only when no Instance exists, then lays it out again
        /// on every call.
        /// </summary>
        public static TPTurntableView Show(TPTurntableDelegate lifeDelegate = null)
        {
            if (Instance == null)
            {
                TPCanvas.Instance.AddView<TPTurntableView>();
            }
            // Each call replaces the previous delegate, so only the latest caller gets lifecycle
            // events.
            Instance.lifeDelegate = lifeDelegate;
            Instance.Layout();
            return Instance;
        }

        

        /// <summary>
        /// 根据没有刷新抽奖状态时 玩家已有抽奖次数 从而决定 该view的展示方法
        /// </summary>
        private void Layout()
        {
            // && binds tighter than ||, so this fetches when there is no cached data, or when all
            // plays are used and no fetch has succeeded yet.
            if (TPGlobalData.turntableData == null || TPGlobalData.turntableData?.extensions.gameRoundTablePlay.currentPlayTimes >= TPGlobalData.turntableData?.extensions.gameRoundTablePlay.playTimes && !hasGetResponse)
            {
                // The view and fragment button stay hidden until the response arrives.
                gameObject.SetActive(false);
                fragmentBtn.SetActive(false);
                Net.game.FetchGameInfo(GameNet.GAME_CODE_TURNTABLE_PLAY, delegate (bool success, string code, string errMsg, GameData gameServerData)
                {
                    if (success)
                    {
                        TPGlobalData.turntableData = gameServerData;
                        gameObject.SetActive(true);
                        fragmentBtn.SetActive(true);
                        hasGetResponse = true;
                        // Re-entering Layout with hasGetResponse set goes past this branch and
                        // builds the wheel.
                        Layout();
                    } else
                    {
                        lifeDelegate?.OnFailed(TPRedDismissReason.NetErr);
                        // On a failed fetch the delegate gets OnFailed with NetErr and the view
                        // removes itself without being shown.
                        RemoveFromSuperView();
                    }
                });
                return;
            }

            EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_wheelpage_show");
            lifeDelegate?.OnShow();

            GameRoundTablePlay gameRoundTableEntity = TPGlobalData.turntableData.extensions.gameRoundTablePlay;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("每天");
            for (int i = 0; i < gameRoundTableEntity.resetTimes.Count; i++)
            {
                sb.Append(gameRoundTableEntity.resetTimes[i] + "点、");
            }
            // Drops the trailing separator, e.g. resetTimes [0, 12] yields "每天0点、12点".
            sb.Remove(sb.Length - 1, 1);

            ruleContentText.text = string.Format("1、抽奖为概率性活动.\n2、用户每天获得一定次数的免费抽奖机会，抽奖次数会在{0}重置.\n3、系统如果检测到用户通过非正常手段获取奖品，有权收回奖品或不予发放奖品。", sb);

            // The same builder is extended after the rule text has been formatted, so the tip
            // shows the reset times plus this suffix.
            sb.Append("\n自动恢复抽奖次数");
            tipsText.text = sb.ToString();

            playBtnVideoObj.SetActive(TPGlobalData.turntableData.ads.actual.video);
            // Kept on the view because FetchAward and the settle view read its id later.
            this.fragmentActivityInfo = TPGlobalData.turntableData.extensions.gameRoundTablePlay.fragmentActivityInfo;

            this.gameRoundTableItemInfos = TPGlobalData.turntableData.extensions.gameRoundTablePlay.roundTableItemList;
            this.gameRoundTableItemWrapperInfos = CreateTableItemWrapper();

            // Every pooled item is hidden first, and only the first N are shown again below.
            foreach (var item in items)
            {
                item.gameObject.SetActive(false);
            }

            // Each segment gets an equal share of the circle, e.g. 8 segments are 45 degrees
            // apiece.
            float angle = 360f / gameRoundTableItemWrapperInfos.Count;

            for (int i = 0; i < gameRoundTableItemWrapperInfos.Count; i++)
            {
                if (items.Count > i)
                {
                    items[i].gameObject.SetActive(true);
                }
                else
                {
                    // Clones the template and parents it with worldPositionStays false, so the
                    // item's local transform applies under the rotating parent.
                    GameObject item = UnityEngine.GameObject.Instantiate<GameObject>(oriItem);
                    item.SetActive(true);
                    item.transform.SetParent(oriParent, false);

                    items.Add(item.GetComponent<TPTurntableItem>());
                }
                // Each visible item is handed the segment angle, its index and its wrapper entry.
                items[i].Layout(angle, i, gameRoundTableItemWrapperInfos[i]);
            }

            UpdateLeft();

            SortingOrder();

            // Once any spin has succeeded, the saved flag keeps the tip object hidden.
            if (TPArchiveManager.HasTurntableReward)
            {
                tipsObj.SetActive(false);
            }
        }

        /// <summary>
        /// 设置剩余次数相关的显示
        /// </summary>
        private void UpdateLeft()
        {
            // Remaining plays are the server's allowance minus plays used, e.g. 5 - 3 shows
            // "剩余次数:2".
            int left = TPGlobalData.turntableData.extensions.gameRoundTablePlay.playTimes - TPGlobalData.turntableData.extensions.gameRoundTablePlay.currentPlayTimes;

            leftText.text = "剩余次数:" + left;

            if (left <= 0)
            {
                // With no plays left, the button is grayed and also stops taking raycasts.
                SetButtonEnable(playBtn, false, true);

                // Child 1 holds the text Outline and child 0 an Image; both turn gray here and are
                // tinted back below.
                playBtn.transform.GetChild(1).GetComponent<Outline>().effectColor = Color.gray;
                playBtn.transform.GetChild(0).GetComponent<Image>().color = Color.gray;

                tipsText.color = Color.white;
            }
            else
            {
                SetButtonEnable(playBtn, true);

                // Color.clear is the unset default, so the hex color is parsed only once.
                if (playTextOutlineColor == Color.clear)
                {
                    playTextOutlineColor = TPUtil.HexToColor("398B00FF");
                }

                playBtn.transform.GetChild(1).GetComponent<Outline>().effectColor = playTextOutlineColor;
                playBtn.transform.GetChild(0).GetComponent<Image>().color = playTextOutlineColor;

                // A transparent color hides the reset tip while plays remain.
                tipsText.color = Color.clear;
            }
        }

        /// <summary>
        /// 设置button是否enbale状态
        /// </summary>
        public void SetButtonEnable(GameObject obj, bool enable, bool disableRaycaster = false)
        {
            obj.GetComponent<Button>().enabled = enable;
            // Switches between the saved original material and the gray one.
            obj.GetComponent<Image>().material = enable ? oriMat : grayMat;

            if (disableRaycaster)
            {
                // raycastTarget changes only when disableRaycaster is true, and then matches
                // enable.
                obj.GetComponent<Image>().raycastTarget = enable;
            }
        }

        /// <summary>
        /// 领取抽奖奖品
        /// </summary>
        private void FetchAward()
        {
            // Only one award request may be in flight; setting isRunning also stops the button
            // pulse.
            if (isRunning) return;
            isRunning = true;

            GameServerRequestExtends extends = new GameServerRequestExtends();
            // The request carries the current fragment activity id.
            extends.activityId = fragmentActivityInfo.id;
            TPRequestMgr<GameNet>.Instance.FetchGameAward(GameNet.GAME_CODE_TURNTABLE_PLAY, delegate (bool success, string code, string errMsg, GameData gameServerData)
            {
                // A successful response is still handled as a failure when CheckFragmentLimit
                // rejects the awarded fragment.
                if (success && CheckFragmentLimit(gameServerData.extensions.gameRoundTablePlay.awardCell))
                {
                    //根据后端数据，播放动画，跳转弹窗
                    if (this != null)
                    {
                        //本地更新为服务端数据
                        Play(gameServerData);

                        // A result of 1 after a nonzero local count means the server began a new
                        // round, e.g. local 5 then server 1.
                        if (TPGlobalData.turntableData.extensions.gameRoundTablePlay.currentPlayTimes != 0 && gameServerData.extensions.gameRoundTablePlay.currentPlayTimes == 1)
                        {
                            TPToastView.Show("本轮抽奖结束，抽奖次数已更新～", false, 4);
                        }

                        // Only the play count and the video flag are copied into the cached data;
                        // Play already received the full server response above.
                        TPGlobalData.turntableData.extensions.gameRoundTablePlay.currentPlayTimes = gameServerData.extensions.gameRoundTablePlay.currentPlayTimes;
                        TPGlobalData.turntableData.ads.actual.video = gameServerData.ads.actual.video;

                        //更新客户端剩余抽奖次数
                        UpdateLeft();
                        playBtnVideoObj.SetActive(TPGlobalData.turntableData.ads.actual.video);
                        tipsObj.SetActive(false);
                    }

                    // This runs even if the view was destroyed, because it only changes saved
                    // state.
                    TPArchiveManager.HasTurntableReward = true;

                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    
                    if (gameServerData.extensions.gameRoundTablePlay.awardCell.type == (int)TurntableItemType.GOLD)
                    {
                        // GOLD results report the count, e.g. play 3 with count 500 gives
                        // "3_<type>_500".
                        dict.Add("result", TPGlobalData.turntableData.extensions.gameRoundTablePlay.currentPlayTimes + "_" + gameServerData.extensions.gameRoundTablePlay.awardCell.type + "_" + gameServerData.extensions.gameRoundTablePlay.awardCell.count);
                    } else if (gameServerData.extensions.gameRoundTablePlay.awardCell.type != (int)TurntableItemType.NULL)
                    {
                        // Other non-NULL types report bizId instead; NULL adds no result entry.
                        dict.Add("result", TPGlobalData.turntableData.extensions.gameRoundTablePlay.currentPlayTimes + "_" + gameServerData.extensions.gameRoundTablePlay.awardCell.type + "_" + gameServerData.extensions.gameRoundTablePlay.awardCell.bizId);
                    }

                    //统计上报结果
                    EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_settlement_show", dict);

                    // Runs for every accepted spin, including NULL results.
                    DailyTaskManager.GetInstance().CompleteStep(TaskType.Turntable);
                }
                else
                {
                    // Server code "1007" resets the wheel through RefreshActivity; every other
                    // failure shows a retry toast.
                    if (code.Equals("1007")) //活动过期
                    {
                        RefreshActivity();
                    }
                    else
                    {
                        TPToastView.Show("网络开小差，请稍后重试～");
                    }
                    // Releases the guard so the player can spin again.
                    isRunning = false;

                    //统计上报结果
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    dict.Add("reason", errMsg);
                    EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_spin_fail", dict);

                }
            }, extends);
        }

        /// <summary>
        /// 活动过时 刷新抽奖 把转盘回滚至 初始状态
        /// </summary>
        private void RefreshActivity()
        {
            TPToastView.Show("本轮活动已结束，请开始新一轮抽奖～");
            // Snaps the wheel back to zero rotation at once with a zero-length tween.
            oriParent.DOLocalRotate(Vector3.zero, 0);
            // Clearing the cached data makes Layout take its fetch branch.
            TPGlobalData.turntableData = null;
            Layout();
        }

        #region 碎片模块功能

        private void UpdateFragmentProgress(GameRoundTableFragmentItemInfo itemInfo)
        {
            fragmentText.text = itemInfo.currentCount + "/" + itemInfo.reachCount;
            // Fill is the fraction collected, e.g. 3 of 10 fills 0.3 of the bar.
            fragmentBar.fillAmount = (float)itemInfo.currentCount / itemInfo.reachCount;
        }

        //检查是否达到碎片上限
        private bool CheckFragmentLimit(GameRoundTableItemInfo roundTableItemInfo)
        {
            if (roundTableItemInfo.type == (int)TurntableItemType.FRAGMENT)
            {
                List<GameRoundTableFragmentItemInfo> fragmentItemList = TPGlobalData.turntableData.extensions.gameRoundTablePlay.fragmentActivityInfo.fragmentItemList;
                for (int i = 0; i < fragmentItemList.Count; i++)
                {
                    // A fragment is refused when this draw would complete it, e.g. currentCount 9
                    // with reachCount 10 gives 10 >= 10 and returns false.
                    if (roundTableItemInfo.id.Equals(fragmentItemList[i].id) && fragmentItemList[i].currentCount + 1 >= fragmentItemList[i].reachCount)
                    {
                        //领取的奖励为某碎片 且该碎片已集满
                        return false;
                    }
                }
            }
            // Non-fragment awards, and fragments not found in the list, always pass.
            return true;
        }

        //碎片活动开启时 设置碎片图片和进度
        private List<GameRoundTableItemInfo> CreateTableItemWrapper()
        {
            List<GameRoundTableItemInfo> gameRoundTableItemWarpperInfoList = new List<GameRoundTableItemInfo>();

            // PROP and FRAGMENT entries share one drawn segment per type, so only the first of
            // each is kept; GOLD and NULL entries are all kept.
            bool hasAddProp = false;
            bool hasAddHadFragment = false;
            for (int i = 0; i < gameRoundTableItemInfos.Count; i++)
            {
                TurntableItemType type = (TurntableItemType)gameRoundTableItemInfos[i].type;
                switch (type)
                {
                    case TurntableItemType.GOLD:
                        gameRoundTableItemWarpperInfoList.Add(gameRoundTableItemInfos[i]);
                        break;
                    case TurntableItemType.NULL:
                        gameRoundTableItemWarpperInfoList.Add(gameRoundTableItemInfos[i]);

                        // Any NULL segment on the wheel hides the tip object.
                        tipsObj.SetActive(false);
                        break;
                    case TurntableItemType.PROP:
                        if (!hasAddProp)
                        {
                            gameRoundTableItemWarpperInfoList.Add(gameRoundTableItemInfos[i]);
                            hasAddProp = true;
                        }
                        break;
                    case TurntableItemType.FRAGMENT:
                        List<GameRoundTableFragmentItemInfo> fragmentItemList = fragmentActivityInfo.fragmentItemList;
                        for (int j = 0; j < fragmentItemList.Count; j++)
                        {
                            if (gameRoundTableItemInfos[i].id.Equals(fragmentItemList[j].id))
                            {
                                // Every matching fragment item is linked to its wheel entry, but
                                // only the first fragment seen sets the icon and the progress bar.
                                fragmentItemList[j].itemInfo = gameRoundTableItemInfos[i];
                                if (!hasAddHadFragment)
                                {
                                    WebImageManager.Instance.LoadImage(fragmentItemList[j].itemInfo.imageUrl, (Sprite obj) =>
                                    {
                                        if (obj != null)
                                        {
                                            fragmentImage.overrideSprite = obj;
                                        }
                                    });
                                    UpdateFragmentProgress(fragmentItemList[j]);
                                }
                                // Stops at the first fragment item whose id matches.
                                break;
                            }
                        }

                        if (!hasAddHadFragment)
                        {
                            // Only this first fragment entry is added to the drawn segments;
                            // GetWrapperHitIndex later matches fragments by type alone.
                            gameRoundTableItemWarpperInfoList.Add(gameRoundTableItemInfos[i]);
                            hasAddHadFragment = true;
                            //客户端使用两个ui 分别渲染抽中碎片 抽不中碎片
                            WebImageManager.Instance.LoadImage(gameRoundTableItemInfos[i].imageUrl, (Sprite obj) =>
                            {
                            });
                        }
                        break;
                }
            }
            // The fragment button shows only when the wheel includes a fragment segment.
            fragmentBtn.SetActive(hasAddHadFragment);

            //奇数时候 加一个金币占位 使格子数为偶数
            if (gameRoundTableItemWarpperInfoList.Count % 2 != 0)
            {
                GameRoundTableItemInfo extraInfo = new GameRoundTableItemInfo();
                // awardCount is 28 * 1000 * 10 = 280000, and no id is set on this entry.
                extraInfo.awardCount = 28 * 1000 * 10;
                extraInfo.type = (int)TurntableItemType.GOLD;
                gameRoundTableItemWarpperInfoList.Add(extraInfo);
            }

            return gameRoundTableItemWarpperInfoList;
        }

        private int GetWrapperHitIndex(GameRoundTablePlay gameRoundTable)
        {
            // Falls back to segment 0 when nothing matches.
            int hitIndex = 0;
            TurntableItemType type = (TurntableItemType)gameRoundTable.awardCell.type;
            switch (type)
            {
                case TurntableItemType.GOLD:
                    for (int i = 0; i < gameRoundTableItemWrapperInfos.Count; i++)
                    {
                        // GOLD segments are matched by id, since several can be drawn.
                        if (gameRoundTableItemWrapperInfos[i].id.Equals(gameRoundTable.awardCell.id))
                        {
                            hitIndex = i;
                            break;
                        }
                    }
                    break;
                case TurntableItemType.NULL:
                case TurntableItemType.PROP:
                case TurntableItemType.FRAGMENT:
                    for (int i = 0; i < gameRoundTableItemWrapperInfos.Count; i++)
                    {
                        // NULL, PROP and FRAGMENT are matched by type, landing on the first
                        // segment of that type.
                        if (gameRoundTableItemWrapperInfos[i].type == gameRoundTable.awardCell.type)
                        {
                            hitIndex = i;
                            break;
                        }
                    }
                    break;
            }
            return hitIndex;
        }

        #endregion

        /// <summary>
        /// 设置各个组件的层级
        /// </summary>
        private void SortingOrder()
        {
            // Every layer is an offset from the parent canvas: running effect at +1, table at +2,
            // end effect, its children and the rule popup at +3.
            int baseSortingOrder = transform.parent.GetComponent<Canvas>().sortingOrder;
            //设置背景图的层级
            table.transform.GetComponent<Canvas>().sortingOrder = baseSortingOrder + 2;
            //设置结束粒子效果层级
            runningEndEffect.GetComponent<Renderer>().sortingOrder = baseSortingOrder + 3;
            ParticleSystem[] particleSystems = runningEndEffect.transform.GetComponentsInChildren<ParticleSystem>();
            foreach (var particleSystem in particleSystems)
            {
                particleSystem.GetComponent<Renderer>().sortingOrder = baseSortingOrder + 3;
            }
            //设置进行中粒子效果层级
            runningEffect.GetComponent<Renderer>().sortingOrder = baseSortingOrder + 1;
            particleSystems = runningEffect.transform.GetComponentsInChildren<ParticleSystem>();
            foreach (var particleSystem in particleSystems)
            {
                // Children of the running effect are set to +3, not +1.
                particleSystem.GetComponent<Renderer>().sortingOrder = baseSortingOrder + 3;
            }
            //设置规则弹窗层级
            ruleObj.transform.GetComponent<Canvas>().sortingOrder = baseSortingOrder + 3;
        }

        /// <summary>
        /// 延迟
        /// </summary>
        private IEnumerator Delay(float duration, System.Action action)
        {
            // Runs as a coroutine on this view, so the action fires after the delay, here used
            // once the spin has ended.
            yield return new WaitForSeconds(duration);
            action();
        }
    }
}
