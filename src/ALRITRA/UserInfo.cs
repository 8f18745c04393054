/*
 * User profile data from login: gender, age, locale and currency fields, invitation code, creation
 * time, identity fields, third-party type, active-day count, balances and a login timestamp.
 * Timestamps and setCurrencyCount are kept as strings.
 */
using System.Collections.Generic;

namespace ALRITRA
{
    public class UserInfo
    {
        public string gender;

        public int age;

        public string country;

        public string currency;
        public string setCurrencyCount;

        public string timezone;

        public string invitationCode;

        public string createTime;

        public string uk;
        public string nickname;
        public string avatar;

        public int thirdPartType;
        public int activeDay;
        
        /// <summary>
        /// The same BalanceInfo entries that FetchBalanceComplete delivers.
        /// </summary>
        public List<BalanceInfo> balanceInfos;

        public string loginTimeStamp;
    }
}
