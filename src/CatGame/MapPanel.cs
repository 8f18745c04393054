/*
 * Shows the travel map: the unlocked cities, the rail images between them, the check-in nodes of
 * one city, and the share of that city's distance already walked. Awake collects the city items
 * and rail images once and subscribes to ClockNodeUpdate and UPCrtyName. OnLoadData rebuilds the
 * nodes when the player's current city changes and then refreshes the node states.
 * temporaryCrtyName holds the city whose nodes are shown, and IsRecord and IsRecord3 act only when
 * it matches the player's current map. UPclock creates one ClockNode per landmark id of a city and
 * then sets their states and the distance bar, and ClearListNode must run before it, or the new
 * nodes are appended to the old ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CatGame
{
    /// <summary>
    /// 地图面板
    /// </summary>
    public class MapPanel : UIPanel
    {
        public GameObject closeImage;
        public Transform ClockObj;
        public Text cityName;
        public Text journeyText;
        public Slider journeySlider;
        public Transform ScenicPanel;
        public Transform tieLinePanel;
        public Text originNameText;
        public Text destinationText;

        /// <summary>
        /// 任务的集合
        /// </summary>
        List<ClockNode> ClockList = new List<ClockNode>();
        /// <summary>
        /// 城市的集合
        /// </summary>
        List<Scenicltem> ScenicList = new List<Scenicltem>();
        /// <summary>
        /// 临时记录城市的名字
        /// </summary>
        public string temporaryCrtyName;
        /// <summary>
        /// cityID starts at 0, so the first OnLoadData builds the nodes unless the current city ID
        /// is also 0.
        /// </summary>
        int cityID;
        /// <summary>
        /// 走完每个城市需要的距离
        /// </summary>
        int distanceSum;
        /// <summary>
        /// 行走的步数
        /// </summary>
        int Pedometer;
        /// <summary>
        /// 临时存储当前等级的ID
        /// </summary>
        private int tmpSceniclID;
        /// <summary>
        /// 地图上的铁轨
        /// </summary>
        Image[] tieImgaeList;
        void Awake()
        {
            AddClick(closeImage, (go, arg1) => { Close(); });
            MessageDispacher.Instance.AddNotification(FortuneEvent.ClockNodeUpdate, IsRecord);
            MessageDispacher.Instance.AddNotification(FortuneEvent.UPCrtyName, UPCrtyName);
            GetScenic();
            InitCrtyLine();
        }

        public override void OnLoadData(params object[] args)
        {
            base.OnLoadData(args);
            int CrtyID = Game.instance.dataService.playerData.currentCityID;

            if (cityID != CrtyID)
            {
                cityID = CrtyID;
                ClearListNode();
                UPclock(Game.instance.dataService.playerData.currentMap.name);

            }
            IsRecord3();
        }
        /// <summary>
        /// 根据打卡情况，改变数值
        /// </summary>
        public void IsRecord(Notification notify)
        {
            int Count = Game.instance.dataService.playerData.GetRecordCount;
            // Nothing to mark while a city other than the current one is shown.
            if (Count > ClockList.Count || temporaryCrtyName != Game.instance.dataService.playerData.currentMap.name)
            {
                return;
            }
            // Count is the number of recorded check-ins, so this marks the node of the latest
            // record. A Count of 0 gives index -1, which List rejects with an exception.
            ClockList[Count - 1].SetRecord(false);
            SumDistance(Game.instance.dataService.playerData.currentMap.name,
                Game.instance.dataService.playerData.currentMap.level);
        }
        /// <summary>
        /// 只有点击城市才会刷新任务的状态=====================================
        /// </summary>
        public void IsRecord2(Scenic tmpScenic)
        {
            // recordCount is indexed by the city's level. Recorded nodes are marked done, the rest
            // get SetData(true), and then nodes from clockCount onward are overwritten with
            // SetData(false). For example, with 5 nodes, 2 recorded and clockCount 3, nodes 0 and
            // 1 are done, node 2 is true, and nodes 3 and 4 are false.
            int recordCount = Game.instance.dataService.playerData.recordCount[tmpScenic.level];//已经打卡次数
            int unrecordedCount = ClockList.Count - recordCount;
            //需要改变的次数
            int changeCount = Game.instance.dataService.playerData.clockCount;//打卡次数

            for (int i = 0; i < recordCount; i++)//经过循环后，已经跑完的变成金色
            {
                ClockList[i].SetRecord(i < recordCount ? false : true);
            }
            if (unrecordedCount > 0)
            {
                for (int i = recordCount; i < ClockList.Count; i++)
                {
                    ClockList[i].SetData(true);
                }//不能跑的显示为灰色
                for (int i = changeCount; i < ClockList.Count; i++)
                {
                    ClockList[i].SetData(false);
                }//显示锁
            }
        }
        /// <summary>
        /// 只在点击界面时刷新，判断第一次遛猫
        /// </summary>
        public void IsRecord3()
        {
            //已经跑完的集合的数量
            int Count = Game.instance.dataService.playerData.GetRecordCount;
            //已经能够跑的了集合数量
            int changeCount = Game.instance.dataService.playerData.clockCount;
            if (temporaryCrtyName != Game.instance.dataService.playerData.currentMap.name)
            {
                return;
            }

            // Only unrecorded nodes change: those below clockCount get true and the rest get
            // false. For example, with 2 recorded and clockCount 3, node 2 gets true and later
            // nodes get false.
            for (int i = 0; i < ClockList.Count; i++)
            {
                if (i >= Count)
                {
                    ClockList[i].SetData(i < changeCount ? true : false);
                }
            }
        }

        private void UPCrtyName(Notification notify)
        {
            string tmpCrtyName = notify.GetString("UPCrtyName");
            int tmpCrtyClick = notify.GetInt("UPCrtyClick");
            // An empty name falls back to the player's current map.
            if (string.IsNullOrEmpty(tmpCrtyName))
            {
                tmpCrtyName = Game.instance.dataService.playerData.currentMap.name;
            }
            // A different city is always rebuilt, while the same city is rebuilt only when
            // UPCrtyClick is 0.
            if (temporaryCrtyName != tmpCrtyName)
            {
                ClearListNode();
                UPclock(tmpCrtyName);
                SetScenic();
                CrtyLine2();
                temporaryCrtyName = tmpCrtyName;
                return;
            }
            if (tmpCrtyClick == 0)
            {
                ClearListNode();
                UPclock(tmpCrtyName);
                SetScenic();
                CrtyLine2();
                temporaryCrtyName = tmpCrtyName;
            }
        }
        /// <summary>
        /// 根据城市的名字获取里面的打卡点数量
        /// </summary>
        /// <param name="tmpName"></param>
        private void UPclock(string tmpName)
        {
            temporaryCrtyName = tmpName;
            //地图的表格
            Map tmpMap = Game.instance.gameConfig.GetConfig<Map>();
            //根据打卡点发出信号
            Scenic tmpScenic = tmpMap.map.Find(p => p.place == tmpName);//tmpScenic.landmarks   打卡点下标
            // One node is created per id in the comma-separated list, in list order, so node i
            // matches landmark i.
            string[] strings = tmpScenic.landmarks.Split(',');
            foreach (var item in strings)
            {
                //获取打卡配置表
                Landmark tmpLandmark = tmpMap.landmark.Find(p => p.id == int.Parse(item));

                GameObject tmpGo = Manager<ResManager>.Instance.LoadPrefab("Map/ClockNode");
                tmpGo.transform.SetParent(ClockObj);
                tmpGo.transform.localScale = Vector3.one;

                ClockList.Add(tmpGo.GetComponent<ClockNode>());
            }
            // GetSubsectionDistance receives the same id list to compute this city's total before
            // the walked share is shown.
            IsRecord2(tmpScenic);
            GetSubsectionDistance(tmpMap, tmpScenic, strings);
        }

        void ClearListNode()
        {
            foreach (ClockNode item in ClockList)
            {
                Destroy(item.gameObject);
            }
            ClockList.Clear();
        }
        /// <summary>
        /// 获取所有城市，需要解锁后才能使用。
        /// </summary>
        void GetScenic()
        {
            // Children without a Scenicltem are skipped, so ScenicList follows the order of the
            // matching children. Every button starts disabled until SetScenic enables it.
            for (int i = 0; i < ScenicPanel.childCount; i++)
            {
                Scenicltem tmpScenic = ScenicPanel.GetChild(i).GetComponent<Scenicltem>();
                if (tmpScenic)
                {
                    tmpScenic.thisBtn.enabled = false;
                    ScenicList.Add(tmpScenic);
                }
            }
            SetScenic();
        }
        /// <summary>
        /// 根据显示的城市等级ID  设置该城市解锁的情况
        /// </summary>
        void SetScenic()
        {
            int CrtyID = Game.instance.dataService.playerData.currentCityID;
            var tmpMap = Game.instance.gameConfig.GetConfig<Map>();
            foreach (var item in tmpMap.map)
            {
                // A level-1 city is never enabled here. Any other city is enabled when its level
                // is at most currentCityID, and the item is found by matching its displayed name
                // text to the config place.
                if (item.level != 1 && item.level <= CrtyID)//城市等级
                {
                    Scenicltem sceniclItem = ScenicList.Find(p => p.SceniclName.text == item.place);
                    if (sceniclItem)
                    {
                        sceniclItem.thisBtn.enabled = true;
                    }
                }
            }
            SetCrtyData();
        }

        void GetDistance()
        {
            var tmpMap = Game.instance.gameConfig.GetConfig<Map>();
            foreach (var item in tmpMap.map)
            {//map为MapCofig配置表中的城市项
                string[] strings = item.landmarks.Split(',');
                for (int j = 0; j < strings.Length; j++)
                {//lankmarks为维护的打卡点集合
                    string tmpString = strings[j];
                    Landmark tmpLandmark = tmpMap.landmark.Find(p => p.id == int.Parse(tmpString));
                    if (tmpLandmark != null)
                    {
                        distanceSum += int.Parse(tmpLandmark.distance);
                    }
                }
            }
        }

        void GetSubsectionDistance(Map tmpMap, Scenic tmpScenic, string[] tmpLandmarks = null)//tmpLandmarks 打卡点的数量
        {
            // distanceSum is reset and then becomes the total of this city's landmark distances,
            // the denominator in SetDistance. Ids without a landmark add nothing; for example,
            // distances 100, 200 and 300 give 600.
            distanceSum = 0;
            foreach (var item in tmpLandmarks)
            {
                Landmark tmpLandmark = tmpMap.landmark.Find(p => p.id == int.Parse(item));
                if (tmpLandmark != null)
                {
                    distanceSum += int.Parse(tmpLandmark.distance);
                }
            }
            // City level 2 corresponds to ScenicList index 0, so the level minus 2 gives the
            // origin item.
            CrtyName(tmpScenic.level - 2);
            SumDistance(tmpScenic.place, tmpScenic.level);
        }
        /// <summary>
        /// 城市名字
        /// </summary>
        /// <param name="tmpID"></param>
        void CrtyName(int tmpID)
        {
            if (ScenicList.Count <= 0)
            {
                return;
            }
            originNameText.text = ScenicList[tmpID].SceniclName.text;
            // The next item is the destination. For the last item, a fixed end-of-route text is
            // shown instead.
            destinationText.text = tmpID + 1 < ScenicList.Count ? ScenicList[tmpID + 1].SceniclName.text : "已到终点";
        }

        void SetDistance(float move)
        {
            //走的距离/需要的距离
            float moveVlau = move / distanceSum;
            journeySlider.value = moveVlau;
            moveVlau *= 100f;
            journeyText.text = moveVlau.ToString("f2") + "%";
        }
        /// <summary>
        /// 铁轨的生成
        /// </summary>
        void CrtyLine()
        {
            int ScenicID = (Game.instance.dataService.playerData.currentCityID) - 2;
            if (ScenicID < 0 && tmpSceniclID == ScenicID)
            {
                return;
            }
            for (int i = tmpSceniclID; i < ScenicID; i++)
            {
                GameObject GO = Manager<ResManager>.Instance.LoadPrefab("Map/line");
                Vector3 position = ScenicList[i].transform.position;
                Vector3 nextPosition = ScenicList[i + 1].transform.position;
                GO.transform.parent = tieLinePanel;
                GO.transform.position = position;
                GO.GetComponent<RectTransform>().sizeDelta = new Vector2(8, Vector3.Distance(position, nextPosition));
                double cosAngleChange = Mathf.Atan2(position.y - nextPosition.y, position.x - nextPosition.x) * 180 / 3.141593f;
                GO.transform.rotation = Quaternion.Euler(0, 0, (float)cosAngleChange + 270);
            }
            tmpSceniclID = ScenicID;
        }

        void InitCrtyLine()
        {
            tieImgaeList = tieLinePanel.GetComponentsInChildren<Image>();
            CrtyLine2();
        }

        void CrtyLine2()
        {
            // Rail image i is shown when i is at most currentCityID minus 3. For example,
            // currentCityID 5 gives 2, so images 0 to 2 are shown and the rest are hidden.
            int ScenicID = (Game.instance.dataService.playerData.currentCityID) - 3;
            for (int i = 0; i < tieImgaeList.Length; i++)
            {
                tieImgaeList[i].enabled = i > ScenicID ? false : true;
            }
        }

        void SetCrtyData()
        {
            // The current city's item gets SetData(true) and earlier items get SetData(false).
            // Later items are left as they are.
            int CurrentCityID = (Game.instance.dataService.playerData.currentCityID) - 2;
            for (int i = 0; i < ScenicList.Count; i++)
            {
                if (i == CurrentCityID)
                {
                    ScenicList[i].SetData(true);
                }
                else if (i < CurrentCityID)
                {
                    ScenicList[i].SetData(false);
                }
            }
        }

        void SumDistance(string CrtyName, int CrtyID)
        {
            // Sums the distances of the first recordCount landmarks for the given level, the ones
            // already checked in, and shows that sum against distanceSum. For example, 2 records
            // with distances 100, 200 and 300 give 300 of 600, or 50%.
            Pedometer = 0;
            var tmpMap = Game.instance.gameConfig.GetConfig<Map>();
            Scenic tmpScenic = tmpMap.map.Find(p => p.place == CrtyName);//tmpScenic.landmarks   打卡点下标
            string[] strings = tmpScenic.landmarks.Split(',');
            int recordcount = Game.instance.dataService.playerData.recordCount[CrtyID];

            for (int i = 0; i < strings.Length; i++)
            {
                if (i >= recordcount)
                {
                    continue;
                }

                Landmark tmpLandmark = tmpMap.landmark.Find(p => p.id == int.Parse(strings[i]));
                if (tmpLandmark != null)
                {
                    Pedometer += int.Parse(tmpLandmark.distance);
                }
            }
            SetDistance(Pedometer);
        }
    }
}
