/*
 * Loads the saved player record, or builds a starting one, and keeps it as the shared game state.
 * It then registers notification handlers for buying, merging, discarding, moving cats, check-in
 * records and user info, and saves after each change. A repeating timer refills the purchase count
 * up to MaxFrequency. The constructor reads Game.instance.gameConfig and storeService, so those
 * must exist before a DataService is created.
 */
using System;
using System.Collections.Generic;
using ALRITRA;
using UnityEngine;

namespace CatGame
{
	public class DataService
	{
		PlayerData _playerData;

		public UserInfo		userInfo { get; private set; }
		public PlayerData	playerData => _playerData;

		/// <summary>
		/// Mirrors the saved leve field, which holds the highest cat level reached so far.
		/// </summary>
		public int level => playerData.leve;
		public int count => playerData.count;
		
		/// <summary>
		/// Holds the Time.time of the last purchase-count change, so listeners can show the refill
		/// countdown.
		/// </summary>
		public float	coolDownTime	{ get; set; }
		public int cityID = 2;

		public DataService()
		{
			//读取历史数据
			Init();

			coolDownTime = Time.time;

			// The timer repeats every BuyInterval. CoolDown unregisters itself once the count is
			// full, and Buy registers it again.
			Timer.instance.RegisterAction(CoolDown, Game.instance.gameConfig.BuyInterval, true);
		}

		void CoolDown()
		{
			// Once the count is full, the timer is stopped instead of adding past the cap.
			if (playerData.count >= Game.instance.gameConfig.MaxFrequency)
			{
				Timer.instance.RemoveAction(CoolDown);
				return;
			}
			AddFrequency(1);
		}

		/// <summary>
		/// The added amount is clamped to the cap. For example, with MaxFrequency 10 and count 8,
		/// AddFrequency(5) gives 13, which is clamped to 10. Each call also resets coolDownTime,
		/// notifies itmeChange and saves.
		/// </summary>
		void AddFrequency(int count)
		{
			playerData.count += count;
			if(playerData.count > Game.instance.gameConfig.MaxFrequency)
			{
				playerData.count = Game.instance.gameConfig.MaxFrequency;
			}
			coolDownTime = Time.time;
			Notification notify = new Notification(FortuneEvent.itmeChange);
			notify.SetInt("count", playerData.count);
			notify.SetFloat("coolDownTime", coolDownTime);
			notify.Send();

			Utility.Save(_playerData, "PlayerData");
		}
		void Init()
		{
			_playerData = Utility.Load<PlayerData>("PlayerData");
			//?.说明 如果key不存在则_playerdata为null
			if (_playerData == null)
			{
				//表示没有找到数据
				_playerData = new PlayerData();
				//默认有2个猫
				_playerData.CAIS = 0;
				_playerData.currentCityID = 2;
				_playerData.clockCount = 0;
				// The list starts with two zero slots, and GetMap(2) below appends a third, so
				// index 2 (the starting currentCityID) is valid for GetRecordCount.
				_playerData.recordCount = new List<int>();
                _playerData.recordCount.Add(0);
                _playerData.recordCount.Add(0);
				_playerData.entityList = new List<Entity>();
				//默认第一只猫
				var entityBasics = Game.instance.storeService.GetEntity(1);
				//默认猫的位置为0 
				entityBasics.gridId = 0;
				_playerData.entityList.Add(entityBasics);
				
				entityBasics = Game.instance.storeService.GetEntity(1);
				entityBasics.gridId = 1;
				_playerData.entityList.Add(entityBasics);
				
				//合成次数
				_playerData.spliceCount	= 0;
				_playerData.leve = 1;
				_playerData.music = 0;
				_playerData.soundEffects = 0;

				// This must run after recordCount exists, because GetMap appends a record slot and
				// resets clockCount.
				_playerData.currentMap = GetMap(2);
				//道具表,0号为金币
				_playerData.property = new Dictionary<int, int>();
				_playerData.property.Add(0, 0);
				_playerData.property.Add(1, 0);

			} else {

				Debug.Log("_playerData  =" + _playerData?.ToString());
				Debug.Log(" 城市ID " + _playerData.currentCityID);

				for (int i = 0; i < _playerData.recordCount.Count; i++)
				{
					Debug.Log(" 城市下打卡记录 " + _playerData.recordCount[i]);
				}
				// The saved exhibition cat loads as its own copy; point it back at the same cat in
				// entityList, which ItemBox.Init and Compound compare by reference.
				_playerData.exhibitionCat = _playerData.entityList.Find(p => p.gridId == _playerData.exhibitionCat?.gridId);

			}

			// These handlers are registered on both the new-player path and the loaded path.
			MessageDispacher.Instance.AddNotification(FortuneEvent.compound, Compound);
			MessageDispacher.Instance.AddNotification(FortuneEvent.container, ItemBoxContainer);
			MessageDispacher.Instance.AddNotification(FortuneEvent.gridIdChange, GridIdChange);
			MessageDispacher.Instance.AddNotification(FortuneEvent.buy, Buy);
			///打卡记录
			MessageDispacher.Instance.AddNotification(FortuneEvent.AddRecordCount, RecordScenic);
			MessageDispacher.Instance.AddNotification(FortuneEvent.UserInfoUpdata, (Notification notify) => {
				// userInfo stays null until the first UserInfoUpdata notification arrives.
				userInfo = notify.GetItem("UserInfo") as UserInfo;
			});
		}
		/// <summary>
		/// 根据index  获取城市地图
		/// </summary>
		EntityMap GetMap(int index) {
			
			var entityBasics = Game.instance.gameConfig.GetConfig<Map>();

			//没有城市数据
			if (index > entityBasics.map.Count) {
				Debug.Log("没有城市数据！！！ ");
				return null;
			}

            Scenic scenic = entityBasics.map.Find(p => p.level == index);
            EntityMap map = new EntityMap();
			map.id = scenic.id;
			map.level = scenic.level;
			map.name = scenic.place;

			// Fetching a map has side effects: it appends a zero record slot for the new city and
			// resets clockCount.
			_playerData.recordCount.Add(0);
			_playerData.clockCount = 0;

            map.landmark = new List<Landmark>();
			// The scenic's landmarks field is a comma-separated list of ids. Each id is parsed and
			// matched against the landmark table; an unmatched id adds null.
			string[] strings = scenic.landmarks.Split(',');
			foreach (var item in strings)
			{
				map.landmark.Add(entityBasics.landmark.Find(p=> p.id==int.Parse(item)));
			}

            Strategy strategy = Game.instance.gameConfig.GetConfig<Strategy>();
            // Strategies are chosen by matching their level to the city index.
            map.strategyList = strategy.strategy.FindAll(p => p.level == index);
			return map;
		}

		

