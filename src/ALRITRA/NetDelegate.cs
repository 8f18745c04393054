/*
 * Callback signatures for network results, nested in one class. The game callbacks receive the
 * response code as a string and the message. Their data argument is null when the reply carried
 * none.
 */
using System.Collections.Generic;

namespace ALRITRA
{
    public class NetDelegate
    {
        public delegate void LoginComplete(bool success, ALRITRA.UserInfo userInfo);

        public delegate void BindWXComplete(bool success, WXUserInfo userInfo);

        public delegate void FetchBalanceComplete(bool success, List<BalanceInfo> balanceInfos);

        /// <summary>
        /// GameNet passes the response code through ToString, so 0 arrives as "0".
        /// </summary>
        public delegate void FetchGameComplete(bool success, string code, string errMsg, GameData gameServerData);
        public delegate void FetchGameDailyTaskComplete(bool success, string code, string errMsg, List<GameDailyTaskData> gameDailyTaskDatas);
        /// <summary>
        /// Same as FetchGameComplete, except extensions stay an untyped JObject.
        /// </summary>
        public delegate void FetchGameDynamicComplete(bool success, string code, string errMsg, GameDataDynamic gameServerData);

        public delegate void FetchStrategyComplete(bool success, List<StrategyItem> strategyItems);

        public delegate void FetchWithdrawCallback(bool success, WithdrawResultData withdrawResultData);

        public delegate void FetchWithdrawListComplete(bool success, List<WithdrawData> withdrawDatas);
    }
}
