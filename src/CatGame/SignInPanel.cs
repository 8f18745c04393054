/*
 * Panel that shows the next sign-in point of the current map; its confirm button sends
 * AddRecordCount and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
namespace CatGame
{
    public class SignInPanel : UIPanel
    {
		public GameObject btnClose;
		public Text textTitle;
		public Image Imagephoto;
		public Text textIntroduce;
		public GameObject textbtn;
		// Use this for initialization
		void Awake()
		{
			AddClick(btnClose, (go, item) =>
			{
				Close();
			});
			AddClick(textbtn, (go, item) =>
			{
				Notification notification2 = new Notification(FortuneEvent.AddRecordCount);
				notification2.Send();
				//发一个消息添加一个新的打开签到
				Close();
			});
		}
		public override void OnLoadData(object[] args)
		{
			base.OnLoadData(args);
			EntityMap map = Game.instance.dataService.playerData.currentMap;

            // GetRecordCount is the index of the next point: with three landmarks, a count of 3
            // means all are done, and the panel keeps its previous text.
            if (Game.instance.dataService.playerData.GetRecordCount >= map.landmark.Count)
            {
				print("打卡点已结束！");
				return;
			}

			// The map stores only landmark ids; the full text and icon come from the Map config
			// entry with the same id.
			Landmark landmark = Game.instance.gameConfig.GetConfig<Map>().landmark.Find(p => p.id == map.landmark[Game.instance.dataService.playerData.GetRecordCount].id);
			textTitle.text = landmark.placeName;
			textIntroduce.text = landmark.describe;
			Imagephoto.sprite = Resources.Load<Sprite>("Texture/" + landmark.icon);
		}


	}
}
