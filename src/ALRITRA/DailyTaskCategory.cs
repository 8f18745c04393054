/*
 * Extension on GameDailyTaskData: a dayStatus of 1 means Received, and any other value means
 * UnReceived.
 */
using UnityEngine;
namespace ALRITRA
{
    public static class DailyTaskCategory
    {
        public static ReceiveStatus GetReceiveStatus(this GameDailyTaskData gameDailyTaskData)
        {
            if (gameDailyTaskData.dayStatus == 1)
            {
                return ReceiveStatus.Received;
            }
            return ReceiveStatus.UnReceived;
        }
    }
}
