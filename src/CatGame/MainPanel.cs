/*
 * Runs the home screen. Buttons open other panels or send a buy event, a counter and a cool-down
 * bar show purchases, and a cat walks toward the next check-in point. Start hooks handlers onto
 * the message dispatcher, loads the scenic image and resumes a walk, while OnLoad binds the clicks
 * and sets the counters. The walk state is shared through the static catItem and catObj and
 * through moveDis. StartCatWalk picks the cat, StepGauge sets the remaining distance and registers
 * Pedometer on the Timer, and Pedometer counts moveDis down to 0, at which point check-in becomes
 * possible. moveDis is negative before any walk, positive during one, and 0 once it has finished.
 */
using System.Collections;
using System.Collections.Generic;
using ALRITRA;
using UnityEngine;
using UnityEngine.UI;

namespace CatGame
{
    /// <summary>
    /// 主页
    /// </summary>
    public class MainPanel : UIPanel
    {
        public GameObject btnPurchase;

        public GameObject btnGuide;

        public GameObject btnMap;

        public GameObject btnTask;

        public GameObject btnRed;

        public GameObject btnCash;

        public GameObject btnStrategy;

        public GameObject btnSignIn;

        public GameObject btnHeadPortraits;

        public Slider BuyCatProgress;

        [SerializeField]
        private Text countText;

        [SerializeField]
        private Image imageMask;

        public Image imageScenic;

        public Image headPortraits;
        public Text textSignIn;

        /// <summary>
        /// 这里是不可以这样这样的 可以设置一个静态的猫猫类
        /// 把他限制为单例模式  让零食区和展览公话脚本获取
        /// </summary>
        public static ItemBox catItem;

        /// <summary>
        /// 这里不可以这样做 展览区用来显示猫猫图片的脚本
        /// 静态后 两个脚本能同时改变一份代码
        /// </summary>
        public static catAnimation catObj;

        private int BuyCatCount;

        /// <summary>
        /// The running fill of BuyCatProgress, stopped before a new one starts.
        /// </summary>
        private Coroutine coolDownBar;

        /// <summary>
        /// 猫猫的速度
        /// </summary>
        public float catSpeed = 1.2f;

        /// <summary>
        /// 走完全程的，的固定距离
        /// </summary>
        public float moveDis = -1f;

        /// <summary>
        /// 猫速度的倍数
        /// </summary>
        public int setCatSpeed = 1;

        void Start()
        {
            // catObj must be set before the StartCatWalk call at the end of Start, because that
            // call shows it and calls SetCatImage on it.
            catObj = GetComponentInChildren<catAnimation>();//展览区公用这一个脚本 让变量等于获得到的组件
            Game.instance.gridMgr.InIt(transform.Find("Panel"));
            Game.instance.gridMgr.Refresh();
            // This handler turns ShowTips notifications, such as those sent by the identity check,
            // into the ShowTips UI.
            MessageDispacher.Instance.AddNotification(FortuneEvent.ShowTips, ShowTips);
            MessageDispacher.Instance.AddNotification(FortuneEvent.itmeChange, ItmeChange2);
            MessageDispacher.Instance.AddNotification(FortuneEvent.SpliceCountChange, SpliceCountChange);
            MessageDispacher.Instance.AddNotification(FortuneEvent.MaxUpgrade, MaxUpgrade);
            MessageDispacher.Instance.AddNotification(FortuneEvent.MainPanelUpadte, LoadPlayerScenic);
            MessageDispacher.Instance.AddNotification(FortuneEvent.StepGauge, StepGauge);
            MessageDispacher.Instance.AddNotification(FortuneEvent.StartCatWalk, StartCatWalk);
            MessageDispacher.Instance.AddNotification(FortuneEvent.SetCatSpeed, SetCatSpeed);
            MessageDispacher.Instance.AddNotification(FortuneEvent.HeadPortraitsUpdata, HeadPortraitsUpdata);
            // Passing null makes StartCatWalk skip choosing a cat and resume with the saved
            // exhibitionCat, if there is one.
            LoadPlayerScenic(null);
            StartCatWalk(null);
        }

        private void HeadPortraitsUpdata(Notification notify)
        {
            headPortraits.sprite = notify.GetItem("sprite") as Sprite;
        }

