/*
 * Builds the comma-joined task type list sent with the daily task fetch. It also orders TaskData
 * for display by a rank taken from receive status and progress.
 */
using System.Collections.Generic;
using System.Linq;

namespace ALRITRA
{
    public class DailyTaskUtil
    {
        public static string GetSupportActivitys()
        {
            // The six built-in types always come first, then each non-empty taskType from the
            // template config; duplicates are kept.
            List<string> activitys = new List<string>();
            activitys.Add(TaskType.WatchRewardedVideo);
            activitys.Add(TaskType.BubbleRed);
            activitys.Add(TaskType.DoubleAward);
            activitys.Add(TaskType.PassRed);
            activitys.Add(TaskType.Turntable);
            activitys.Add(TaskType.BindingWX);
            foreach (TaskInfo task in TPTemplateConfig.Instance.taskInfos)
            {
                if (!string.IsNullOrEmpty(task.taskType))
                {
                    activitys.Add(task.taskType);
                }
            }
            return listToString(activitys);
        }

        private static string listToString(List<string> list)
        {
            string str = "";
            foreach (string s in list)
            {
                // The first item goes in without a comma, so ["a","b","c"] gives "a,b,c" and an
                // empty list gives "".
                if(string.IsNullOrEmpty(str))
                {
                    str += s;
                }
                else
                {
                    str += "," + s;
                }
            }
            return str;
        }


        /// <summary>
        /// Every element is cast to TaskData, so a list holding any other type throws; a non-empty
        /// input yields a new list.
        /// </summary>
        public static List<object> BubbleSort(List<object> list)
        {
            if (list.Count == 0)
            {
                return list;
            }
            object[] array = list.ToArray();
            for (int i = 0; i < array.Length - 1; i++)
            {
                for (int j = 0; j < array.Length - i - 1; j++)
                {
                    // Swapping only when strictly greater keeps equal items in their input order.
                    if (GreaterThan((TaskData)array[j], (TaskData)array[j + 1]))
                    {
                        object temp = array[j];
                        array[j] = array[j + 1];
                        array[j + 1] = temp;
                    }
                }
            }
            return array.ToList();
        }

        private static bool GreaterThan(TaskData taskData_1, TaskData taskData_2)
        {
            // A higher rank moves forward: rank 4 before 3, before 2, before 1.
            if (GetTaskStatus(taskData_2) > GetTaskStatus(taskData_1))
            {
                return true;
            }
            // Among in-progress tasks the one with fewer steps left goes first; 4 of 5 done (1
            // left) comes before 1 of 3 done (2 left).
            if (GetTaskStatus(taskData_2) == GetTaskStatus(taskData_1) && GetTaskStatus(taskData_2) == 3 &&
                (taskData_2.gameDailyTaskData.reachGoal - taskData_2.completedTimes) < (taskData_1.gameDailyTaskData.reachGoal - taskData_1.completedTimes))
            {
                return true;
            }
            return false;
        }

        private static int GetTaskStatus(TaskData taskData)
        {
            if (taskData.receiveStatus == ReceiveStatus.UnReceived)
            {
                // This is checked before the goal test, so an unreceived task with reachGoal 0 and
                // no steps ranks 2, not 4.
                if (taskData.completedTimes == 0)
                {
                    return 2;
                }
                else if (taskData.completedTimes >= taskData.gameDailyTaskData.reachGoal)
                {
                    return 4;
                }
                return 3;
            }
            return 1;
        }
    }
}
