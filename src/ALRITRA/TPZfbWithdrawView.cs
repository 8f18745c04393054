/*
 * Runs a withdrawal through the Zhifubao channel from a fixed set of ZfbWithdrawItem buttons
 * assigned in the scene. Init fills those buttons from TPGlobalData.aliWithdrawDatas in order, and
 * a click selects an amount only if the balance covers it. Withdraw checks the selection, the
 * balance and the two input fields, then copies the inputs into a confirm panel. The confirm
 * button sends the request and, on success, lowers the local balance. The back button raises
 * EVENT_ZFB_WITHDRAW_CLOSE for the entrance view.
 */
using System;
using System.Collections.Generic;
using Solrifen.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    public class TPZfbWithdrawView : TPView<TPZfbWithdrawView>
    {
        public Text accountText;

        /// <summary>
        /// Start indexes the first three entries directly, so this list needs at least three
        /// entries.
        /// </summary>
        public List<ZfbWithdrawItem> items;

        public InputField aliAccountInput;

        public InputField nameInput;

        public GameObject withdrawBtn;

        public GameObject confirmPanel;

        public GameObject cancelBtn;

        public GameObject confirmBtn;
        
        public Text confirmAliAccountText;
        
        public Text confirmNameText;
        
        public GameObject backBtn;
        
        ZfbWithdrawItem currentItem;

        void Start()
        {
            // The balance is in ten-thousandths of a yuan and shown in yuan: 25000 reads 2.50元.
            accountText.text = (TPGlobalData.coinAmount/10000f).ToString("f2") + "元";

            ButtonClickHelper.AddClickEvent(withdrawBtn, OnWithdrawClick);
            ButtonClickHelper.AddClickEvent(cancelBtn, OnCancelClick);
            ButtonClickHelper.AddClickEvent(confirmBtn, OnConfirmClick);
            ButtonClickHelper.AddClickEvent(backBtn, (GameObject obj) =>
            {
                RemoveFromSuperView();
                EventDispatcher.TriggerEvent(TPEventConst.EVENT_ZFB_WITHDRAW_CLOSE);
            });

            foreach (var item in items)
            {
                ButtonClickHelper.AddClickEvent(item.gameObject, OnItemClicked);
            }

            // These three start unselected, and currentItem stays null until a click, so
            // withdrawing before choosing shows a toast.
            items[0].Selected(false);
            items[1].Selected(false);
            items[2].Selected(false);
            
            Init();
        }

        void Init()
        {
            gameObject.active = true;
            //初始化提现选项
            if (TPGlobalData.aliWithdrawDatas != null && TPGlobalData.aliWithdrawDatas.Count > 0)
            {
                // Entry i fills item i. Entries beyond items.Count are left out, and items beyond
                // the list keep whatever active state they had.
                for (int i = 0; i < TPGlobalData.aliWithdrawDatas.Count; i++)
                {
                    if (i < items.Count)
                    {
                        WithdrawData withdrawData = TPGlobalData.aliWithdrawDatas[i];
                        items[i].gameObject.SetActive(true);
                        items[i].SetAmount(withdrawData.amount);
                    }
                }
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("payment_type", "zhifubao");
            
                EventTrackCategory.Track(SdkMgr.EventTracker, "enter_withdraw", dict);
            }
            else
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict.Add("payment_type", "fail");
            
                EventTrackCategory.Track(SdkMgr.EventTracker, "enter_withdraw", dict);
            }
            
            
        }

        public static void Show()
        {
            if (Instance == null)
            {
                TPCanvas.Instance.AddView<TPZfbWithdrawView>(false);
            }
        }

        void OnItemClicked(GameObject obj)
        {
            // Each item's GameObject name must parse as an int, or the click throws before
            // anything is selected.
            int amount = int.Parse(obj.name);
            currentItem = obj.GetComponent<ZfbWithdrawItem>();
            // The balance is checked here and again at withdraw, as a withdrawal may have lowered
            // it since. The option is in yuan and coinAmount in ten-thousandths of a yuan.
            if (currentItem.amount * 10000 > TPGlobalData.coinAmount)
            {
                currentItem = null;
                TPToastView.Show("当前余额不足!", false, 2);
                return;
            }

            foreach (var item in items)
            {
                // Items are matched by amount, so every item with the chosen amount is
                // highlighted.
                item.Selected(item.amount == currentItem.amount);
            }
        }

        private void OnWithdrawClick(GameObject obj)
        {
            if (currentItem == null)
            {
                TPToastView.Show("请选择提现额度!", false, 2);
                return;
            }

            if (currentItem.amount * 10000 > TPGlobalData.coinAmount)
            {
                TPToastView.Show("当前余额不足!", false, 2);
                return;
            }

            // Both inputs must be non-empty; OnConfirmClick reads the inputs again rather than the
            // confirm panel's copy.
            if (string.IsNullOrEmpty(aliAccountInput.text) || string.IsNullOrEmpty(nameInput.text))
            {
                TPToastView.Show( "帐号或姓名不能为空!", false, 2);
                return;
            }

            confirmAliAccountText.text = "帐号：" + aliAccountInput.text;
            confirmNameText.text = "姓名：" + nameInput.text;
            confirmPanel.SetActive(true);
        }

        private void OnCancelClick(GameObject obj)
        {
            confirmPanel.SetActive(false);
        }

        private void OnConfirmClick(GameObject obj)
        {
            // Sends currentItem.amount in yuan and subtracts it from coinAmount in ten-thousandths
            // of a yuan.
            TPRequestMgr<UmkNet>.Instance.RequestWithdraw(aliAccountInput.text, nameInput.text, currentItem.amount, "Zhifubao", (success, withdrawResultData) =>
            {
                if (success)
                {
                    TPToastView.Show("提现申请已提交!", false, 2);
                    // Example: a 5 yuan option lowers coinAmount by 50000. On failure the panel
                    // stays open, so the user can confirm again.
                    TPGlobalData.coinAmount -= currentItem.amount * 10000;
                    accountText.text = (TPGlobalData.coinAmount/10000f).ToString("f2") + "元";
                    confirmPanel.SetActive(false);
                }
                else
                {
                    TPToastView.Show("提交失败，请重试!", false, 2);
                }
            });
        }
    }
}
