/*
 * One daily task's server data, local step count and claim status, which starts unreceived.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    public class TaskData
    {
        public int completedTimes;
        public GameDailyTaskData gameDailyTaskData;
        public ReceiveStatus receiveStatus = ReceiveStatus.UnReceived;
    }
}
