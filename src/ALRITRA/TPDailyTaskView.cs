/*
 * Daily task list view. Triggered creates the view through the canvas if needed and calls Show,
 * which fades it in, lifts particle renderers above the parent canvas, shows the loading state and
 * requests data from DailyTaskManager. TaskDataImp handles the response through the singleton
 * Instance, switching between the list, empty and fail panels, wiring item clicks and tracking
 * events. A click on a claimable row sets isRequesting and calls ShowSettleView. ShowSettleView
 * fetches the award. On success it adds the amount to the global coin total, opens the settlement
 * view, marks the task received and refreshes the list. A "1008" code reloads the list instead.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Solrifen;
using Solrifen.Unity;
using UnityEngine.UI;

namespace ALRITRA
{
    /// <summary>
    /// 每日任务V2版本
    /// </summary>
    public class TPDailyTaskView : TPView<TPDailyTaskView>
    {

        /// <summary>
        /// 界面
        /// </summary>
        public IUListView uListView;

        public GameObject loadingView;

        public GameObject failView;

        public GameObject emptyView;

        public GameObject closeBtn;

        public CanvasGroup canvasGroup;

        private TPDailyTaskDelegate lifeDelegate = null;

        /// <summary>
        /// Blocks a second claim while an award fetch is pending. The item click sets it, and the
        /// fetch callback clears it whatever the result.
        /// </summary>
        private bool isRequesting = false;

        void Start()
        {

            ButtonClickHelper.AddClickEvent(closeBtn, OnCloseClcked);
            uListView.gameObject.SetActive(false);
            loadingView.SetActive(false);
            failView.SetActive(false);


        }

        /// <summary>
        /// Example: if the parent canvas has sortingOrder 5, every child particle renderer gets 6
        /// and draws above it. The parent must carry a Canvas component.
        /// </summary>
        private void SortingOrder()
        {
            GameObject mixtureCanvas = transform.parent.GetComponent<Canvas>().gameObject;
            int sortOrder = mixtureCanvas.GetComponent<Canvas>().sortingOrder;
            var particleSystems = transform.GetComponentsInChildren<ParticleSystem>();
            foreach (var particleSystem in particleSystems)
            {
                particleSystem.GetComponent<Renderer>().sortingOrder = sortOrder + 1;
            }
        }

        /// <summary>
        /// The delegate stored here is the one that later callbacks and the settlement data use,
        /// and each Show replaces it. Alpha is reset to 0 and then tweened to 1 over 0.3 seconds.
        /// </summary>
        private void Show(TPDailyTaskDelegate lifeDelegate)
        {
            this.lifeDelegate = lifeDelegate;
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1, 0.3f);
            SortingOrder();
            uListView.gameObject.SetActive(false);
            failView.SetActive(false);
            loadingView.SetActive(true);
            emptyView.SetActive(false);
            // isUpdate false means a successful load shows no refresh toast.
            DailyTaskManager.GetInstance().RequestData(new TaskDataImp(false));
        }

        /// <summary>
        /// Callbacks reach the view through TPView&lt;TPDailyTaskView&gt;.Instance, not a captured
        /// reference, so they act on whichever instance is current when the response arrives.
        /// </summary>
        private class TaskDataImp : TaskDataCallback
        {
            private bool isUpdate;

            public TaskDataImp(bool isUpdate)
            {
                this.isUpdate = isUpdate;
            }

            public void OnFailure(string msg)
            {
                TPView<TPDailyTaskView>.Instance.uListView.gameObject.SetActive(false);
                TPView<TPDailyTaskView>.Instance.failView.SetActive(true);
                TPView<TPDailyTaskView>.Instance.loadingView.SetActive(false);
                TPView<TPDailyTaskView>.Instance.emptyView.SetActive(false);
                // Every failure is reported to the delegate as NetErr, whatever the message.
                TPView<TPDailyTaskView>.Instance.lifeDelegate?.OnFailed(TPRedDismissReason.NetErr);
                Dictionary<string, string> eventProps = new Dictionary<string, string>();
                eventProps.Add("reason", msg);
                EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_list_showfail", eventProps);
            }

            public void OnSuccess()
            {
                if (isUpdate)
                {
                    //客户端提示：更新了
                    TPToastView.Show("迎来新的一天~今日任务已刷新！");
                }
                // The empty case still activates the list object alongside the empty panel and
                // reports OnShow, but sets no click listener or list data.
                if (DailyTaskManager.GetInstance().IsEmpty())
                {
                    //客户端提示
                    TPView<TPDailyTaskView>.Instance.uListView.gameObject.SetActive(true);
                    TPView<TPDailyTaskView>.Instance.failView.SetActive(false);
                    TPView<TPDailyTaskView>.Instance.loadingView.SetActive(false);
                    TPView<TPDailyTaskView>.Instance.emptyView.SetActive(true);
                    TPView<TPDailyTaskView>.Instance.lifeDelegate?.OnShow();

                }
                else
                {
                    TPView<TPDailyTaskView>.Instance.lifeDelegate?.OnShow();
                    TPView<TPDailyTaskView>.Instance.uListView.gameObject.SetActive(true);
                    TPView<TPDailyTaskView>.Instance.failView.SetActive(false);
                    TPView<TPDailyTaskView>.Instance.loadingView.SetActive(false);
                    TPView<TPDailyTaskView>.Instance.emptyView.SetActive(false);
                    TPView<TPDailyTaskView>.Instance.uListView.SetOnClickListener((object taskData) =>
                    {
                        // Only TaskData payloads are acted on, and clicks are dropped while a
                        // fetch is pending. The loading view stays up until the fetch callback
                        // hides it.
                        if (taskData is TaskData)
                        {
                            //领取
                            if (TPView<TPDailyTaskView>.Instance.isRequesting)
                            {
                                return;
                            }
                            else
                            {
                                TPView<TPDailyTaskView>.Instance.loadingView.SetActive(true);
                                TPView<TPDailyTaskView>.Instance.isRequesting = true;
                                Dictionary<string, string> eventProps = new Dictionary<string, string>();
                                eventProps.Add("availname", ((TaskData)taskData).gameDailyTaskData.title);
                                EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_list_getclick", eventProps);
                                TPView<TPDailyTaskView>.Instance.ShowSettleView((TaskData)taskData);
                            }
                        }
                    });
                    TPView<TPDailyTaskView>.Instance.uListView.SetData(DailyTaskManager.GetInstance().GetTaskList());
                }
                EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_list_show");
                // Runs in both branches: one availableshow event per claimable task, after the
                // list-show event.
                foreach (TaskData taskData in DailyTaskManager.GetInstance().GETCanReceive())
                {
                    Dictionary<string, string> eventProps = new Dictionary<string, string>();
                    eventProps.Add("availname", taskData.gameDailyTaskData.title);
                    EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_list_availableshow", eventProps);
                }
            }
        }

        public static void Triggered(TPDailyTaskDelegate lifeDelegate)
        {
            // AddView is only reached when the canvas instance exists. If the view still has no
            // instance afterwards, the null-conditional call skips Show.
            if (Instance == null)
            {
                TPView<TPCanvas>.Instance?.AddView<TPDailyTaskView>(false);
            }
            Instance?.Show(lifeDelegate);
        }

        /// <summary>
        /// Reports DeveloperClose to the delegate before the view is removed.
        /// </summary>
        private void OnCloseClcked(GameObject obj)
        {
            //客户端提示
            TPView<TPDailyTaskView>.Instance.lifeDelegate?.OnDestory(TPRedDismissReason.DeveloperClose);
            RemoveFromSuperView();
        }

        private void ShowSettleView(TaskData taskData)
        {
            string gameCode = taskData.gameDailyTaskData.gameCode;
            GameServerRequestExtends gameServerRequestExtends = new GameServerRequestExtends();
            // The task's preAwardId travels with the request as an extension field.
            gameServerRequestExtends.preAwardId = taskData.gameDailyTaskData.preAwardId;
            TPRequestMgr<GameNet>.Instance.FetchGameAward(gameCode, (success, code, errMsg, gameServerData) =>
            {
                // The request flag and loading view are reset before branching, so failures also
                // re-enable claiming; the loading view only while the view still exists.
                isRequesting = false;
                // Unity's overloaded equality makes this false once the view object is destroyed,
                // so destroyed views skip the UI steps.
                if (this != null)
                {
                    loadingView.SetActive(false);
                }
                if (success && gameServerData != null)
                {
                    // Only the first award is used. A successful response with null or empty
                    // awards falls through to the failure handling below.
                    if (gameServerData.awards?.Count > 0)
                    {
                        GameAward gameAward = gameServerData.awards[0];
                        // The local coin total grows before the settlement view opens. The balance
                        // text only changes if EVENT_BALANCE_COIN_CHANGED is dispatched.
                        TPGlobalData.coinAmount += gameAward.amount;
                        TPRedSettleView.Show(new TPDailyTaskSettleImp(this, taskData, gameServerData, gameAward, lifeDelegate));
                        TPView<TPDailyTaskView>.Instance.lifeDelegate?.OnOpen(gameCode);
                        // Marks the task received in the manager before the list is re-read, so
                        // the refreshed rows show its new state.
                        DailyTaskManager.GetInstance().GoReceive(gameCode);
                        if (TPView<TPDailyTaskView>.Instance != null)
                        {
                            TPView<TPDailyTaskView>.Instance.uListView.SetData(DailyTaskManager.GetInstance().GetTaskList());
                        }
                        return;
                    }
                }
                if (this != null)
                {
                    // For code "1008" the view returns to loading and re-requests with isUpdate
                    // true, so success shows the new-day toast; other codes only show a retry
                    // toast. Both track the fail event with errMsg, and the whole block is skipped
                    // if the view is destroyed.
                    if ("1008".Equals(code))
                    {
                        uListView.gameObject.SetActive(false);
                        failView.SetActive(false);
                        loadingView.SetActive(true);
                        emptyView.SetActive(false);
                        DailyTaskManager.GetInstance().RequestData(new TaskDataImp(true));
                        TPToastView.Show("任务过期,即将刷新");
                    }
                    else
                    {
                        TPToastView.Show("网络开小差，请稍后重试～");
                    }
                    Dictionary<string, string> eventProps = new Dictionary<string, string>();
                    eventProps.Add("reason", errMsg);
                    EventTrackCategory.Track(SdkMgr.EventTracker, "dailytask_rewardget_fail", eventProps);
                }
            }, gameServerRequestExtends);
        }

    }
}