        public override void OnLoad()
        {
            base.OnLoad();
            AddClick(btnPurchase, (go, ob) =>
            {
                Notification notifications = new Notification(FortuneEvent.buy);
                notifications.Send();
            });
            AddClick(btnGuide, (go, ob) =>
            {
                Manager<UIManager>.Instance.OpenUI(EnumUI.GuidePanel);

            });
            AddClick(btnMap, (go, ob) =>
            {
                Manager<UIManager>.Instance.OpenUI(EnumUI.MapPanel);

            });
            AddClick(btnSignIn, (go, ob) =>
            {
                // Check-in opens only when moveDis is exactly 0, after Pedometer has finished a
                // walk. Before a walk (negative) or during one (positive), the click does nothing.
                if (moveDis != 0f)
                {
                    return;
                }
                Manager<UIManager>.Instance.OpenUI(EnumUI.SignInPanel);

            });
            AddClick(btnStrategy, (go, ob) =>
            {
                Manager<UIManager>.Instance.OpenUI(EnumUI.StrategyPanel);

            });
            AddClick(btnHeadPortraits, (go, ob) =>
            {
                Manager<UIManager>.Instance.OpenUI(EnumUI.HeadPortraitsPanel, headPortraits.sprite);
            });
            countText.text = Game.instance.dataService.playerData.count + "/20";
            BuyCatProgress.value = 0;
            // The bar starts empty, and a fill starts only when the count is 0 or less.
            if (Game.instance.dataService.playerData.count <= 0)
            {
                // The handle is kept so that ItmeChange2 can stop this fill before starting
                // another.
                coolDownBar = StartCoroutine(CoolDown2(Time.time - Game.instance.dataService.coolDownTime));
            }

            if (Game.instance.dataService.playerData.CAIS != 1)
            {
                // This panel is reopened on every load until CAISPanel has stored CAIS as 1.
                Manager<UIManager>.Instance.OpenUI(EnumUI.CAISPanel);//打开实名认证
            }
            UpdateImageMask();

        }

        private void MaxUpgrade(Notification notify)
        {
            var entity = notify.GetItem("UnlockEntity") as Entity;
            Manager<UIManager>.Instance.OpenUI(EnumUI.UnlockPanel, entity);
            Game.instance.soundMgr.PlayEffectSound(Manager<ResManager>.Instance.LoadAudio("music/首次合成高等级猫"));
            UpdateImageMask();
        }

        private void UpdateImageMask()
        {
            var tmpStore = Game.instance.gameConfig.GetConfig<Store>();
            // The mask uses the store entry at the player's level minus the configured Margin,
            // raised to at least 1. For example, level 5 with Margin 2 shows the level-3 cat, and
            // level 2 with Margin 2 gives 0, which is raised to 1.
            int level = Game.instance.dataService.level - Game.instance.gameConfig.Margin;
            if (level < 1)
            {
                level = 1;
            }
            Entity tmpEntity = tmpStore.storeConfigs.Find(p => p.level == level);
            imageMask.sprite = Manager<ResManager>.Instance.LoadSprite("cat/" + tmpEntity.icon);
        }

        private void SpliceCountChange(Notification notify)
        {
        }

        private void ItmeChange(Notification notify)
        {
            int count = notify.GetInt("count");
            float coolDownTime = notify.GetFloat("coolDownTime");

            coolDownTime = Time.time - coolDownTime;
            Debug.Log(coolDownTime);
            countText.text = count.ToString();
            Debug.Log("改变了");
            if (count <= 0)
            {
                StartCoroutine(CoolDown(coolDownTime));
            }
            else
            {
                imageMask.enabled = true;
            }

        }
        private void ItmeChange2(Notification notify)
        {
            int count = notify.GetInt("count");
            float coolDownTime = notify.GetFloat("coolDownTime");

            coolDownTime = Time.time - coolDownTime;
            countText.text = count.ToString() + "/20";
            // Below the configured maximum, any running fill is stopped and a fresh one replaces
            // it. At or above the maximum, only the mask is shown.
            if (count < Game.instance.gameConfig.MaxFrequency)
            {
                if (coolDownBar != null)
                {
                    StopCoroutine(coolDownBar);
                }
                coolDownBar = StartCoroutine(CoolDown2(coolDownTime));
            }
            else
            {
                imageMask.enabled = true;
            }

        }
        IEnumerator CoolDown(float startime)
        {
            imageMask.enabled = true;
            for (float interval = startime, total = Game.instance.gameConfig.BuyInterval; interval <= total; interval += Time.deltaTime)
            {
                imageMask.fillAmount = (interval) / total;
                yield return 0;
            }
            imageMask.enabled = true;
            yield return 0;
        }

        IEnumerator CoolDown2(float startime)
        {
            float total = Game.instance.gameConfig.BuyInterval;
            BuyCatProgress.value = 0;
            // The value advances by frame time, so the bar fills over BuyInterval seconds; with an
            // interval of 5, it reads 0.5 after about 2.5 seconds. It is set to 1 afterwards
            // because the last step can stop just short.
            for (float tmpValue = 0; tmpValue <= total; tmpValue += Time.deltaTime)
            {
                BuyCatProgress.value = tmpValue / total;
                yield return 0;
            }
            BuyCatProgress.value = 1f;
            yield return 0;
        }

