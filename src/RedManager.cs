/*
 * Runs a cash red-envelope popup and its small on-screen button. Init wires the buttons and
 * fetches the envelope, whose amounts are divided by 10000 for display. A Timer opens the
 * canShowRed gate after each cooldown. Triggered then shows the envelope, flies it into the small
 * button if the player had put it away, or refetches when the award is zero. Opening it,
 * optionally after an ad, credits TPGlobalData.coinAmount, zeroes the award, fetches the next one
 * and restarts the cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Solrifen.Unity;
using ALRITRA;
using UnityEngine;
using UnityEngine.UI;

public class RedManager : MonoBehaviour {

    /// <summary>
    /// waitPanel shows the unopened envelope, openPanel the result after opening, and accountPanel
    /// the wallet balance.
    /// </summary>
    public GameObject waitPanel;
    public GameObject openPanel;
    public GameObject accountPanel;
    public GameObject waitCloseBtn;
    public GameObject waitOpenBtn;
    public Text accountText;
    public Text awardText;
    public GameObject withdrawBtn;
    public GameObject openCloseBtn;
    /// <summary>
    /// The small button shows smallWaitPanel while an envelope is put away unopened (WaitRed) and
    /// smallOpenPanel otherwise. OnSmallClicked chooses between the wallet and the envelope based
    /// on which one is active.
    /// </summary>
    public GameObject smallWaitPanel;
    public GameObject smallOpenPanel;

    public Text smallAccountText;
    public GameObject smallRedBtn;
    public GameObject smallWaitRed;
    public Text accountPanelAccountText;
    public GameObject accountCloseBtn;
    public GameObject accountWithdrawBtn;

    //RedTips
    public Text openWithdrawMinText;
    public Text accountWithdrawMinText;

    public Sprite normalRedSprite;
    public Sprite newRedSprite;

    public Text nameText;
    public CircleImage iconImage;

    public List<Text> bottomTips;

    /// <summary>
    /// Set by the first ad callback and checked in the fourth, so the reward runs only after the
    /// first has fired; it is reset once the reward is granted.
    /// </summary>
    private bool isshow;

    private void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start () {
        // The popup starts hidden; Triggered and a small-button click make it active again.
        gameObject.SetActive(false);
	}

    /// <summary>
    /// Registers the click handlers, fills the fixed texts and makes the first envelope fetch.
    /// canShowRed is first set on that fetch's success path or by a timer.
    /// </summary>
    public void Init()
    {
        ButtonClickHelper.AddClickEvent(waitOpenBtn, ShowOpen);
        ButtonClickHelper.AddClickEvent(withdrawBtn, OnWithdrawClicked);
        ButtonClickHelper.AddClickEvent(accountWithdrawBtn, OnWithdrawClicked);
        ButtonClickHelper.AddClickEvent(smallRedBtn, OnSmallClicked);
        ButtonClickHelper.AddClickEvent(accountCloseBtn, AccountPanelHide);
        ButtonClickHelper.AddClickEvent(openCloseBtn, OpenPanelHide);
        ButtonClickHelper.AddClickEvent(waitCloseBtn, WaitPanelHide);
        foreach (var tip in bottomTips)
        {
            tip.text = TPConfig.Instance.redTips;
        }

        nameText.text = TPConfig.Instance.redProductName;
        iconImage.sprite = TPConfig.Instance.redIcon;


        // The smallest withdraw amount is element 0 of the withdraw list, when it has one.
        if (TPGlobalData.wxWithdrawDatas.Count > 0)
        {
            openWithdrawMinText.text = accountWithdrawMinText.text = TPGlobalData.wxWithdrawDatas[0].amount.ToString();
        }

        TPRequestMgr<GameNet>.Instance.FetchGameInfo("GameRedEnvelope", (success, code, errMsg, gameServerData) =>
        {
            if (success)
            {
                // Server amounts are divided by 10000 for display, so 20000 becomes 2 and shows as
                // "2.00元". ShowOpen multiplies back when crediting coins.
                gameServerData.extensions.gameRedEnvelope.award.amount /= 10000;
                needShowVideo = gameServerData.ads.actual.video;
                TPGlobalData.gameRedEnvelope = gameServerData.extensions.gameRedEnvelope;
                Refresh();
                ShakeRed();
                smallRedBtn.SetActive(true);

                // A player who has never claimed and whose first balance entry is 0 gets the
                // envelope marked new and shown at once, skipping the cooldown. balanceInfos must
                // hold at least one entry here.
                if (!TPArchiveManager.HasReward && TPGlobalData.userInfo.balanceInfos[0].amount == 0) {
                    TPGlobalData.gameRedEnvelope.isNew = true;
                    canShowRed = true;
                    Triggered();
                } 

                StartTimer();
            }
        });
    }

    public void HideSmallRed()
    {
        smallRedBtn.SetActive(false);
    }

    public void ShowSmallRed()
    {
        smallRedBtn.SetActive(true);
    }

    public void Refresh()
    {   
        if (smallAccountText != null)
        {
            if (TPArchiveManager.WaitRed)
            {
                smallWaitPanel.SetActive(true);
                smallOpenPanel.SetActive(false);
            }
            else
            {
                smallOpenPanel.SetActive(true);
                smallWaitPanel.SetActive(false);
            }
            smallAccountText.text = TPGlobalData.moneyAmount.ToString("f2") + "元";
            // Every balance label copies the small label, so they all show the same two-decimal
            // text, e.g. 3.5 as "3.50元".
            accountPanelAccountText.text = smallAccountText.text;
            accountText.text = smallAccountText.text;
            awardText.text = TPGlobalData.gameRedEnvelope.award.amount.ToString("f2") + "元";
        }

    }

    public void UpdateAccount() {
        smallAccountText.text = TPGlobalData.moneyAmount.ToString("f2") + "元";
        accountPanelAccountText.text = smallAccountText.text;
    }

    /// <summary>
    /// canShowRed is the cooldown gate. StartTimer clears it, and the timer callback sets it, as
    /// does the first-time path in Init.
    /// </summary>
    private bool canShowRed = false;
    /// <summary>
    /// Whether opening needs an ad first. It is taken from the server's ads.actual.video and forced
    /// to false after a failed request.
    /// </summary>
    private bool needShowVideo = false;
    private Timer timer;
    public void Triggered()
    {
        if (canShowRed)
        {
            // A zero award means there is nothing to show, so the envelope is refetched and the
            // cooldown restarted whether or not the request succeeds.
            if(TPGlobalData.gameRedEnvelope.award.amount != 0){
                var param = new Dictionary<string, string> { { "state", "0" } };
                SdkMgr.EventTracker.TrackEvent("Game_Reward_Dlg_Show", "", "", param);
                
                gameObject.SetActive(true);
                awardText.text = TPGlobalData.gameRedEnvelope.award.amount.ToString("f2") + "元";

                waitPanel.GetComponent<Image>().overrideSprite = TPGlobalData.gameRedEnvelope.isNew ? newRedSprite : normalRedSprite;
                // A new envelope hides the icon, name, first tip and close button; the close
                // button comes back after 3 seconds.
                iconImage.gameObject.SetActive(!TPGlobalData.gameRedEnvelope.isNew);
                nameText.gameObject.SetActive(!TPGlobalData.gameRedEnvelope.isNew);
                nameText.gameObject.SetActive(!TPGlobalData.gameRedEnvelope.isNew);
                bottomTips[0].gameObject.SetActive(!TPGlobalData.gameRedEnvelope.isNew);
                waitCloseBtn.gameObject.SetActive(!TPGlobalData.gameRedEnvelope.isNew);

                if (TPGlobalData.gameRedEnvelope.isNew)
                {
                    StartCoroutine(Delay(3, () => {
                        waitCloseBtn.gameObject.SetActive(true);
                    }));
                }

                if (TPArchiveManager.WaitRed && !TPGlobalData.gameRedEnvelope.isNew)
                {
                    //早就领取离开后再回来
                    waitPanel.SetActive(true);
                    // Snaps to scale 0 and bounces to 0.3 over 0.5 s. After 1 s it shrinks to 0.1
                    // while flying to the small button, and on completion everything is hidden and
                    // reset with a transparent backdrop.
                    waitPanel.transform.DOScale(0, 0);
                    waitPanel.transform.DOScale(0.3f, 0.5f).SetEase(Ease.OutBounce);
                    waitPanel.transform.DOScale(0.1f, 0.5f).SetDelay(1);
                    waitPanel.transform.DOMove(smallRedBtn.transform.position, 0.5f).SetDelay(1)
                      .OnComplete(() =>
                      {
                          waitPanel.SetActive(false);
                          gameObject.SetActive(false);
                          waitPanel.transform.DOScale(0, 0);
                          GetComponent<Image>().DOFade(0.8f, 0);
                          waitPanel.transform.DOMove(Vector3.zero, 0);
                          GetComponent<Image>().DOFade(0f, 0);
                      });
                    // This path needs no click, so the cooldown restarts here, using
                    // unclaimedInterval because WaitRed is still true.
                    StartTimer();
                    SdkMgr.EventTracker.TrackEvent("Game_Reward_Dlg_Pass", "", "", null);
                }
                else 
                {
                    //第一次领取
                    ShowPanel(waitPanel);
                }
            }
            else
            {    
                TPRequestMgr<GameNet>.Instance.FetchGameInfo("GameRedEnvelope", (success, code, errMsg, gameServerData) =>
                {
                    if (success)
                    {
                        gameServerData.extensions.gameRedEnvelope.award.amount /= 10000;
                        TPGlobalData.gameRedEnvelope = gameServerData.extensions.gameRedEnvelope;
                        needShowVideo = gameServerData.ads.actual.video;
                        StartTimer();
                    }
                    else
                    {
                        needShowVideo = false;
                        StartTimer();
                        SdkMgr.EventTracker.TrackEvent("Game_RewardAdd_Error", "", "", null);
                    }
                });
            }
        }
        else
        {
            Debug.Log("时间未到，不能触发红包");
        }
    }

    /// <summary>
    /// Stops and destroys any old timer first, so only one countdown can reopen the gate.
    /// </summary>
    private void StartTimer()
    {
        if (timer != null)
        {
            timer.Stop();
            timer.Destroy();
        }
        canShowRed = false;
        //领取红包完的冷却时间不一样
        float countDown = TPArchiveManager.WaitRed ? TPGlobalData.gameRedEnvelope.unclaimedInterval : TPGlobalData.gameRedEnvelope.normalInterval;
        timer = new Timer(countDown, 1, () => {
            canShowRed = true;
            Debug.Log("可以触发红包");
        });
        timer.Start();
    }

    private void ShakeRed()
    {
        // Rotates to -45 degrees in 0.1 s for 8 yoyo loops after a 2 s delay, then calls itself,
        // so one shake cycle takes about 2.8 s.
        smallWaitRed.transform.DORotate(new Vector3(0, 0, -45), 0.1f).SetLoops(8, LoopType.Yoyo)
            .SetDelay(2).OnComplete(ShakeRed);
    }

    //打开红包，可提现
    private void ShowOpen(GameObject obj)
    {
        if (TPArchiveManager.WaitRed)
        {
            // The state parameter is 0 when the envelope had been put away and 1 otherwise.
            var param = new Dictionary<string, string> { { "state", "0" } };
            SdkMgr.EventTracker.TrackEvent("Game_Reward_Dlg_Click_Open", "", "", param);
        }
        else
        {
            var param = new Dictionary<string, string> { { "state", "1" } };
            SdkMgr.EventTracker.TrackEvent("Game_Reward_Dlg_Click_Open", "", "", param);
        }
     
        // WaitRed is cleared on the click itself, before any ad or credit step runs.
        TPArchiveManager.WaitRed = false;
        Action action = () =>
        {
            if (!TPArchiveManager.HasReward)
            {
                TPArchiveManager.HasReward = true;
                TPRequestMgr<StepNet>.Instance.TrackActivated(2001);
                SdkMgr.EventTracker.TrackEvent("Game_Reward_Got_First", string.Empty, string.Empty);
            }
            HidePanel(waitPanel, false);
            OpenPanelShow();
            // Credits coins in server units by reversing the display division, so 2 becomes 20000.
            // It then zeroes the pending award, so Triggered refetches instead of showing the same
            // award again.
            TPGlobalData.coinAmount += TPGlobalData.gameRedEnvelope.award.amount * 10000;
            UpdateAccount();
            accountText.text = smallAccountText.text;

            TPGlobalData.gameRedEnvelope.award.amount = 0;
            // The server returns the next envelope. On success it is stored; on failure the ad
            // requirement is turned off. Either way the cooldown restarts.
            TPRequestMgr<GameNet>.Instance.FetchGameAward("GameRedEnvelope", (success, code, errMsg, gameServerData) =>
            {
                if (success)
                {
                    gameServerData.extensions.gameRedEnvelope.award.amount /= 10000;
                    needShowVideo = gameServerData.ads.actual.video;
                    TPGlobalData.gameRedEnvelope = gameServerData.extensions.gameRedEnvelope;
                    StartTimer();
                }
                else
                {
                    needShowVideo = false;
                    StartTimer();
                    SdkMgr.EventTracker.TrackEvent("Game_RewardAdd_Error", string.Empty, string.Empty);
                }
            });
            smallOpenPanel.SetActive(true);
            smallWaitPanel.SetActive(false);
            SdkMgr.EventTracker.TrackEvent("Game_Reward_Got", "", "", null);
        };

        // When an ad is required, the reward runs from the fourth callback, and only after the
        // first has set isshow. Without an ad it runs at once.
        if (needShowVideo)
        {
            SdkMgr.MixtureAd.ShowMixtureAd(TPConfig.Instance.redAdId, (adId) =>
            {
                isshow = true;
            }, (adId) =>
            {
            }, (adId) =>
            {
            }, (adId) =>
            {
                if (isshow)
                {
                    if (!TPArchiveManager.HasWatchVideo)
                    {
                        TPArchiveManager.HasWatchVideo = true;
                        TPRequestMgr<StepNet>.Instance.TrackActivated(2002);
                        SdkMgr.EventTracker.TrackEvent("Game_Reward_Video_Suc_First", "", "", null);
                    }
                    action();
                    TPRequestMgr<GameNet>.Instance.StatAd("GameRedEnvelope", 0, 1);
                    SdkMgr.EventTracker.TrackEvent("Game_Reward_Video_Suc", "", "", null);
                    isshow = false;
                }
            });
        }
        else
        {
            action();
        }

    }

    private void OnWithdrawClicked(GameObject obj)
    {
        ALRITRA.TPZfbWithdrawView.Show();
        SdkMgr.EventTracker.TrackEvent("Game_Wallet_Withdraw_Click", "", "", null);
    }

    private void WaitPanelShow(){
        ShowPanel(waitPanel); 
    }

    //收起红包，不提现
    private void WaitPanelHide(GameObject obj)
    {
       
        // Flies the panel into the small button. The first time it is put away, WaitRed is set
        // before StartTimer so the unclaimed interval applies, and the small button switches to
        // its waiting look.
        HidePanel(waitPanel, true);
        if (!TPArchiveManager.WaitRed)
        {
            TPArchiveManager.WaitRed = true;
            StartTimer();
            smallOpenPanel.SetActive(false);
            smallWaitPanel.SetActive(true);
        }

        SdkMgr.EventTracker.TrackEvent("Game_Reward_Dlg_Close_WithOutOpen", "", "", null);
    }

    private void OpenPanelShow(){
        ShowPanel(openPanel); 
    }

    private void OpenPanelHide(GameObject obj)
    {
        HidePanel(openPanel, true);
    }

    private void AccountPanelShow(){
        ShowPanel(accountPanel);
        SdkMgr.EventTracker.TrackEvent("Game_Wallet_Show", "", "", null);
    }

    private void AccountPanelHide(GameObject obj)
    {
        HidePanel(accountPanel, true);
    }

    /// <summary>
    /// Fades the backdrop to 0.8 over 0.5 s and bounces the panel from half to full size. It sets
    /// the starting scale itself, so panels left at 0 by HidePanel still show.
    /// </summary>
    private void ShowPanel(GameObject panel){
        panel.SetActive(true);
        GetComponent<Image>().DOFade(0.8f, 0.5f);
        panel.transform.DOScale(0.5f, 0);
        panel.transform.DOScale(1.0f, 0.5f).SetEase(Ease.OutBounce);
    }

    private void HidePanel(GameObject panel, bool hideParent)
    {
        // With hideParent, the backdrop clears at once and the panel shrinks to 0.1 while moving
        // to the small button over 0.5 s. Then the panel and the whole popup deactivate, and the
        // panel resets to scale 0 at the origin.
        if (hideParent)
        {
            GetComponent<Image>().DOFade(0f, 0);
            panel.transform.DOScale(0.1f, 0.5f);
            panel.transform.DOMove(smallRedBtn.transform.position, 0.5f)
                .OnComplete(() =>
                {
                    panel.SetActive(false);
                    gameObject.SetActive(false);
                    panel.transform.DOScale(0, 0);
                    panel.transform.DOMove(Vector3.zero, 0);
                    GetComponent<Image>().DOFade(0f, 0);
                });
        }
        else
        {
            // Without hideParent, only the panel disappears and the popup stays active, which
            // ShowOpen needs before it shows openPanel.
            panel.SetActive(false);
            panel.transform.DOScale(0, 0);
        }
    }

    private IEnumerator Delay(float duration, Action action)
    {
        yield return new WaitForSeconds(duration);
        action();
    }

    /// <summary>
    /// An active smallOpenPanel, the not-waiting state, opens the wallet; otherwise the put-away
    /// envelope is shown again.
    /// </summary>
    private void OnSmallClicked(GameObject obj)
    {
        gameObject.SetActive(true);
        if (smallOpenPanel.activeSelf) {
            AccountPanelShow();
            SdkMgr.EventTracker.TrackEvent("Game_Game_Wallet_Click", string.Empty, string.Empty);
        } else {
            WaitPanelShow();
            SdkMgr.EventTracker.TrackEvent("Game_Game_Wallet_Pending_Click", string.Empty, string.Empty);
            SdkMgr.EventTracker.TrackEvent("Game_Reward_Dlg_Show", string.Empty, string.Empty);
        }
    }

    private static RedManager _instance;
    public static RedManager Instance
    {
        get
        {
            return _instance;
        }
    }
}
