/*
 * Runs a pop-up red-envelope view for one configured game code. The static Triggered entry checks
 * the config match and the daily limit, then the singleton view shows itself and stores the pass
 * data, the parsed action rules and the config entry. Opening either plays a rewarded video first
 * or goes straight to the award request. A successful request hands off to TPRedSettleView through
 * SettleDelegateImp, which reads this view's state back via the singleton Instance. Closing either
 * flies the panel back to the trigger position or fades it out, and each path may show an
 * interstitial by its own counting rule. FetchGameAwardShowing blocks open and close while a
 * request is pending, and lifeDelegate is told of showing, opening, failure, interstitial
 * completion and dismissal.
 */
using Solrifen.Unity;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;
using UnityEngine.UI;
using DG.Tweening;

namespace ALRITRA
{
/// <summary>
/// 惊喜红包-页面    
/// </summary>
public class TPCdRedAutoView : TPView<TPCdRedAutoView>
{
    // ------ UI组件 --------------- 
    public Text titleText;
    public Text videoTips;
    public Text contentTips;
    public GameObject openBtn;
    public Text openBtnText;
    public Text openNoAdBtnText;
    public Text leftText;
    public CountdownCloseBtn closeBtn;
    public CanvasGroup canvasGroup;
    public GameObject lightBg;

    // ------ 放置数据 ---------------
    private string gameCode;
    /// <summary>
    /// Pass data from Triggered. It is replaced by the server reply after a successful award
    /// request, and its ads.actual flags decide between a video or free open and pick the event
    /// names.
    /// </summary>
    private GameDataDynamic passData;
    private GameData gameData;
    /// <summary>
    /// Interstitial pacing rules parsed from passData.actionJson in Show. It stays null if that
    /// text parses to null, and CheckNeedShowInsWhenUserClose then returns false.
    /// </summary>
    private TPCdRedAutoView.ActionJson actionJson;
    private TPRedLifeDelegate lifeDelegate;
    private GameAward currentGameAward;
    /// <summary>
    /// Set once the rewarded video pays out; OnHide then skips the interstitial after the settle
    /// view.
    /// </summary>
    private bool hasShowVideo = false;
    private bool useCloseAnim = false;

    private CdRedInfo cdBoxInfo;

    public GameObject smallRedBtn;
    public GameObject redBg;
    /// <summary>
    /// Target of the fly-back close animation; a value of 1e10 on every axis selects the fade-out
    /// close path instead.
    /// </summary>
    private Vector3 animPosition;
    /// <summary>
    /// True while FetchGameAwardDynamic is pending. Close, OnOpenClicked and ShowSettleView all
    /// return early, so only one request runs at a time and the view cannot close under it.
    /// </summary>
    private bool FetchGameAwardShowing;

    /// <summary>
    /// Fails through lifeDelegate with ServerNo when the code or data is null or no config entry
    /// matches, and with MaxLimit when today's count has reached the limit. Otherwise it creates
    /// the singleton view and shows it.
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

        // Both counts come from this game's extensions entry; e.g. max 5 with current 5 or more
        // fails, and current 4 passes.
        int gameCodeMax = (int)gameData.extensions[gameCode]["dailyEnvelopeMax"];
        int gameCodeCur = (int)gameData.extensions[gameCode]["dailyEnvelope"];
        if (gameCodeCur >= gameCodeMax)
        {
            if (lifeDelegate != null)
            {
                lifeDelegate.OnFailed(TPRedDismissReason.MaxLimit);
            }
            return;
        }

        // lifeDelegate is set on the new instance before Show, since Show calls its OnShow at
        // once.
        TPView<TPCanvas>.Instance.AddView<TPCdRedAutoView>(false);
        TPView<TPCdRedAutoView>.Instance.lifeDelegate = lifeDelegate;
        TPView<TPCdRedAutoView>.Instance.Show(gameCode, gameData, position);
    }

