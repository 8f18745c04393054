/*
 * Process-wide static state shared by login, views and timers: user info, balances, cached server
 * game configs and feature switches. Only the balance and counter properties do extra work. The
 * public fields are plain and start at the defaults shown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALRITRA
{
    public class TPGlobalData
    {
        public static float GameHeight;

        public static UserInfo userInfo = null;

        public static float moneyAmount;

        private static float _coinAmount;

        private static int curOnlineTime;
        private static int curAdsNum;
        private static int curCheckinTime;

        //全局数据
        public static GameRedEnvelope gameRedEnvelope = null;
        public static List<WithdrawData> wxWithdrawDatas = null;
        public static List<WithdrawData> aliWithdrawDatas = null;
        public static Dictionary<string, GameDataDynamic> cdRedDataDict = new Dictionary<string, GameDataDynamic>();
        public static GameData bubbleData = null;
        public static GameData passData = null;
        public static bool isSwitch = false;
        public static bool isOpenAd = true;
        public static bool isOpenWz = true;
        public static bool isOpenRewardTip = true;
        public static bool isOpenRewardCloseBtn = false;
        public static bool canShowNormalRed = false;
        public static GameData turntableData = null;
        public static GameData gameRegister = null;

        // 当前的金币
        public static float coinAmount
        {
            get => _coinAmount;

            set
            {
                _coinAmount = value;
                // Coins convert to money at 10000 to 1, so 25000 coins give 2.5. moneyAmount is
                // overwritten on every coin assignment, and both events fire even when the value
                // is unchanged.
                moneyAmount = _coinAmount / 10000;
                EventDispatcher.TriggerEvent(TPEventConst.EVENT_BALANCE_COIN_CHANGED, _coinAmount);
                EventDispatcher.TriggerEvent(TPEventConst.EVENT_BALANCE_MOMEY_CHANGED, moneyAmount);
            }
        }

        public static int CurOnlineTime
        {
            get => curOnlineTime;

            set
            {
                // Each assignment is saved to PlayerPrefs at once, and TPSDK.Start loads the saved
                // value back at launch. CurAdsNum and CurCheckinTime work the same way.
                curOnlineTime = value;
                PlayerPrefs.SetInt("当前玩家在线时长", curOnlineTime);
            }
        }
        public static int CurAdsNum
        {
            get => curAdsNum;

            set
            {
                curAdsNum = value;
                PlayerPrefs.SetInt("当前玩家观看广告次数", curAdsNum);
            }
        }
        public static int CurCheckinTime
        {
            get => curCheckinTime;
            set
            {
                curCheckinTime = value;
                PlayerPrefs.SetInt(PlayerConfig.ConsecutiveCheckinTime, curCheckinTime);
            }
        }

        public static GameDataDynamic GetCdRedDataDict(string key)
        {
            // Returns null for an unknown key instead of throwing. A null key still makes
            // ContainsKey throw.
            if (cdRedDataDict.ContainsKey(key))
            {
                return cdRedDataDict[key];
            }
            return null;
        }
    }
}
