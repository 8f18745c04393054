/*
 * Supplies the reward settlement view with data and callbacks for one claimed daily task. The task
 * view creates it after a successful award fetch, passing the task, the server game data, the
 * first award and the lifecycle delegate. It answers the settlement view's queries: the game code,
 * ad ids (the native ad id depends on the doubled flag) and a fixed close duration. Its callbacks
 * track analytics events keyed by the task title. On hide it may show a client-side interstitial
 * and refresh the task view's list.
 */
using System.Collections.Generic;
using UnityEngine;
using Solrifen.Unity;

namespace ALRITRA
{
    /// <summary>
    /// 这个方法从TPDailyTaskView拆分到这里，其目的是为了主要的逻辑代码不被淹没，主要一眼可以看到每日任务展示的主线逻辑
    /// </summary>
    sealed class TPDailyTaskSettleImp : TPRedSettleView.TPRedSettleDataDelegate
    {
        private TPDailyTaskView tPView;
        private TaskData taskData;
        private GameData gameServerData;
        private GameAward currentGameAward;
        private TPDailyTaskDelegate lifeDelegate = null;
        public TPDailyTaskSettleImp(TPDailyTaskView tPView, TaskData taskData, GameData gameServerData, GameAward currentGameAward, TPDailyTaskDelegate tPDailyTaskDelegate)
        {
            this.tPView = tPView;
            this.taskData = taskData;
            this.gameServerData = gameServerData;
            this.currentGameAward = currentGameAward;
            this.lifeDelegate = tPDailyTaskDelegate;
        }
        public string GetGameCode()
        {
            return taskData.gameDailyTaskData.gameCode;
        }

        public GameData GetGameData()
        {
            return gameServerData;
        }

        public string GetNativeAdId()
        {
            return gameServerData.doubled ? TPTemplateConfig.Instance.daliyTaskNativeDoubleAdId : TPTemplateConfig.Instance.daliyTaskNativeAdId;
        }
        public string GetDoubleAdId()
        {
            return TPTemplateConfig.Instance.daliyTaskDoubleVideoAdId;
        }
        /// <summary>
        /// Constant for every task; no task or server value is read here.
        /// </summary>
        public int GetCloseBtnDuration()
        {
            return 3;
        }
        public GameAward GetAward()
        {
            return currentGameAward;
        }
        public void OnShow()
        {        
            // Each settlement event carries the task title under "availname", the same key the
            // list view's events use.
            Dictionary<string, string> eventProps = new Dictionary<string, string>();
            eventProps.Add("availname", taskData.gameDailyTaskData.title);
            EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_rewardsettlement_show",eventProps);
        }
        /// <summary>
        /// The interstitial is only considered for hide type 0, and then only if the server's ad
        /// flags enable it. The list is refreshed for every hide type while the task view exists.
        /// </summary>
        public void OnHide(int type)
        {
            if(type == 0)
            {
                if (gameServerData.ads.actual.interstitial)
                {
                    ShowMixtureAdByClient();
                }
            }
            if (tPView != null)
            {
                // Rebuilds the list from the manager's current data so rows reflect the state
                // after the claim; skipped once the task view has been destroyed.
                tPView.uListView.SetData(DailyTaskManager.GetInstance().GetTaskList());
            }
        }
        private void ShowMixtureAdByClient()
        {
            Debug.Log("展示插屏：" + TPTemplateConfig.Instance.daliyTaskInsAdId);
            // Any pending client mixture ad for the same id is cancelled first, then shown again
            // for that id.
            SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, TPTemplateConfig.Instance.daliyTaskInsAdId);
            // Only the fourth callback does real work: it reports the ad stat for this task's game
            // code and tells the lifecycle delegate the interstitial finished. The callback after
            // it only logs a refresh, and false is passed as the final argument.
            SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, TPTemplateConfig.Instance.daliyTaskInsAdId, adId => { },
                adId => { },
                null,
                adId =>
                {
                    //客户端自己插屏展示
                    TPRequestMgr<GameNet>.Instance.StatAd(taskData.gameDailyTaskData.gameCode, 1, 1);
                    lifeDelegate?.OnInsFinish();
                }, adId => { Debug.Log("刷新插屏:" + adId); }, false);

        }
        /// <summary>
        /// Tracks one event each time the double-reward ad is reported shown.
        /// </summary>
        public void onDoubleRewardAdShow()
        {
            EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_double_adfinish");
        }
        /// <summary>
        /// On success, tracks the double settlement event with the task title; on failure, tracks
        /// the error message as "reason".
        /// </summary>
        public void OnDoubleComplete(bool success, string errorMsg)
        {

            if (success)
            {
                Dictionary<string, string> eventProps = new Dictionary<string, string>();
                eventProps.Add("availname", taskData.gameDailyTaskData.title);
                //翻倍领奖成功
                EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_doublesettlement_show", eventProps);
            }
            else
            {
                Dictionary<string, string> eventProps = new Dictionary<string, string>();
                eventProps.Add("reason", errorMsg);
                EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_double_fail", eventProps);
            }


        }
        public void OnDoubleClicked()
        {
            Dictionary<string, string> eventProps = new Dictionary<string, string>();
            eventProps.Add("availname", taskData.gameDailyTaskData.title);
            EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_reward_doubleclick", eventProps);
        }

        public void OnWithdrawClicked()
        {
            // The "dailyTask" tag marks where the withdraw entrance was opened from; the balance
            // button passes "button".
            TPWithdrawEntranceView.Show("dailyTask");
        }

        public void OnSettle()
        {
        }

    }
}
