/*
 * Runs the current map's quiz one question at a time. OnLoadData resumes at the first question not
 * yet marked complete. SetStrategy fills in the question, places the right answer on one of the
 * two buttons at random, and records that button in correctGameObject. Both buttons share OnClick,
 * which marks the question complete and saves player data whatever the answer, then advances the
 * index, shows a tip and updates the progress bar.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CatGame
{
    public class StrategyPanel : UIPanel
    {
        public GameObject btnClose;
        public Text TextSubtitle;
        public Text topicText;
        public Scrollbar scrollbar;
        public GameObject btnCorrect;
        public GameObject btnMistake;
        public Text correctText;
        public Text mistakeText;
        /// <summary>
        /// Overwritten by each SetStrategy call with the button that shows the right answer.
        /// </summary>
        public GameObject correctGameObject;

        private List<StrategyItem> sceneryItemList;
        StrategyItem CurrentStrategy;
        int currentIndex;//当前数
        /// <summary>
        /// Number of questions on the current map; SetStrategy reads it for the subtitle, so it
        /// must be set first.
        /// </summary>
        int count;
        // Use this for initialization
        void Awake()
        {


            AddClick(btnClose, (go, item) =>
            {
                Close();
            });
            AddClick(btnCorrect, OnClick);
            AddClick(btnMistake, OnClick);
        }

        private void OnClick(GameObject go, object arg1)
        {
            // Once every question is done, clicks only show a tip and change nothing.
            if (currentIndex >= count)
            {
                Notification tips = new Notification(FortuneEvent.ShowTips);
                tips.SetString("Tips", "完成答题！！！！！");
                tips.Send();
                return;
            }

            //标记完成
            Game.instance.dataService.playerData.currentMap.strategyList[currentIndex].isComplete = true;
            Utility.Save(Game.instance.dataService.playerData, "PlayerData");
            currentIndex++;
            // correctGameObject was set by the last SetStrategy, so this tests whether the clicked
            // button held the right answer.
            if (go == correctGameObject)//选对
            {
                if (currentIndex < count)
                {
                    Notification tips = new Notification(FortuneEvent.ShowTips);
                    tips.SetString("Tips", "恭喜答对了");
                    tips.Send();
                    //播放答题成功
                    Game.instance.soundMgr.PlayEffectSound(Manager<ResManager>.Instance.LoadAudio("music/攻略下一题音效"), false);
                    //进度下一题
                    CurrentStrategy = SetStrategy(currentIndex);
                  
                }
                else
                {
                    Notification tips = new Notification(FortuneEvent.ShowTips);
                    tips.SetString("Tips", "全部通过啦！！！！！");
                    tips.Send();
                }
                //本地进度
               
                scrollbar.size = (float)currentIndex / count;
            }
            else
            {
                Notification tips = new Notification(FortuneEvent.ShowTips);
                tips.SetString("Tips", "答错咯！！！！！");
                tips.Send();
                //进度下一题
                if(currentIndex < count)
                CurrentStrategy = SetStrategy(currentIndex);
                // Float division gives the share answered: 3 of 5 answered sets the bar to 0.6.
                scrollbar.size = (float)currentIndex / count;
            }


        }

        public override void OnLoadData(object[] args)
        {
            EntityMap map = Game.instance.dataService.playerData.currentMap;
            currentIndex = 0;
            // Counts the leading completed questions and stops at the first incomplete one, so
            // flags true, true, false, true resume at index 2.
            for (int i = 0; i < map.strategyList.Count; i++)
            {
                if (!map.strategyList[i].isComplete)
                    break;
                currentIndex++;
            }

            count = map.strategyList.Count;

            //小于题目数量未全部完成任务
            if (currentIndex < count)
            {
                CurrentStrategy = SetStrategy(currentIndex);
            }
            else//任务完成
            {
                // With everything finished, the first question is shown for display, and the
                // subtitle SetStrategy wrote is then overwritten with count/count, for example
                // 5/5.
                CurrentStrategy = SetStrategy(0);
                Notification tips = new Notification(FortuneEvent.ShowTips);
                tips.SetString("Tips", "完成答题已经全部通过！！");
                tips.Send();
                TextSubtitle.text = $"第{currentIndex.ToString()}/{count.ToString()}题";
            }
//本地进度
           
            scrollbar.size = (float)currentIndex / count;
        }
        /// <summary>
        /// 数据更新
        /// </summary>
        /// <param name="index"></param>
        private StrategyItem SetStrategy(int index)
        {
            StrategyItem item = Game.instance.dataService.playerData.currentMap.strategyList[index];
            // The shown number is one-based: index 0 appears as 1.
            topicText.text = (index + 1).ToString() + "、" + item.problems;
            // Random.Range with ints excludes 2, so this picks 0 or 1 with equal chance; on 1 the
            // right answer sits on btnCorrect, otherwise on btnMistake.
            if (Random.Range(0, 2) == 1)
            {
                correctText.text = item.correct;
                mistakeText.text = item.mistake;
                correctGameObject = btnCorrect;
            }
            else
            {
                correctText.text = item.mistake;
                mistakeText.text = item.correct;
                correctGameObject = btnMistake;
            }
            TextSubtitle.text = $"第{(index + 1).ToString()}/{count.ToString()}题";
            return item;
        }
    }
}
