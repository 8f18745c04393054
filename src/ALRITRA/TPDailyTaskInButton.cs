/*
 * Shows the daily-task entrance and a badge for claimable rewards. Start hides the badge, wires
 * the entrance click and registers a status listener with DailyTaskManager that sets the badge's
 * visibility, then tracks an entrance-show event. A click tracks an event and asks the manager to
 * show the task view with a delegate that only writes logs.
 */
using UnityEngine;
using UnityEngine.UI;
using Solrifen.Unity;

namespace ALRITRA
{
    /// <summary>
    /// 任务入口，只展示入口UI，点击打开网页端
    /// </summary>
    public class TPDailyTaskInButton : MonoBehaviour
    {
        public GameObject inButton;
        public GameObject canReceiveButton;
        void Start()
        {
            // The badge stays hidden until the manager calls TaskStatusImp with a flag, which
            // becomes the badge's active state.
            canReceiveButton.SetActive(false);
            ButtonClickHelper.AddClickEvent(inButton, OnInTaskView);
            DailyTaskManager.GetInstance().AddTaskStatusListener(new TaskStatusImp(canReceiveButton));
            EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_entrance_show");
        }
        private void OnInTaskView(GameObject go)
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_entrance_click");
            DailyTaskManager.GetInstance().ShowDailyTaskView(new DailyTaskImp());
        }
        /// <summary>
        /// Keeps the badge reference so each manager callback can set its visibility directly to
        /// the reported flag.
        /// </summary>
        class TaskStatusImp : TaskStatusListener
        {
            GameObject canReceiveButton;
            public TaskStatusImp(GameObject canReceiveButton)
            {
                this.canReceiveButton = canReceiveButton;
            }
            public void OnCallback(bool IsCanReceive)
            {
                canReceiveButton.SetActive(IsCanReceive);
            }
        }

        /// <summary>
        /// Each lifecycle callback only writes a debug log, so nothing else in the game reacts to
        /// the view from this entrance.
        /// </summary>
        class DailyTaskImp : TPDailyTaskDelegate
        {
            public void OnFailed(TPRedDismissReason dismissReason)
            {
                Debug.Log("侦听：每日任务展示失败"+dismissReason.ToString());
            }

            public void OnShow()
            {
                Debug.Log("侦听：每日任务展示成功");
            }

            public void OnOpen(string gameCode)
            {
                Debug.Log("侦听：每日任务，点击领取奖励，gamecode = "+gameCode);
            }

            public void OnInsFinish()
            {
                Debug.Log("侦听：每日任务，插屏结束（无论是否展示)");
            }

            public void OnDestory(TPRedDismissReason dismissReason)
            {
                Debug.Log("侦听：每日任务关闭"+dismissReason.ToString());
            }
        }
    }
}