		void Buy(Notification notify)
		{
			//合成位置不够
			if (_playerData.entityList.Count >= Game.instance.gameConfig.maxCount)
			{
				//提示购买回调
				Notification notify1 = new Notification(FortuneEvent.ShowTips);
				notify1.SetString("Tips", "位置已满，请先合成猫");
				notify1.Send();
				return;
			}
			//冷却中
			if (this.count <= 0)
			{
				//提示购买回调
				Notification notify1 = new Notification(FortuneEvent.ShowTips);
				notify1.SetString("Tips", "稍等正在冷却");
				notify1.Send();
				return;
			}
            playerData.count--;

			//小于等于最小等级 进行随机生成
			var entityBasics = Game.instance.storeService.GetEntity(Math.Max(level - Game.instance.gameConfig.Margin, 1));

			_playerData.entityList.Add(entityBasics);
			Notification notify_dispach = new Notification(FortuneEvent.addNewEntity);
			notify_dispach.SetItem("newEntity", entityBasics);
			notify_dispach.SetInt("count", playerData.count);
			notify_dispach.Send();

			//开始倒计时
			Timer.instance.RegisterAction(CoolDown, Game.instance.gameConfig.BuyInterval, true);
			Notification notify_Count = new Notification(FortuneEvent.itmeChange);
			notify_Count.SetInt("count", playerData.count);
			notify_Count.SetFloat("coolDownTime", coolDownTime);
			Debug.Log("购买调用？？ ");
			notify_Count.Send();

			Utility.Save(_playerData, "PlayerData");
		}
		void GridIdChange(Notification notify)
		{

			// Only saves. The gridId values are changed on the shared Entity objects elsewhere
			// before this notification arrives.
			Utility.Save(_playerData, "PlayerData");
		}
		void ItemBoxContainer(Notification notify)
		{
			var dragItem = notify.GetItem("dragItem") as ItemBox;
			//删除
			_playerData.entityList.Remove(dragItem.entity);
			Utility.Save(_playerData, "PlayerData");
		}
		void Compound(Notification notify)
		{
			var dragItem = notify.GetItem("dragItem") as ItemBox;
			var gridItem = notify.GetItem("gridItem") as ItemBox;

			if (dragItem == null || gridItem == null)
			{
				dragItem.ReturnToTheOrigin();
				return;
			}

			// The max-level check looks only at the dragged cat; the level match is checked next.
			if (dragItem.entity.level >= Game.instance.gameConfig.MaxLevel)
			{
				//提示购买回调
				Notification notify1 = new Notification(FortuneEvent.ShowTips);
				notify1.SetString("Tips", "已经是最高等级不能再合成");
				notify1.Send();
				dragItem.ReturnToTheOrigin();
				return;
			}

			if (dragItem.entity.level == gridItem.entity.level)
			{
				// The merged cat takes the grid cat's slot, and both source entities are removed.
				// If either source was the exhibited cat, the merged cat becomes the exhibited
				// one.
				var entityBasics = Upgrade(gridItem.entity.level + 1);
				entityBasics.gridId = gridItem.entity.gridId;
				_playerData.entityList.Remove(dragItem.entity);
				_playerData.entityList.Remove(gridItem.entity);
				//增加次数
				_playerData.spliceCount++;
				//是不是展示猫
				if (dragItem.entity == playerData.exhibitionCat || gridItem.entity == playerData.exhibitionCat)
				{
					playerData.exhibitionCat = entityBasics;
				}

				//通知删除旧猫 
				Notification notifyRemove = new Notification(FortuneEvent.removeItemBox);
                notifyRemove.SetItem("removeItem", dragItem);
                notifyRemove.Send();
				//通知删除旧猫 
				notifyRemove.SetItem("removeItem", gridItem);
				notifyRemove.Send();

				//新生成
				Notification notify_Dispach = new Notification(FortuneEvent.Upgrade);
                notify_Dispach.SetItem("newEntity", entityBasics);
				notify_Dispach.SetInt("count", _playerData.spliceCount);
				notify_Dispach.SetInt("exhibitionCatChange", 1);
				notify_Dispach.Send();

				Utility.Save(_playerData, "PlayerData");
			}
            else
            {
				dragItem.ReturnToTheOrigin();
			}
		}

