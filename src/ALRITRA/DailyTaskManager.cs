/*
 * Keeps the daily task list as a lazily created singleton. RequestData fetches tasks for the
 * supported types and merges them with today's saved step counts and saved awards. The result is a
 * map from gameCode to TaskData. CompleteStep and GoReceive then change that map locally and save
 * to PlayerPrefs. After a fetch, a step or a claim, the single TaskStatusListener hears whether
 * any task is finished but unclaimed. AddTaskStatusListener starts the first fetch, either at once
 * or after login, and GetTaskList and GETCanReceive read the map.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Newtonsoft.Json;
namespace ALRITRA
{
    public class DailyTaskManager
    {
        /// <summary>
        /// Created on the first GetInstance call and then reused; the private constructor leaves
        /// this as the only way to get an instance.
        /// </summary>
        private static DailyTaskManager instance;
        /// <summary>
        /// PlayerPrefs key for the JSON map of today's step counts by bizType.
        /// </summary>
        private static string KEY_PROGRESS = "key_progress";
        /// <summary>
        /// PlayerPrefs key for the day stamp that the saved step counts belong to.
        /// </summary>
        private static string KEY_DAY = "key_day";
        /// <summary>
        /// Prefix joined with a gameCode, giving one saved award JSON per task.
        /// </summary>
        private static string KEY_AWARD = "key_award";
        /// <summary>
        /// Only one listener is held; it receives CanReceive() after each successful fetch, step
        /// and claim.
        /// </summary>
        private TaskStatusListener taskStatusListener;
        private bool isRequestSuccess;
        /// <summary>
        /// Comma-joined task type list, built once in the constructor, so config task types read
        /// after that are not picked up.
        /// </summary>
        private string supportActivitys;
        /// <summary>
        /// Today's step counts by bizType, reloaded from PlayerPrefs by UpdateLocalProccess and
        /// written back by CompleteStep.
        /// </summary>
        private Dictionary<string, ProgressCache> progressCacheDict = new Dictionary<string, ProgressCache>();

        /// <summary>
        /// Display state keyed by gameCode, cleared and rebuilt on each successful fetch.
        /// </summary>
        private Dictionary<string, TaskData> taskProgressDataDict = new Dictionary<string, TaskData>();

        private DailyTaskManager()
        {
            supportActivitys = DailyTaskUtil.GetSupportActivitys();
        }

        public static DailyTaskManager GetInstance()
        {
            if (instance == null)
            {
                instance = new DailyTaskManager();
            }
            return instance;
        }

        public void ShowDailyTaskView(TPDailyTaskDelegate dailyTaskImp)
        {
            TPDailyTaskView.Triggered(dailyTaskImp);
        }

        /// <summary>
        /// Progress is kept per day, stored as year * 1000 + day of the year. On a new day the saved
        /// progress is dropped, otherwise it is reloaded from JSON.
        /// </summary>
        private void UpdateLocalProccess()
        {
            // -1 comes back when no day has been saved yet, and the check below treats it as a new
            // day.
            int cacheDay = PlayerPrefs.GetInt(KEY_DAY, -1);
            int nowDate;
            DateTime dateTime = TimeUtil.GetRealDateTime();
            nowDate = dateTime.Year * 1000 + dateTime.DayOfYear;
            // Clearing first leaves the map empty on a new day or when nothing is saved; on the
            // same day it is replaced by the saved JSON.
            progressCacheDict.Clear();
            if (cacheDay < 0 || nowDate != cacheDay)
            {
                PlayerPrefs.DeleteKey(KEY_PROGRESS);
                PlayerPrefs.SetInt(KEY_DAY, nowDate);
            }
            else
            {
                string jsonStr = PlayerPrefs.GetString(KEY_PROGRESS);
                if (!string.IsNullOrEmpty(jsonStr))
                {
                    progressCacheDict = JsonConvert.DeserializeObject<Dictionary<string, ProgressCache>>(jsonStr);
                }
            }
        }

        public void RequestData(TaskDataCallback taskDataCallback)
        {
            // Without a network manager the callback fails at once and no fetch is made.
            if (TPRequestMgr<GameNet>.Instance == null)
            {
                taskDataCallback?.OnFailure("GameNet Not Instantiate");
                return;
            }
            TPRequestMgr<GameNet>.Instance.FetchGameDailyTask(supportActivitys, (success, code, errMsg, gameDailyTaskDatas) =>
            {
                if (success)
                {
                    isRequestSuccess = true;
                    // Loading today's counts before the rebuild means counts from an earlier day
                    // are dropped rather than merged.
                    UpdateLocalProccess();
                    taskProgressDataDict.Clear();
                    foreach (var dailyTaskData in gameDailyTaskDatas)
                    {
                        // Entries without a gameCode or bizType are skipped, since the map is
                        // keyed by the first and progress by the second.
                        if (dailyTaskData != null && !string.IsNullOrEmpty(dailyTaskData.gameCode) && !string.IsNullOrEmpty(dailyTaskData.bizType))
                        {

                            // When the server sends no award, the one saved by GoReceive for this
                            // gameCode is restored so the filter below can see its type.
                            if (dailyTaskData.award == null)
                            {
                                string dataStr = PlayerPrefs.GetString(KEY_AWARD + dailyTaskData.gameCode);
                                if (!string.IsNullOrEmpty(dataStr))
                                {
                                    dailyTaskData.award = JsonConvert.DeserializeObject<GameDailyTaskAward>(dataStr);
                                }
                            }
                            //有红包的不在每日任务中显示
                            if (dailyTaskData.award == null || dailyTaskData.award.awardType == 0)
                            {
                                TaskData taskData = new TaskData();
                                if (progressCacheDict.ContainsKey(dailyTaskData.bizType))
                                {
                                    ProgressCache progressCache = progressCacheDict[dailyTaskData.bizType];
                                    // Saved counts are capped at the goal; for example 7 steps
                                    // against a reachGoal of 5 shows 5.
                                    if (progressCache.completedTimes > dailyTaskData.reachGoal)
                                    {
                                        taskData.completedTimes = dailyTaskData.reachGoal;
                                    }
                                    else
                                    {
                                        taskData.completedTimes = progressCache.completedTimes;
                                    }
                                }
                                // A task the server reports as received is shown full, whatever
                                // the local count.
                                if (dailyTaskData.GetReceiveStatus() == ReceiveStatus.Received)
                                {
                                    taskData.completedTimes = dailyTaskData.reachGoal;
                                }
                                taskData.gameDailyTaskData = dailyTaskData;
                                taskData.receiveStatus = dailyTaskData.GetReceiveStatus();
                                // If two entries share a gameCode, the later one wins.
                                if (taskProgressDataDict.ContainsKey(dailyTaskData.gameCode))
                                {
                                    taskProgressDataDict[dailyTaskData.gameCode] = taskData;
                                }
                                else
                                {
                                    taskProgressDataDict.Add(dailyTaskData.gameCode, taskData);
                                }
                            }
                        }
                    }
                    // The listener hears the claim state before the caller's success callback
                    // runs.
                    taskStatusListener?.OnCallback(CanReceive());
                    taskDataCallback?.OnSuccess();
                }
                else
                {
                    // On failure the previous task map is left as it was.
                    taskDataCallback?.OnFailure(errMsg);
                }
            });

        }

        /// <summary>
        /// Counts one step of the task type for today, saves it, and tells the status listener.
        /// The day is checked first, so a step made before the first fetch is kept.
        /// </summary>
        public void CompleteStep(string bizType)
        {
            Debug.Log("CompleteStep: " + bizType);
            // Reloading first makes a step on a new day start from zero and keeps steps saved
            // earlier today.
            UpdateLocalProccess();
            if (!progressCacheDict.ContainsKey(bizType))
            {
                progressCacheDict.Add(bizType, new ProgressCache());
            }
            // The saved count is not capped here; the cap is applied when RequestData merges it.
            progressCacheDict[bizType].completedTimes++;
            PlayerPrefs.SetString(KEY_PROGRESS, JsonConvert.SerializeObject(progressCacheDict));
            // Every loaded task with this bizType advances, but only up to its goal; with goals 3
            // and 5 both at 3, only the second moves to 4.
            foreach (var TaskData in taskProgressDataDict.Values)
            {
                if (TaskData.gameDailyTaskData.bizType == bizType && TaskData.completedTimes < TaskData.gameDailyTaskData.reachGoal)
                {
                    TaskData.completedTimes++;
                }
            }
            taskStatusListener?.OnCallback(CanReceive());
        }

        public void GoReceive(string gameCode)
        {
            // With no gameCode or no tasks loaded, nothing changes and the listener is not told.
            if (string.IsNullOrEmpty(gameCode) || taskProgressDataDict.Count == 0)
            {
                return;
            }
            if (taskProgressDataDict.ContainsKey(gameCode))
            {
                // The claim is only marked locally; the next fetch takes the server's dayStatus
                // again.
                taskProgressDataDict[gameCode].receiveStatus = ReceiveStatus.Received;
                if (taskProgressDataDict[gameCode].gameDailyTaskData.award != null)
                {
                    // Saving the award lets RequestData restore it when the server later returns
                    // this task without one.
                    PlayerPrefs.SetString(KEY_AWARD + taskProgressDataDict[gameCode].gameDailyTaskData.gameCode, JsonConvert.SerializeObject(taskProgressDataDict[gameCode].gameDailyTaskData.award));
                }
            }
            // The listener is told even when gameCode was not in the map.
            taskStatusListener?.OnCallback(CanReceive());
        }

        public List<object> GetTaskList()
        {
            List<object> list = new List<object>();
            if (taskProgressDataDict == null || taskProgressDataDict.Count == 0)
            {
                return list;
            }
            foreach (var TaskData in taskProgressDataDict.Values)
            {
                list.Add(TaskData);
            }
            // Ordered by DailyTaskUtil.BubbleSort: finished but unclaimed first, then in progress,
            // then not started, then claimed.
            return DailyTaskUtil.BubbleSort(list);
        }

        private bool CanReceive()
        {
            if (taskProgressDataDict == null || taskProgressDataDict.Count == 0)
            {
                return false;
            }
            foreach (var TaskData in taskProgressDataDict.Values)
            {
                // A task is claimable once its count reaches reachGoal while it is still
                // unreceived; the first match ends the scan.
                if (TaskData.completedTimes >= TaskData.gameDailyTaskData.reachGoal && TaskData.receiveStatus == ReceiveStatus.UnReceived)
                {
                    return true;
                }
            }
            return false;
        }

        public List<TaskData> GETCanReceive()
        {
            List<TaskData> list = new List<TaskData>();
            if (taskProgressDataDict == null || taskProgressDataDict.Count == 0)
            {
                return list;
            }
            foreach (var TaskData in taskProgressDataDict.Values)
            {
                // Same test as CanReceive, but every match is collected, in the map's enumeration
                // order.
                if (TaskData.completedTimes >= TaskData.gameDailyTaskData.reachGoal && TaskData.receiveStatus == ReceiveStatus.UnReceived)
                {
                    list.Add(TaskData);
                }

            }
            return list;
        }

        public bool IsEmpty()
        {
            if (taskProgressDataDict == null || taskProgressDataDict.Count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only one listener is kept. Before login, the fetch waits for event 1003, with one
        /// handler however often this is called.
        /// </summary>
        public void AddTaskStatusListener(TaskStatusListener taskStatusListener)
        {
            this.taskStatusListener = taskStatusListener;
            if (!TPSDK.Instance.IsLoginFinished())
            {
                // Removing before adding keeps a single registration when this is called again
                // before login.
                EventDispatcher.RemoveEventListener<UserInfo>(TPEventConst.EVENT_LOGIN_SUCCESS, OnLoginFinished);
                EventDispatcher.AddEventListener<UserInfo>(TPEventConst.EVENT_LOGIN_SUCCESS, OnLoginFinished);
                return;
            }
            // No callback is passed, so the result reaches callers only through the listener.
            RequestData(null);
        }

        private void OnLoginFinished(UserInfo userInfo)
        {
            // This handler is not removed here, so each later login success event fetches again.
            RequestData(null);
        }
    }
}
