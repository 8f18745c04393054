/*
 * Renders one task row: title, progress bar and text, award icon and amount, and a button whose
 * look follows receive status and progress. SetData stores the task and the list's click callback
 * and registers the button handler once. Click forwards the task only while the red point is
 * active. The red point is on only for unreceived tasks whose completed count has reached the
 * goal, so it works as the row's claimable flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace ALRITRA {
    /// <summary>
    /// 任务列表的每一行展示
    /// </summary>
    public class TPTaskListItemView : IUListItemView
    {
        private TaskData taskData;
        private Action<object> onClickListener;
        /// <summary>
        /// Rows are reused and SetData runs repeatedly, so this keeps the click handler from being
        /// attached more than once.
        /// </summary>
        private bool isRegister;

        #region 成员
        public Text title;

        public Image imageBtn;
        public Image imageReceivedBtn;
        public Image redPoint;

        public Image imageProgressBar;
        public Text progressTip;

        public Image imageAward;
        public Text amout;

        /**赠送金币*/
        public Sprite spriteGold;
        /**赠送碎片*/
        public Sprite spritePuzzle;
        /**赠送道具*/
        public Sprite spriteProps;
        /**未完成*/
        public Sprite spriteUnfinished;
        /**可以领取*/
        public Sprite spriteCanReceive;

        #endregion

        public override void SetData(object data, Action<object> onClickListener)
        {
            // The callback is replaced on every SetData, even when data is not TaskData and the
            // row keeps its previous task.
            this.onClickListener = onClickListener;
            if (data is TaskData)
            {
                taskData = (TaskData)data;

                title.text = taskData.gameDailyTaskData.title;
                // Both operands are cast to float so that partial progress fills the bar
                // proportionally. Example: 2 of 5 gives fill 0.4 and the text "2/5".
                imageProgressBar.fillAmount = (float)taskData.completedTimes / (float)taskData.gameDailyTaskData.reachGoal;
                progressTip.text = taskData.completedTimes.ToString() + "/" + taskData.gameDailyTaskData.reachGoal.ToString();
                if (taskData.gameDailyTaskData.award != null)
                {
                    // point and optionalProps show the gold sprite with no amount text. diamond
                    // shows amount divided by 10000 with two decimals. Any other type leaves the
                    // sprite and text as they were.
                    switch (taskData.gameDailyTaskData.award.awardType)
                    {
                        case PlayAwardTypeEnum.point:
                        case PlayAwardTypeEnum.optionalProps:
                            {
                                imageAward.sprite = spriteGold;
                                amout.text = "";
                                break;
                            }
                        case PlayAwardTypeEnum.diamond:
                            {
                                imageAward.sprite = spriteGold;
                                amout.text = (taskData.gameDailyTaskData.award.amount / 10000).ToString("f2") + "元";
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
                else
                {
                    imageAward.sprite = spriteGold;
                    amout.text = "";
                }

                // Unreceived rows have three states: zero progress shows unfinished, progress at
                // or past the goal shows claimable with the red point, and partial progress shows
                // unfinished. Any other status shows the received image.
                if (taskData.receiveStatus == ALRITRA.ReceiveStatus.UnReceived)
                {
                    if (taskData.completedTimes == 0)
                    {
                        //未完成状态
                        imageBtn.gameObject.SetActive(true);
                        imageReceivedBtn.gameObject.SetActive(false);
                        redPoint.gameObject.SetActive(false);
                        imageBtn.sprite = spriteUnfinished;
                    }
                    else if (taskData.completedTimes >= taskData.gameDailyTaskData.reachGoal)
                    {
                        imageBtn.gameObject.SetActive(true);
                        imageReceivedBtn.gameObject.SetActive(false);
                        redPoint.gameObject.SetActive(true);
                        imageBtn.sprite = spriteCanReceive;
                    }
                    else
                    {
                        imageBtn.gameObject.SetActive(true);
                        imageReceivedBtn.gameObject.SetActive(false);
                        redPoint.gameObject.SetActive(false);
                        imageBtn.sprite = spriteUnfinished;
                    }
                }
                else
                {
                    //任务已经完成
                    imageBtn.gameObject.SetActive(false);
                    imageReceivedBtn.gameObject.SetActive(true);
                    redPoint.gameObject.SetActive(false);
                }

                if (!isRegister)
                {
                    //按钮事件
                    ButtonClickHelper.AddClickEvent(imageBtn.gameObject, Click);
                    isRegister = true;
                }
            }
        }

        private void Click(GameObject go)
        {
            if (onClickListener != null)
            {
                if (null != taskData)
                {
                    // IsActive is true only when the red point is enabled and active in the
                    // hierarchy, which SetData allows only for the claimable state.
                    if (redPoint.IsActive())
                    {
                        onClickListener(taskData);
                    }

                }
            }
        }
    }
}
