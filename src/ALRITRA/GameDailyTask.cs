/*
 * Response shape for GameNet.FetchGameDailyTask, whose callback receives the data list. Each task
 * entry holds its own award.
 */
using System;
using System.Collections.Generic;

namespace ALRITRA
{
    [Serializable]
    public class GameDailyTask:BaseResponse
    {
        public List<GameDailyTaskData> data;
    }

    [Serializable]
    public class GameDailyTaskData
    {
        public string title;
        public string bizType;
        public string gameCode;
        public string levelMax;
        public int reachGoal;
        public int dayStatus;
        /// <summary>
        /// GameServerRequestExtends has a field with the same name, preAwardId.
        /// </summary>
        public string preAwardId;

        /// <summary>
        /// The award is a flat id, type, currency and amount, without GameAward's flags.
        /// </summary>
        public GameDailyTaskAward award;
    }

    [Serializable]
    public class GameDailyTaskAward
    {
        public string id;
        public int awardType;
        public string currency;
        public float amount;
    }
}