        private void ShowTips(Notification notify)
        {
            string tips = notify.GetString("Tips");
            Manager<UIManager>.Instance.OpenUI(EnumUI.ShowTips, tips);
        }

        private void LoadPlayerScenic(Notification notify)
        {
            EntityMap tmpMap = Game.instance.dataService.playerData.currentMap;
            foreach (var item in tmpMap.landmark)
            {
                print(item.placeName + " 主UI 读图" + item.icon);
            }
            // Only the first landmark's icon is shown, loaded from Resources under Texture/. An
            // empty landmark list throws here.
            imageScenic.sprite = Resources.Load<Sprite>("Texture/" + tmpMap.landmark[0].icon);
        }

        private void StartCatWalk(Notification notify)
        {
            // If a different cat arrives while another is out, the previous cat is flagged off and
            // sent back to its origin. The same cat sent again changes nothing.
            if (catItem != null && notify != null)
            {
                //走路的过程中获取到了新的猫猫，之前的猫猫回到原位
                ItemBox newCat = notify.GetItem("CatData") as ItemBox;
                if (catItem == newCat)
                {
                    return;
                }
                catItem.catCondition = false;
                catItem.ReturnToTheOrigin();
            }
            if (notify != null)
            {
                Game.instance.soundMgr.PlayEffectSound(Manager<ResManager>.Instance.LoadAudio("music/将猫拖上景点旅游时"));
                // The chosen cat's entity becomes exhibitionCat, which later calls with a null
                // notify fall back on.
                catItem = notify.GetItem("CatData") as ItemBox;//这个猫猫是显示的猫猫   新换了一头猫猫
                Game.instance.dataService.playerData.exhibitionCat = catItem.entity;
            }
            if (Game.instance.dataService.playerData.exhibitionCat == null)
            {
                return;
            }
            catObj.gameObject.SetActive(true);
            catObj.SetCatImage();

            // Only a negative moveDis (no walk yet) goes on to StepGauge. With 0 or a positive
            // distance the method returns after showing the cat, so a walk in progress continues
            // with the new catItem's speed.
            if (moveDis < 0)
            {
                MonoBehaviour.print("第一次遛猫");
            }
            else
            {
                MonoBehaviour.print("已经跑完");
                return;
            }
            StepGauge(null);
        }

        private void StepGauge(Notification notify)
        {//遛猫后会推送，需要计算剩余步数的消息

            EntityMap tmpMap = Game.instance.dataService.playerData.currentMap;
            //打卡所需要走的距离
            if (moveDis <= 0)
            {
                // The distance is set only when none is left. Once every landmark is recorded, the
                // last landmark's distance is reused; otherwise the next unrecorded one is used.
                // For example, with 3 landmarks and 1 record, landmark[1] is used.
                if (Game.instance.dataService.playerData.GetRecordCount >= tmpMap.landmark.Count)
                {
                    moveDis = float.Parse(tmpMap.landmark[Game.instance.dataService.playerData.GetRecordCount - 1].distance);
                }
                else
                {
                    moveDis = float.Parse(tmpMap.landmark[Game.instance.dataService.playerData.GetRecordCount].distance);
                }
            }
            textSignIn.text = "还有 " + moveDis.ToString("f1") + " 米";

            Timer.instance.RegisterAction(Pedometer, 1, true);
        }

        private void Pedometer()//计步器
        {
            if (catItem == null)
            {
                return;
            }
            // Each tick removes the cat's speed times the multiplier. For example, speed 1.5 with
            // multiplier 2 removes 3, so 10 metres left becomes 7.
            float distance = catItem.entity.speed * setCatSpeed;
            moveDis -= distance;
            textSignIn.text = "还有 " + moveDis.ToString("f1") + " 米";
            // At 0 or below, the action is removed from the Timer and moveDis is set to exactly 0,
            // which enables check-in. clockCount then rises by one and UPCrtyName is sent, and
            // MapPanel handles it by refreshing its city view.
            if (moveDis <= 0f)
            {
                Timer.instance.RemoveAction(Pedometer);
                textSignIn.text = "可以打卡";
                Game.instance.soundMgr.PlayEffectSound(Manager<ResManager>.Instance.LoadAudio("music/达成打卡条件时"));
                moveDis = 0;
                Game.instance.dataService.playerData.clockCount++;//达到猫猫下一个打卡点的条件了
                Notification notify = new Notification(FortuneEvent.UPCrtyName);
                notify.Send();
            }
        }

        private void SetCatSpeed(Notification notify)
        {
            setCatSpeed = notify.GetInt("SetCatSpeed");
            // The multiplier is stored even when no distance is left, so the next walk uses it.
            if (moveDis <= 0)
            {
                MonoBehaviour.print("已经跑完！！");
                return;
            }            
            MonoBehaviour.print("猫速度 加成系数 setCatSpeed  " + setCatSpeed);
            StepGauge(null);

        }
    }
}