    void Show(string code, GameDataDynamic data, Vector3 position)
    {
        lifeDelegate?.OnShow();

        canvasGroup.alpha = 0.0f;
        canvasGroup.DOFade(1.0f, 0.3f);

        closeBtn.StartTimer(0, 0);
        gameCode = code;
        passData = data;
        animPosition = position;

        // This fresh GameData carries only the doubled flag. ShowSettleView updates the flag again
        // from the server reply, and SettleDelegateImp hands the object to the settle view.
        gameData = new GameData();
        gameData.doubled = passData.doubled;
        Debug.Log("...惊喜红包初始化完成！");
        // Leading and trailing quote characters are trimmed and every backslash is removed, so
        // JSON stored as an escaped string literal becomes plain object text; the cleaned text is
        // written back into passData.
        char[] charsToTrim = { '"' };
        passData.actionJson = passData.actionJson.TrimStart(charsToTrim);
        passData.actionJson = passData.actionJson.TrimEnd(charsToTrim);
        passData.actionJson = passData.actionJson.Replace(@"\", "");
        // NullValueHandling.Ignore leaves an ActionJson field at its default when the JSON holds
        // null for it.
        var settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        actionJson = JsonConvert.DeserializeObject<TPCdRedAutoView.ActionJson>(passData.actionJson, settings);

        // Triggered has checked that a config entry matches; the title, content and every ad id
        // read later depend on this value.
        cdBoxInfo = GetCdBoxInfo(code);
        titleText.text = cdBoxInfo.title;
        contentTips.text = cdBoxInfo.content;
        openBtnText.gameObject.SetActive(passData.ads.actual.video);
        openNoAdBtnText.gameObject.SetActive(!passData.ads.actual.video);
    }

    /// <summary>
    /// Linear scan of the template config: each entry's key is "GameBubble__" plus its Id, and the
    /// first key equal to gameCode wins. For example, an entry with Id 7 matches "GameBubble__7".
    /// Returns null when nothing matches, which Triggered reports as ServerNo.
    /// </summary>
    static CdRedInfo GetCdBoxInfo(string gameCode)
    {
        CdRedInfo tempCdBoxInfo = null;
        for (int i = 0; i < TPTemplateConfig.Instance.cdRedInfos.Count; i++)
        {
            string tempId = "GameBubble__" + TPTemplateConfig.Instance.cdRedInfos[i].Id;
            if (tempId.Equals(gameCode))
            {
                tempCdBoxInfo = TPTemplateConfig.Instance.cdRedInfos[i];
                break;
            }
        }
        return tempCdBoxInfo;
    }

    // Use this for initialization
    void Start()
    {
        // FastBeyond360 lets the tween pass a full turn instead of taking the shortest path, so
        // the light keeps spinning once every 5 seconds.
        lightBg.transform.DORotate(new Vector3(0, 0, 360), 5, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
        closeBtn.closeClickedDelegate = new CountdownCloseBtn.OnCloseClickedDelegate(Close);
        ButtonClickHelper.AddClickEvent(openBtn, OnOpenClicked);
        // GetEventTrackerTypeVideo reads passData, so this show event relies on Show having run
        // before Unity calls Start; the name comes out like "autogame_dialogvideo2coin_show".
        EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + GetEventTrackerTypeVideo() + "show", null);
    }

    protected void Close()
    {
        // Ignored while an award request is pending. The video ad id is cancelled before either
        // close path runs.
        if (!FetchGameAwardShowing)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "惊喜红包-关闭-点击", null);
            SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedVideoAdId);
            // A real trigger position gets the fly-back animation and the ShowIns counting rule;
            // the 1e10 sentinel gets a fade-out and the PlayerPrefs counter below.
            if (animPosition != new Vector3(1e+10f, 1e+10f, 1e+10f))
            {
                ShowCloseAnim(redBg);
            }
            else
            {
                canvasGroup.DOFade(0.0f, 0.3f).OnComplete(delegate ()
                {
                    lifeDelegate?.OnDestory(TPRedDismissReason.UserClose);
                    RemoveFromSuperView();
                });

                // Closes on this path are counted in PlayerPrefs, so the count persists across
                // launches.
                int times = PlayerPrefs.GetInt("CdRedAuto_CumulativeTimes", 0);
                times++;
                PlayerPrefs.SetInt("CdRedAuto_CumulativeTimes", times);

                // Integer Random.Range excludes its upper bound, so the threshold is 2 or 3. The
                // first close never shows an interstitial, the second does when 2 is drawn, and a
                // third always does; the counter then goes back to zero.
                int randNum = UnityEngine.Random.Range(2, 4);
                if (times >= randNum)
                {
                    PlayerPrefs.SetInt("CdRedAuto_CumulativeTimes", 0);
                    SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedInsAdId);
                    ShowMixtureAdByClient();
                }
            }
            // Tracked at click time on both paths, before the fade or fly-back finishes.
            EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + GetEventTrackerTypeVideo() + "closeclick", null);
        }
    }

    /// <summary>
    /// Shrinks the panel to 0.1 while moving it to animPosition, both over 0.5 seconds, so it flies
    /// back toward the position passed to Triggered.
    /// </summary>
    private void ShowCloseAnim(GameObject panel)
    {
        panel.transform.DOScale(0.1f, 0.5f);
        // Scale is reset to one and position to zero after the fly-back so the panel does not keep
        // the shrunk state; the interstitial check runs only after removal.
        panel.transform.DOMove(animPosition, 0.5f).OnComplete(delegate
        {
            panel.SetActive(false);
            this.gameObject.SetActive(false);
            panel.transform.DOScale(1, 0f);
            panel.transform.DOMove(Vector3.zero, 0f);
            lifeDelegate?.OnDestory(TPRedDismissReason.UserClose);
            RemoveFromSuperView();

            ShowIns();
        });
    }

    private void ShowIns()
    {
        // The per-game count is stored before the check, so CheckNeedShowInsWhenUserClose sees a
        // count that includes this close. When no interstitial is due, OnInsFinish fires directly.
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

    /// <summary>
    /// Only the fourth callback does work beyond logging: it reports StatAd with 1, 1, where the
    /// rewarded path sends 0, 1, and then calls OnInsFinish.
    /// </summary>
    private void ShowMixtureAdByClient()
    {
        Debug.Log("·············展示插屏:" + cdBoxInfo.cdRedInsAdId);
        SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedInsAdId);
        SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedInsAdId, delegate (string adId)
        {
        }, delegate (string adId)
        {
        }, null, delegate (string adId)
        {
            // The next interstitial is preloaded only when the global pass data enables
            // interstitials.
            if (TPGlobalData.passData.extensions.gamePassEnvelope.interstitial)
            {
                SOLRIFENCategory.PreloadByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedInsAdId);
            }
            TPRequestMgr<GameNet>.Instance.StatAd(gameCode, 1, 1);
           
               lifeDelegate?.OnInsFinish();
           
        }, delegate (string adId)
        {
            Debug.Log("刷新插屏:" + adId);
        },false,"");
    }

    void OnOpenClicked(GameObject obj)
    {
        if (FetchGameAwardShowing)
        {
            return;
        }
        EventTrackCategory.Track(SdkMgr.EventTracker, "惊喜红包-领取-点击", null);
        EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + GetEventTrackerTypeVideo() + "getclick", null);
        // Without pass data or reachability, only a toast and an openfail event happen; the view
        // stays open, so the user can tap again or close it.
        if (passData == null || Application.internetReachability == NetworkReachability.NotReachable)
        {
            TPToastView.Show("网络开小差，请稍后重试～", false, 2f);
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("reason", "红包数据为空或者无网络");
            EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + "openfail", parameters);
        }
        else
        {
            // Without a video requirement the award request starts at once; otherwise it waits for
            // the rewarded ad's fourth callback.
            if (!passData.ads.actual.video)
            {
                ShowSettleView();
            }
            else
            {
                Debug.Log("显示激励广告:" + cdBoxInfo.cdRedVideoAdId);
                SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, cdBoxInfo.cdRedVideoAdId, delegate (string adId)
                {
                }, delegate (string adId)
                {
                    TPToastView.Show("网络开小差，请稍后重试～", false, 2f);
                }, delegate (string adId)
                {
                }, delegate (string adId)
                {
                    Debug.Log("获取奖励");
                    TPRequestMgr<GameNet>.Instance.StatAd(gameCode, 0, 1);
                    // Unity's overloaded equality makes this false once the view object is
                    // destroyed, so a late payout skips the award request. hasShowVideo and the
                    // success event are still recorded.
                    if (this != null)
                    {
                        ShowSettleView();
                    }
                    hasShowVideo = true;
                    EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + "adfinish_success", null);
                }, null, true,"");
            }
        }
    }

    /// <summary>
    /// On success the callback hides this view but does not remove it, because SettleDelegateImp
    /// reads its fields through the singleton Instance while the settle view is up; removal happens
    /// in OnHide.
    /// </summary>
    void ShowSettleView()
    {
        if (FetchGameAwardShowing)
        {
            return;
        }
        FetchGameAwardShowing = true;
        TPRequestMgr<GameNet>.Instance.FetchGameAwardDynamic(gameCode, (bool success, string code, string errMsg, GameDataDynamic gameServerData) =>
        {
            FetchGameAwardShowing = false;
            gameObject.SetActive(false);
            // Only a success with a non-null awards list counts. The reply replaces this game's
            // entry in TPGlobalData.cdRedDataDict and becomes passData, so later ads.actual checks
            // use the server's flags.
            if (success && gameServerData.awards != null)
            {
                TPGlobalData.cdRedDataDict[gameCode] = gameServerData;
                passData = TPGlobalData.cdRedDataDict[gameCode];
                gameData.doubled = passData.doubled;
                Debug.Log(string.Format("惊喜红包双倍控制:{0}", passData.doubled));
                // Only the first award is used, and its amount is added to the global coin total
                // before the settle view opens.
                currentGameAward = gameServerData.awards[0];
                TPGlobalData.coinAmount += currentGameAward.amount;
                TPRedSettleView.Show(new SettleDelegateImp(), true, null);
                lifeDelegate?.OnOpen();
            }
            else
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("reason", errMsg);
                EventTrackCategory.Track(SdkMgr.EventTracker, GetEventTrackerType() + "openfail", parameters);
                // The failure path checks for a destroyed view before touching the UI, then
                // dismisses with SettleFailed.
                if (this != null)
                {
                    TPToastView.Show("网络开小差，请稍后重试～", false, 2f);
                    lifeDelegate?.OnDestory(TPRedDismissReason.SettleFailed);
                    RemoveFromSuperView();
                }
            }
        }, null);
    }

    /// <summary>
    /// Uses the stored close count n, already incremented by ShowIns. It returns false when
    /// interstitial is off or n has reached interstitialMax, and true when n equals
    /// interstitialBegin or lies a multiple of interstitialClose + 1 past it. E.g. begin 2, close
    /// 1, max 6 gives: n=1 no, 2 yes, 3 no, 4 yes, 5 no, 6 no. With interstitialClose 0, every
    /// close from begin up to max minus one qualifies.
    /// </summary>
    private bool CheckNeedShowInsWhenUserClose()
    {
        if (actionJson == null)
        {
            return false;
        }
        Debug.Log("······测试报空！！！···①1···" + actionJson.interstitial);
        if (actionJson.interstitial)
        {
            if (TPArchiveManager.GetCdBoxInsCount(gameCode) >= actionJson.interstitialMax)
            {
                return false;
            }
            if (TPArchiveManager.GetCdBoxInsCount(gameCode) >= actionJson.interstitialBegin)
            {
                if (TPArchiveManager.GetCdBoxInsCount(gameCode) == actionJson.interstitialBegin)
                {
                    return true;
                }
                if ((TPArchiveManager.GetCdBoxInsCount(gameCode) - actionJson.interstitialBegin) % (actionJson.interstitialClose + 1) == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    string GetEventTrackerType()
    {
        return "autogame_";
    }

    /// <summary>
    /// Dereferences passData, so it must not run before Show.
    /// </summary>
    string GetEventTrackerTypeVideo()
    {
        if (passData.ads.actual.video)
        {
            return "dialogvideo2coin_";
        }
        else
        {
            return "dialogfree2coin_";
        }
    }

    /// <summary>
    /// Data source and callbacks for TPRedSettleView. It holds no reference of its own and reads
    /// everything through TPView&lt;TPCdRedAutoView&gt;.Instance, so it answers for whichever view
    /// that singleton points to.
    /// </summary>
    private sealed class SettleDelegateImp: TPRedSettleView.TPRedSettleDataDelegate
    {


        public GameData GetGameData()
        {
            return TPView<TPCdRedAutoView>.Instance.gameData;
        }

        /// <summary>
        /// The doubled flag, refreshed from the server reply in ShowSettleView, picks the double
        /// native ad id over the plain one.
        /// </summary>
        public string GetNativeAdId()
        {
            if (!TPView<TPCdRedAutoView>.Instance.gameData.doubled)
            {
                return TPView<TPCdRedAutoView>.Instance.cdBoxInfo.cdRedNativeAdId;
            }
            else
            {
                return TPView<TPCdRedAutoView>.Instance.cdBoxInfo.cdRedNativeDoubleAdId;
            }
        }

        public string GetDoubleAdId()
        {
            return TPView<TPCdRedAutoView>.Instance.cdBoxInfo.cdRedDoubleVideoAdId;
        }

        public GameAward GetAward()
        {
            return TPView<TPCdRedAutoView>.Instance.currentGameAward;
        }
        public int GetCloseBtnDuration()
        {
            return 3;
        }

        public void OnShow()
        {
            if (TPView<TPCdRedAutoView>.Instance.passData.ads.actual.video)
            {
                EventTrackCategory.Track(SdkMgr.EventTracker, TPView<TPCdRedAutoView>.Instance.GetEventTrackerType() + "settlement_video_show", null);
            }
            else
            {
                EventTrackCategory.Track(SdkMgr.EventTracker, TPView<TPCdRedAutoView>.Instance.GetEventTrackerType() + "settlement_show", null);
            }
        }

        /// <summary>
        /// With type 0, the interstitial is shown only when no rewarded video was watched and the
        /// pass data allows interstitials; every other case calls OnInsFinish right away.
        /// </summary>
        public void OnHide(int type)
        {
            if (type == 0 && !TPView<TPCdRedAutoView>.Instance.hasShowVideo && TPView<TPCdRedAutoView>.Instance.passData.ads.actual.interstitial)
            {
                ShowMixtureAdByClient();
            }
            else
            {
                TPView<TPCdRedAutoView>.Instance.lifeDelegate?.OnInsFinish();
            }
            // Dismissal and removal run straight after the interstitial is started, not after it
            // ends.
            TPView<TPCdRedAutoView>.Instance.lifeDelegate?.OnDestory(TPRedDismissReason.SettleComplete);
            TPView<TPCdRedAutoView>.Instance.RemoveFromSuperView();
        }

        /// <summary>
        /// Unlike the view's own ShowMixtureAdByClient, this one preloads nothing; its fourth
        /// callback only reports StatAd with 1, 1 and calls OnInsFinish.
        /// </summary>
        private void ShowMixtureAdByClient()
        {
            Debug.Log("展示插屏:" + TPView<TPCdRedAutoView>.Instance.cdBoxInfo.cdRedInsAdId);
            SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, TPView<TPCdRedAutoView>.Instance.cdBoxInfo.cdRedInsAdId);
            SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, TPView<TPCdRedAutoView>.Instance.cdBoxInfo.cdRedInsAdId, delegate (string adId)
            {
            }, delegate (string adId)
            {
            }, null, delegate (string adId)
            {
                  TPRequestMgr<GameNet>.Instance.StatAd(TPView<TPCdRedAutoView>.Instance.gameCode, 1, 1);
                  TPView<TPCdRedAutoView>.Instance.lifeDelegate?.OnInsFinish();
            }, delegate (string adId)
            {
                Debug.Log("刷新插屏:" + adId);
            },false,"");
        }

        public void OnDoubleClicked()
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, TPView<TPCdRedAutoView>.Instance.GetEventTrackerType() + "settlement_doubleclick", null);
        }

        public void onDoubleRewardAdShow()
        {
          
        }

        /// <summary>
        /// Only a successful double is tracked; errorMsg goes unused.
        /// </summary>
        public void OnDoubleComplete(bool success, string errorMsg)
        {
            if (success)
            {
                EventTrackCategory.Track(SdkMgr.EventTracker, TPView<TPCdRedAutoView>.Instance.GetEventTrackerType() + "settlement_double_show", null);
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
            return TPView<TPCdRedAutoView>.Instance.gameCode;
        }
    }

    /// <summary>
    /// Target of the cleaned actionJson. Missing fields keep these defaults, and with interstitial
    /// false no close-time interstitial is shown.
    /// </summary>
    private class ActionJson
    {
        public bool interstitial = false;
        public int interstitialBegin = 0;
        public int interstitialClose = 0;
        public int interstitialMax = 0;
    }
}
}
