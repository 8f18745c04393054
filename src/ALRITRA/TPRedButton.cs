/*
 * Shows the coin balance in the button's text and opens the withdraw entrance on click. The text
 * is coinAmount divided by 10000 with two decimals: 12345 gives "1.23元". The balance-changed
 * listener added in Start is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Solrifen.Unity;
using UnityEngine.EventSystems;

namespace ALRITRA
{
    public class TPRedButton : MonoBehaviour
    {
        public Text balanceText;

        void Start()
        {
            EventDispatcher.AddEventListener<float>(TPEventConst.EVENT_BALANCE_COIN_CHANGED, OnBalanceChanged);
            balanceText.text = (TPGlobalData.coinAmount / 10000f).ToString("f2") + "元";
            // 按钮事件
            ButtonClickHelper.AddClickEvent(this.gameObject, (go) =>
            {
                TPWithdrawEntranceView.Show("button");
            });
        }

        private void OnDestroy()
        {
            EventDispatcher.RemoveEventListener<float>(TPEventConst.EVENT_BALANCE_COIN_CHANGED, OnBalanceChanged);
        }

        private void OnBalanceChanged(float amount)
        {
            balanceText.text = (amount / 10000f).ToString("f2") + "元";
        }
    }
}
