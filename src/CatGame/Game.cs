/*
 * PlayerData is the serialized save record that DataService loads, changes and writes. Game is a
 * scene singleton. Awake creates the timer, config, store and sound services; the Start coroutine
 * waits one frame, then builds DataService, GridMgr and the UI. This order matters because the
 * DataService constructor reads gameConfig and storeService.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace CatGame
{
	[System.Serializable]
	public class PlayerData
	{
		public int spliceCount;
		/// <summary>
		/// 当前等级
		/// </summary>
		public int leve;
		/// <summary>
		/// 可购入次数
		/// </summary>
		public int count;

		public List<Entity> entityList;
        /// <summary>
        /// 展示猫
        /// </summary>
        public Entity exhibitionCat;
		///货币魂淡
		public Dictionary<int, int> property;

		/// <summary>
		/// 城市解锁数量
		/// </summary>
		public int CAIS;
		/// <summary>
		/// 当前地名
		/// </summary>
		public EntityMap currentMap;
		/// <summary>
		/// 身份证号码
		/// </summary>
		public string iDCardNo;
		/// <summary>
		/// 城市id  2 3 4 5 6 7
		/// </summary>
		public int currentCityID;
        public int music;
        /// <summary>
        /// 音效
        /// </summary>
        public int soundEffects;
		/// <summary>
		/// 步数记录
		/// </summary>
		public int clockCount;
        /// <summary>
        ///  打卡记录
        /// </summary>
        public List<int> recordCount;

		public int GetRecordCount {
            get {
                // Clamps currentCityID to the last slot before indexing, and writes the clamped
                // value back. For example, with 3 slots and currentCityID 5, the getter sets it to
                // 2 and returns recordCount[2].
                currentCityID = currentCityID >= recordCount.Count ? recordCount.Count - 1 : currentCityID;
                return recordCount[currentCityID];
            }

            set
            {
                currentCityID = currentCityID >= recordCount.Count ? recordCount.Count - 1 : currentCityID;
                recordCount[currentCityID] = value;

            }
        }
	}

	public class Game : MonoBehaviour
	{
		private static Game _instance;

		public StoreService 	storeService { get; private set; }

		public DataService 		dataService { get; private set; }

		public GridMgr 			gridMgr { get; private set; }

		public GameConfig 		gameConfig { get; private set; }

        public SoundMgr 		soundMgr { get; private set; }

		public Camera camera;
		public static Game instance
		{
			get
            {
                return _instance;
            }
		}
        private IEnumerator Start()
        {
			// Waits one frame before building DataService and the UI.
			yield return 0;
			
			camera.enabled = true;

			//数据层
			dataService = new DataService();
			gridMgr = new GridMgr();
			Manager<UIManager>.Instance.Init();

			Manager<UIManager>.Instance.OpenUI(EnumUI.LoadingPanel);
			soundMgr.PlayBackgroundMusic(Manager<ResManager>.Instance.LoadAudio("music/BGM"), true);

			// A saved value of 0 means enabled, for both music and sound effects.
			soundMgr.SetBackgroundMusic(instance.dataService.playerData.music == 0);
			soundMgr.SetEffectSound(instance.dataService.playerData.soundEffects == 0);
		}
        private void Awake()
		{
			_instance = this;
			//开启计时器
			Timer.instance.Init();

			gameConfig = new GameConfig();
			storeService = new StoreService();
			soundMgr = new SoundMgr();

			// The camera stays off until Start has built the data and UI.
			camera.enabled = false;
		}
	}
}
