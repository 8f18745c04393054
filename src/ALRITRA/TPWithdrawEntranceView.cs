/*
 * Shows the balance entry screen: the user's avatar, nickname and coin balance in yuan, with
 * buttons that open a withdraw view, share a text, copy a customer-service contact or go back.
 * Start fills the screen from TPGlobalData and TPTemplateConfig. It then subscribes to balance,
 * binding and the two withdraw views' close events, and shows a native ad placed in the slot given
 * by the SafeAreaPanel. Opening a withdraw view hides the ad, and that view's close event brings
 * the ad and the bobbing tip back through OnWithdrawClose. OnBackClick and Dismiss both
 * unsubscribe and hide the ad before the view goes away.
 */
using System;
using System.Collections.Generic;
using Solrifen.Unity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace ALRITRA
{
    public class TPWithdrawEntranceView : TPView<TPWithdrawEntranceView>
    {
        public static string qqBagName = "com.tencent.mobileqq";
        /// <summary>
        /// Package name handed to NativeShare.SetTarget in OnInvitelClick, so the share text goes
        /// to that app.
        /// </summary>
        public static string weChatBagName = "com.tencent.mm";
        
        public Text accountText;

        public Text nameText;

        public CircleImage avatarImage;

        public GameObject withdrawBtn;

        public GameObject invitelBtn;

        public GameObject backBtn;

        public GameObject customerServiceBtn;

        /// <summary>
        /// Tip that bobs when the first wxWithdrawDatas entry has fewFlag set; tipsTransPos keeps
        /// its resting position so each restart of the tween begins from the same place.
        /// </summary>
        public Transform tipsTrans;
        Vector2 tipsTransPos;

        /// <summary>
        /// Supplies topDistance and maxHeight, the vertical slot the native ad is shown in.
        /// </summary>
        public SafeAreaPanel areaPanel;

        void Start()
        {
            // Saved before any tween moves the tip; ShowTipsAnimation resets to this position on
            // every call.
            tipsTransPos = tipsTrans.localPosition;

            // With no contact configured, the button that would copy it is hidden.
            if (string.IsNullOrEmpty(TPTemplateConfig.Instance.withdrawQQ))
            {
                customerServiceBtn.gameObject.SetActive(false);
            }

            // thirdPartType 1 is treated as bound, and only then is the remote avatar loaded.
            // Otherwise, including when userInfo is null, the default avatar from the config is
            // shown. The load callback checks avatarImage because the image may arrive after the
            // view is destroyed.
            if (TPGlobalData.userInfo?.thirdPartType == 1)
            {
                Debug.Log("绑定");
                WebImageManager.Instance.LoadImage(TPGlobalData.userInfo.avatar, (sprite) => { if (avatarImage != null) avatarImage.sprite = sprite; });
            }
            else
            {
                Debug.Log("未绑定：" + TPTemplateConfig.Instance.withdrawDefaultAvatar);
                avatarImage.sprite = TPTemplateConfig.Instance.withdrawDefaultAvatar;
            }
            
            nameText.text = TPGlobalData.userInfo?.nickname;
            // coinAmount counts ten-thousandths of a yuan, so 30000 shows as ￥3.00.
            accountText.text ="￥"+ (TPGlobalData.coinAmount / 10000f).ToString("f2");

            // Each listener added here is removed in both OnBackClick and Dismiss, so a new
            // listener needs the same two removals.
            EventDispatcher.AddEventListener<float>(TPEventConst.EVENT_BALANCE_COIN_CHANGED, OnBalanceChanged);
            EventDispatcher.AddEventListener<int>(TPEventConst.EVENT_THIRD_PART_TYPE_CHANGED, OnThirdPartTypeChanged);

            EventDispatcher.AddEventListener(TPEventConst.EVENT_WX_WITHDRAW_CLOSE, OnWithdrawClose);
            EventDispatcher.AddEventListener(TPEventConst.EVENT_ZFB_WITHDRAW_CLOSE, OnWithdrawClose);

            ButtonClickHelper.AddClickEvent(withdrawBtn, OnWithdrawClick);
            ButtonClickHelper.AddClickEvent(invitelBtn, OnInvitelClick);
            ButtonClickHelper.AddClickEvent(backBtn, OnBackClick);
            ButtonClickHelper.AddClickEvent(customerServiceBtn, OnSCClick);

            // The screen still opens without user data, with no name and the default avatar, and a
            // toast is shown.
            if (TPGlobalData.userInfo == null)
            {
                TPToastView.Show("网络开小差，请稍后重试～", false, 2);
            }
            
            // Hidden first so the tip stays hidden when there are no options yet;
            // ShowTipsAnimation shows it only when the first option has fewFlag set.
            tipsTrans.gameObject.SetActive(false);
            ShowTipsAnimation();
            ShowNativeAd();
        }

        void ShowTipsAnimation()
        {
            // Only the first WeChat option decides whether the tip shows; an empty list leaves it
            // as it is.
            if (TPGlobalData.wxWithdrawDatas != null && TPGlobalData.wxWithdrawDatas.Count > 0)
            {
                if (TPGlobalData.wxWithdrawDatas[0].fewFlag == 0)
                {
                     tipsTrans.gameObject.SetActive(false);
                    return;
                }
                tipsTrans.gameObject.SetActive(true);
                // A second call kills the previous tween and starts again from the position
                // saved in Start, then bobs 10 units down and back every 0.5 s forever.
                tipsTrans.DOKill();
                tipsTrans.localPosition=tipsTransPos;
                tipsTrans.DOLocalMoveY(tipsTrans.localPosition.y - 10,0.5f).SetLoops(-1,LoopType.Yoyo);
            }
        }

        /// <summary>
        /// Raised by either withdraw view as it closes. The ad hidden by OnWithdrawClick comes
        /// back, and the tip is checked again against the possibly refreshed options.
        /// </summary>
        private void OnWithdrawClose()
        {
            ShowNativeAd();
            ShowTipsAnimation();
        }

        /// <summary>
        /// The amount argument is not used; the text is rebuilt from TPGlobalData.coinAmount, as in
        /// Start.
        /// </summary>
        void OnBalanceChanged(float amount)
        {
            accountText.text ="￥"+ (TPGlobalData.coinAmount / 10000f).ToString("f2");
        }

        /// <summary>
        /// Reads the binding from TPGlobalData.userInfo rather than from the argument, and updates
        /// the display only when it is now bound. A change to any other value leaves the avatar and
        /// name as they were.
        /// </summary>
        void OnThirdPartTypeChanged(int thirdPartType)
        {
            if (TPGlobalData.userInfo.thirdPartType == 1)
            {
                WebImageManager.Instance.LoadImage(TPGlobalData.userInfo.avatar, (sprite) =>
                {
                    if (avatarImage != null)
                    {
                        avatarImage.sprite = sprite;
                    }
                });

                if (nameText != null)
                {
                    nameText.text = TPGlobalData.userInfo.nickname;
                }
            }
        }
        #region 原生广告

        /// <summary>
        /// Passes the ad slot's top and height from areaPanel. The last callback calls ShowNativeAd
        /// again, requesting the ad anew with the same slot until DismissNativeAd is called.
        /// </summary>
        void ShowNativeAd()
        {
            Debug.Log("当前屏幕高度:" + Screen.height);

            Debug.Log($"--------------------------顶部位置:{areaPanel.topDistance}，最大高度:{areaPanel.maxHeight}");
            SdkMgr.MixtureView.ShowMixtureView(TPTemplateConfig.Instance.withdrawNativeAdId, areaPanel.topDistance, areaPanel.maxHeight, null, null, null,
                adId=>
                {
                    Debug.Log("...头像界面原生广告刷新");
                    ShowNativeAd();
                });
        }

        void DismissNativeAd()
        {
            SdkMgr.MixtureView.DismissMixtureView(TPTemplateConfig.Instance.withdrawNativeAdId);
        }

        #endregion

        /// <summary>
        /// The view is added only if none exists, but enter_balance with its source is tracked on
        /// every call, so a repeat call while the view is open still counts as an entry.
        /// </summary>
        public static void Show(string source = "other")
        {
            if (Instance == null)
            {
                TPCanvas.Instance.AddView<TPWithdrawEntranceView>(false).canRemoveByEscape = true;
            }

            Debug.Log("enter_balance source:" + source);
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("source", source);

            EventTrackCategory.Track(SdkMgr.EventTracker, "enter_balance", dict);
        }

        /// <summary>
        /// wxWithdrawDatas is checked before aliWithdrawDatas. The native ad is hidden only when a
        /// withdraw view actually opens, and OnWithdrawClose shows it again.
        /// </summary>
        void OnWithdrawClick(GameObject obj)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "头像-提现-点击", null);
            if (TPGlobalData.wxWithdrawDatas != null && TPGlobalData.wxWithdrawDatas.Count > 0)
            {
                TPWxWithdrawView.Show();
                DismissNativeAd();
            }
            else if (TPGlobalData.aliWithdrawDatas != null && TPGlobalData.aliWithdrawDatas.Count > 0)
            {
                TPZfbWithdrawView.Show();
                DismissNativeAd();
            }
            else
            {
                TPToastView.Show("网络开小差，请稍后重试～", false, 2);
            }
        }

        void OnInvitelClick(GameObject obj)
        {
            // Shares withdrawShareText to the app named by weChatBagName and tracks the click with
            // an empty dictionary.
            new NativeShare().SetText(TPTemplateConfig.Instance.withdrawShareText)
                .SetTarget(weChatBagName, null)
                .Share();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            EventTrackCategory.Track(SdkMgr.EventTracker, "头像-分享-点击", dict);
        }

        void OnSCClick(GameObject obj)
        {
            // Copies the configured withdrawQQ value; Start hides this button when that value is
            // empty.
            TPUtil.CopyToClipboard(TPTemplateConfig.Instance.withdrawQQ);
            TPToastView.Show("成功复制客服QQ,欢迎联系～", true, 2);
            EventTrackCategory.Track(SdkMgr.EventTracker, "头像-客服-点击", null);
        }

        void OnBackClick(GameObject obj)
        {
            // Counts back presses across sessions. Random.Range(2,4) returns 2 or 3, so after two
            // presses an interstitial may appear, and after three one always does; showing it
            // starts the count again.
            int times = PlayerPrefs.GetInt("Head_CumulativeTimes", 0);
            times += 1;
            PlayerPrefs.SetInt("Head_CumulativeTimes",times);
            int temp = UnityEngine.Random.Range(2,4);
            if (times >= temp)
            {
                PlayerPrefs.SetInt("Head_CumulativeTimes",0);
                ShowMixtureAdByClient();
            }
            // After the interstitial decision, the listeners are removed and the ad hidden before
            // RemoveFromSuperView, the same cleanup Dismiss does.
            EventTrackCategory.Track(SdkMgr.EventTracker, "头像-返回-点击", null);
            EventDispatcher.RemoveEventListener<float>(TPEventConst.EVENT_BALANCE_COIN_CHANGED,
                OnBalanceChanged);
            EventDispatcher.RemoveEventListener<int>(TPEventConst.EVENT_THIRD_PART_TYPE_CHANGED,
                OnThirdPartTypeChanged);

            EventDispatcher.RemoveEventListener(TPEventConst.EVENT_WX_WITHDRAW_CLOSE, OnWithdrawClose);
            EventDispatcher.RemoveEventListener(TPEventConst.EVENT_ZFB_WITHDRAW_CLOSE, OnWithdrawClose);
            DismissNativeAd();
            RemoveFromSuperView();
        }
        /// <summary>
        /// Cancels the client ad under the same placement key before showing it; only the last
        /// callback does anything, which is logging the ad id.
        /// </summary>
        void ShowMixtureAdByClient()
        {
            SdkMgr.MixtureAd.CancelMixtureAdByClient("插屏-头像-返回");
            Debug.Log("展示插屏:插屏-头像-返回");
            SdkMgr.MixtureAd.ShowMixtureAdByClient("插屏-头像-返回",
                (String adId) => { 
                },
                (String adId) =>
                {
                },
                null,
                (String adId) => { 
                },
                (String adId) =>
                {   
                    Debug.Log("刷新插屏:" + adId);
                }, false, "");
            
        }

        /// <summary>
        /// Does the same unsubscription and ad removal as OnBackClick, then returns the base
        /// Dismiss result.
        /// </summary>
        public override bool Dismiss()
        {
            EventDispatcher.RemoveEventListener<float>(TPEventConst.EVENT_BALANCE_COIN_CHANGED,
                OnBalanceChanged);
            EventDispatcher.RemoveEventListener<int>(TPEventConst.EVENT_THIRD_PART_TYPE_CHANGED,
                OnThirdPartTypeChanged);

            EventDispatcher.RemoveEventListener(TPEventConst.EVENT_WX_WITHDRAW_CLOSE, OnWithdrawClose);
            EventDispatcher.RemoveEventListener(TPEventConst.EVENT_ZFB_WITHDRAW_CLOSE, OnWithdrawClose);
            DismissNativeAd();
            return base.Dismiss();
        }
    }
}
