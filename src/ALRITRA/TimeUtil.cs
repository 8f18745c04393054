/*
 * Estimates server time without repeated requests. SetServerTime stores the server's millisecond
 * stamp as whole seconds together with the local realtime counter, and GetRealDateTime adds the
 * whole seconds elapsed since then. The result is shifted by the user's timezone offset. IsNextDay
 * returns true on the first call after the day of month changes.
 */
using System;
using System.Text.RegularExpressions;
using ALRITRA;
using UnityEngine;

namespace ALRITRA
{
    public class TimeUtil
    {
        private static DateTime since = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        private static double serverTimeStamp;
        private static double realtimeSinceStartup;
        private static int currentDay = 0;
        private static int timeZoneMinutes = 0;

        /// <summary>
        /// 设置服务器Unix时间戳
        /// </summary>
        /// <param name="timeStamp"></param>
        public static void SetServerTime(string timeStamp)
        {
            // Integer division drops the milliseconds before the value is stored.
            serverTimeStamp = Convert.ToInt64(timeStamp) / 1000;
            realtimeSinceStartup = Time.realtimeSinceStartup;

            //时区
            if (!string.IsNullOrEmpty(TPGlobalData.userInfo?.timezone))
            {
                // Keeps only the digits, reading the first two as hours and the next two as
                // minutes: +08:00 gives 480 and -05:30 gives -330.
                string numberString = Regex.Replace(TPGlobalData.userInfo?.timezone, @"[^0-9]+", "", RegexOptions.IgnoreCase);
                int hour = int.Parse(numberString.Substring(0, 2));
                int min = int.Parse(numberString.Substring(2, 2));
                timeZoneMinutes = hour * 60 + min;
                if (TPGlobalData.userInfo.timezone.Contains("-"))
                {
                    timeZoneMinutes = -timeZoneMinutes;
                }
            }
            currentDay = GetRealDateTime().Day;
        }

        /// <summary>
        /// 服务器真实时间戳
        /// </summary>
        /// <returns></returns>
        public static DateTime GetRealDateTime()
        {
            // Before any sync the stamp is zero, so the result is the shifted epoch plus the
            // seconds since startup.
            return StampToDateTime((serverTimeStamp + (int)(Time.realtimeSinceStartup - realtimeSinceStartup)).ToString());
        }

        /// <summary>
        /// 是否跨天
        /// </summary>
        /// <returns>true:新的一天</returns>
        public static bool IsNextDay()
        {
            if(serverTimeStamp == 0)
            {
                return false;
            }

            // Only the day of month is compared, and currentDay is updated so each change returns
            // true once.
            if (GetRealDateTime().Day != currentDay)
            {
                currentDay = GetRealDateTime().Day;
                return true;
            }
            return false;
        }

        /// <summary>
        /// UTC时间
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        private static DateTime StampToDateTime(string timeStamp)
        {
            DateTime date = since.AddMinutes(timeZoneMinutes);
            // Seven appended zeros turn whole seconds into ticks, since one second is 10,000,000
            // ticks; 90 becomes 900000000.
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            return date.Add(toNow);
        }
    }
}
