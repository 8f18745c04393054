/*
 * Lists the withdraw options for the Wechat channel, shows whether the account is bound, and
 * carries out a withdrawal. Start shows the balance and either the bound user or a bind button. It
 * then builds one WxWithdrawItem per entry of TPGlobalData.wxWithdrawDatas and selects the first.
 * A withdrawal must pass the binding, balance and per-option online, ad and sign-in checks, then
 * play a rewarded ad, before the request is sent. On success the balance is lowered locally and
 * the options are fetched and rebuilt. Closing by the back button or Dismiss raises
 * EVENT_WX_WITHDRAW_CLOSE for the entrance view.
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
    public class TPWxWithdrawView : TPView<TPWxWithdrawView>
    {
        public Text accountText;

        public Text nameText;

        public CircleImage avatarImage;

        public GameObject withdrawBtn;

        public GameObject bindBtn;

        public GameObject infoView;

        public GameObject backBtn;

        public GameObject confirmPanel;

        public GameObject confirmBtn;

        public GameObject optionsPanel;

        public GameObject svContentPanel;

        public GameObject withdrawItemPrefabs;

        /// <summary>
        /// Newcomer tip placed beside the first option when that option's fewFlag is 1.
        /// </summary>
        public Transform newTipsTrans;
        
        /// <summary>
        /// Rows built by InitWithdrawOptions; currentItem is the selected row and is reset to the
        /// first row on each rebuild.
        /// </summary>
        private List<WxWithdrawItem> items = new List<WxWithdrawItem>();
        WxWithdrawItem currentItem;

        /// <summary>
        /// False when no options were built or the last refresh failed; OnWithdrawClick then does
        /// nothing.
        /// </summary>
        bool hasWxWithdrawDatas;

        void Start()
        {
            InitAccount();
            InitWxInfo();
            InitWithdrawOptions(false);

            ButtonClickHelper.AddClickEvent(withdrawBtn, OnWithdrawClick);
            ButtonClickHelper.AddClickEvent(bindBtn, OnBindClick);
            ButtonClickHelper.AddClickEvent(backBtn, OnBackClick);
            ButtonClickHelper.AddClickEvent(confirmBtn, OnConfirmClick);
        }

        public static void Show()
        {
            if (Instance == null)
            {
                TPCanvas.Instance.AddView<TPWxWithdrawView>(false).canRemoveByEscape = true;
                Debug.Log("...打开微信提现界面");
                // The date string stored under eventType_7 only marks that the activation was
                // tracked. PlayerPrefs keeps it across runs, so TrackActivated(7) is sent once
                // until that key is cleared.
                if (PlayerPrefs.GetString("eventType_7", string.Empty) == string.Empty)
                {
                    TPRequestMgr<StepNet>.Instance.TrackActivated(7);
                    PlayerPrefs.SetString("eventType_7", DateTime.UtcNow.ToShortDateString());
                }
            }
        }

        void InitAccount()
        {
            // Unlike the entrance view, there is no currency sign: 30000 shows as 3.00.
            accountText.text = (TPGlobalData.coinAmount / 10000f).ToString("f2");
        }

        void InitWxInfo()
        {
            // thirdPartType 1 counts as bound: the avatar, nickname and info panel show.
            // Otherwise, including when userInfo is null, only the bind button shows.
            if (TPGlobalData.userInfo?.thirdPartType == 1)
            {
                WebImageManager.Instance.LoadImage(TPGlobalData.userInfo.avatar, (sprite) => { if (avatarImage != null) avatarImage.sprite = sprite; });

                nameText.text = TPGlobalData.userInfo.nickname;
                infoView.active = true;
                bindBtn.active = false;
            }
            else
            {
                infoView.active = false;
                bindBtn.active = true;
            }
        }

        /// <summary>
        /// isUpdate is true for the rebuild after a withdrawal, so enter_withdraw is tracked only
        /// when the view opens.
        /// </summary>
        void InitWithdrawOptions(bool isUpdate)
        {
            // Old rows are destroyed first so a rebuild does not stack onto the previous list.
            foreach (var item in items)
            {
                Destroy(item.gameObject);
            }

            items.Clear();

            if (TPGlobalData.wxWithdrawDatas != null && TPGlobalData.wxWithdrawDatas.Count > 0)
            {
                hasWxWithdrawDatas = true;
                //初始化提现选项
                foreach (WithdrawData withdrawData in TPGlobalData.wxWithdrawDatas)
                {
                    GameObject itemObj = Instantiate(withdrawItemPrefabs, optionsPanel.GetComponent<Transform>());
                    WxWithdrawItem item = itemObj.GetComponent<WxWithdrawItem>();
                    item.InitSet(withdrawData.coinAmount, withdrawData.duration, withdrawData.adTimes, withdrawData.needSignDay);
                    item.SetNewComer(withdrawData.fewFlag == 1);
                    // item is declared inside the loop body, so each listener selects its own row.
                    item.gameObject.GetComponent<Button>().onClick.AddListener((() => { OnItemClicked(item.gameObject);} ));
                    items.Add(item);
                }

                // The first option is selected by default, so OnWithdrawClick has a currentItem
                // without any click.
                currentItem = items[0];
                currentItem.Selected(true);

                // Forces the layout to place the rows now; the tip below is positioned from the
                // first row's localPosition, which reflects the layout only after this rebuild.
                UpdateLayout(svContentPanel.GetComponent<RectTransform>());

                if (TPGlobalData.wxWithdrawDatas[0].fewFlag == 1)
                {
                    newTipsTrans.gameObject.SetActive(true);
                    newTipsTrans.SetAsLastSibling();
                    // The tip sits beside the first option, an eighth of the screen width to the
                    // right and 20 units lower, then bobs 10 right and 10 down; the tween of an
                    // earlier list is killed first.
                    newTipsTrans.DOKill();
                    // Screen.width is an int, so the offset is a whole number: at a width of 1082
                    // it is 135.
                    newTipsTrans.localPosition = new Vector3(currentItem.transform.localPosition.x + Screen.width / 8,
                        currentItem.transform.localPosition.y - 20);
                    newTipsTrans.DOLocalMove(new Vector3(newTipsTrans.localPosition.x + 10, newTipsTrans.localPosition.y - 10), 0.5f).SetLoops(-1, LoopType.Yoyo);
                }
                else
                {
                     newTipsTrans.gameObject.SetActive(false);
                }


                if (!isUpdate)
                {
                    Track("enter_withdraw", "payment_type", "wechat");
                }
            }
            else
            {
                hasWxWithdrawDatas = false;
                // An empty or missing list is tracked as fail on opening, and hasWxWithdrawDatas
                // then blocks withdrawals.
                if(!isUpdate)
                {
                    Track("enter_withdraw", "payment_type", "fail");
                }
            }
        }


        void UpdateWithdrawOptions()
        {
            // Called after a successful withdrawal. On success the fetched list replaces
            // TPGlobalData.wxWithdrawDatas and the rows are rebuilt. On failure the old rows stay
            // on screen, but withdrawals are turned off.
            TPRequestMgr<UmkNet>.Instance.FetchWithdrawList("Wechat", (success, withdrawDatas) =>
            {
                if (success)
                {
                    TPGlobalData.wxWithdrawDatas = withdrawDatas;
                    InitWithdrawOptions(true);
                }
                else
                {
                    hasWxWithdrawDatas = false;
                }
            });
        }

        /// <summary>
        /// Repeats the rebuild for as long as the rect's height is still 0.
        /// </summary>
        void UpdateLayout(RectTransform rect)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            while (rect.rect.height == 0)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            }
        }

        void Track(string eventName, string dictKey, string dictValue)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add(dictKey, dictValue);

            EventTrackCategory.Track(SdkMgr.EventTracker, eventName, dict);
        }

        /// <summary>
        /// Every row is cleared and then the clicked one is marked, so only the clicked row shows
        /// as selected.
        /// </summary>
        void OnItemClicked(GameObject obj)
        {
            foreach (WxWithdrawItem item in items)
            {
                item.Selected(false);
            }
            currentItem = obj.GetComponent<WxWithdrawItem>();
            currentItem.Selected(true);

            // 3000 is 0.3 yuan at 10000 per yuan, and that option gets its own tracking event.
            if (currentItem.amount == 3000)
            {
                Singleton<SDKMananger>.instance.Track("提现-0.3元-点击");
            }
        }

        void OnConfirmClick(GameObject obj)
        {
            confirmPanel.active = false;
        }

        void OnWithdrawClick(GameObject obj)
        {
            // Checks run in this order and stop at the first failure: user data, binding (tracked
            // as result 2), options present, balance (result 0), then online time, ads watched and
            // sign-in days. A target of 0 means there is no requirement.
            if (TPGlobalData.userInfo == null)
            {
                TPToastView.Show("网络开小差，请稍后重试～", false, 2);
                return;
            }
            if (TPGlobalData.userInfo.thirdPartType != 1)
            {
                TPToastView.Show("请先绑定微信账号", false, 2);
                Track("withdraw_click", "result", "2");
                return;
            }

            if (!hasWxWithdrawDatas)
            {
                return;
            }

            if (TPGlobalData.coinAmount < currentItem.amount)
            {
                TPToastView.Show("当前余额不足", false, 2);
                Track("withdraw_click", "result", "0");
                return;
            }

            if (currentItem.targetOnlineTime != 0 && TPGlobalData.CurOnlineTime < currentItem.targetOnlineTime)
            {
                // Example: a 300 second target with 120 seconds online asks for 180 more.
                int last = currentItem.targetOnlineTime - TPGlobalData.CurOnlineTime;
                TPToastView.Show($"您还需要在线{last}秒才可以提现哦!", false, 2);
                return;
            }

            if (currentItem.targetAdsNum != 0 && TPGlobalData.CurAdsNum < currentItem.targetAdsNum)
            {
                int last = currentItem.targetAdsNum - TPGlobalData.CurAdsNum;
                TPToastView.Show($"您还需要观看{last}次视频广告才可以提现哦!", false, 2);
                return;
            }

            Debug.Log($"当前已经签的次数:{TPGlobalData.CurCheckinTime},目标签到次数:{currentItem.targetCheckinTime}");
            if (currentItem.targetCheckinTime != 0 && TPGlobalData.CurCheckinTime < currentItem.targetCheckinTime)
            {
                int last = currentItem.targetCheckinTime - TPGlobalData.CurCheckinTime;
                TPToastView.Show($"您还需要签到{last}天才可以提现哦!", false, 2);
                return;
            }
            
            // The second callback handles a failed ad with a toast, and the third sends the
            // request, so the withdrawal request is sent only from the ad's third callback.
            SdkMgr.MixtureAd.ShowMixtureAdByClient("激励-提现",
                (String adId) => { 
                },
                (String adId) => { 
                    TPToastView.Show("播放广告失败", false, 2);
                    Debug.Log("提现激励广告播放失败，不能提现");
                },
                (String adId) => { 
                    Debug.Log("提现激励广告播放成功，开始提现");
                    // amount is a float in ten-thousandths of a yuan, so 3000 is sent as 0.3; the
                    // account and name arguments are empty for this channel.
                    TPRequestMgr<UmkNet>.Instance.RequestWithdraw("", "", currentItem.amount / 10000,
                        "Wechat", (success, withdrawResultData) =>
                        {
                            if (success)
                            {
                                confirmPanel.active = true;

                                Track("withdraw_click", "result", "1");
                                // Lowered locally in the option's units; then the text is
                                // refreshed and the option list is fetched again.
                                TPGlobalData.coinAmount -= currentItem.amount;
                                InitAccount();
                                UpdateWithdrawOptions();
                            }
                            else
                            {
                                TPToastView.Show("未知错误，请稍后重试", false, 2);
                            }
                        });
                },
                (String adId) => { }, null, true, "");
        }

        /// <summary>
        /// Binds with the withdraw_wechatlogin source. On success the returned userInfo fills the
        /// avatar and name, and the info panel replaces the bind button. The null checks let the
        /// callback run even after the view is destroyed.
        /// </summary>
        void OnBindClick(GameObject obj)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "withdraw_wechatlogin_click", null);
            TPSDK.Instance.BindWX("withdraw_wechatlogin", (success, userInfo) =>
            {
                if (success)
                {
                    Debug.Log("TPWx.BindWXCode avatar:" + userInfo.avatar);
                    Debug.Log("TPWx.BindWXCode nickname:" + userInfo.nickname);
                    WebImageManager.Instance.LoadImage(userInfo.avatar, (sprite) =>
                    {
                        if (avatarImage != null)
                        {
                            avatarImage.sprite = sprite;
                        }
                    });

                    if (nameText != null)
                    {
                        nameText.text = userInfo.nickname;
                    }

                    if (infoView != null)
                    {
                        infoView.active = true;
                    }

                    if (bindBtn != null)
                    {
                        bindBtn.active = false;
                    }
                }
                else
                {
                    TPToastView.Show("绑定失败，请稍后重试", false, 2);
                }
            });
        }

        /// <summary>
        /// The close event lets the entrance view show its native ad and tip again.
        /// </summary>
        void OnBackClick(GameObject obj)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "提现-返回-点击", null);
            RemoveFromSuperView();
            EventDispatcher.TriggerEvent(TPEventConst.EVENT_WX_WITHDRAW_CLOSE);
        }

        /// <summary>
        /// Raises the same close event as the back button, then returns the base Dismiss result.
        /// </summary>
        public override bool Dismiss()
        {
            EventDispatcher.TriggerEvent(TPEventConst.EVENT_WX_WITHDRAW_CLOSE);
            return base.Dismiss();
        }
    }
}