		/// <summary>
		/// 升级
		/// </summary>
		Entity Upgrade(int lv)
		{
			//到达当前最大等级
			var entityBasics = Game.instance.storeService.GetEntity(lv);
			// Upgrade adds the new entity to entityList itself; Compound removes the two source
			// entities.
			_playerData.entityList.Add(entityBasics);

            // A new highest level raises leve and grants 5 purchases, subject to the MaxFrequency
            // cap. For example, with leve 3, merging two level-3 cats gives level 4, so leve
            // becomes 4.
            if(entityBasics.level > level)
            {
				//升级
				_playerData.leve = lv;
				Notification notify = new Notification(FortuneEvent.MaxUpgrade);
				notify.SetItem("UnlockEntity", entityBasics);
				notify.Send();

				AddFrequency(5);
			}

			return entityBasics;
		}

		/// <summary>
		/// 扣钱
		/// </summary>
		public bool SpendMoney(int money)
        {
			//判断钱够不够
			if(money <0 && playerData.property[0] + money < 0)
            {
				return false;
            }
			playerData.property[0] += money;
			Utility.Save(_playerData, "PlayerData");
			return true;
        }

        public void RecordScenic(Notification notify)
        {
			// Increments the record slot for currentCityID, going through the clamping getter and
			// setter on PlayerData.
			_playerData.GetRecordCount++;
			//解锁到最后一个景点就不用记录了
            if (_playerData.GetRecordCount <= _playerData.currentMap.landmark.Count) {
				Utility.Save(_playerData,"PlayerData");
			}

			//触发进度显示
			Notification notify1 = new Notification(FortuneEvent.ClockNodeUpdate);
			notify1.Send();

			//进入下个城市
			if (_playerData.GetRecordCount >= _playerData.currentMap.landmark.Count) {
				_playerData.currentCityID++;
				//合成出来的最高等级
				if (_playerData.currentCityID > 6) {
					Debug.Log("已结束！！！");
					return;
				}

				//加载新城市地图
				_playerData.currentMap = GetMap(_playerData.currentCityID);
				Utility.Save(_playerData, "PlayerData");

				Notification notify2 = new Notification(FortuneEvent.UPCrtyName);
				notify2.SetString("UPCrtyName", _playerData.currentMap.name);
				notify2.SetInt("UPCrtyClick", 1);
				notify2.Send();
				Notification notify4 = new Notification(FortuneEvent.MainPanelUpadte);
				notify4.Send();
			}


            Notification notify3 = new Notification(FortuneEvent.StepGauge);
            notify3.Send();
        }
	}
}
