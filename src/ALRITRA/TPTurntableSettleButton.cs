/*
 * A wheel settlement button whose behaviour is set by RegisterAction. With a video id, a click
 * plays an ad and runs the action only when the ad completes; with no video id, the click runs the
 * action directly. The click callback fires first either way, and an optional event name drives
 * tracking of ad success and failure.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Solrifen.Unity;
using System.Collections.Generic;

namespace ALRITRA
{
	public class TPTurntableSettleButton : MonoBehaviour
	{
		public Text titleText;
		public GameObject videoIcon;

		private Action action;
		private Action onClickedCallback;

		private string eventName;
		private string videoId;

		void Start()
		{
			ButtonClickHelper.AddClickEvent(this.gameObject, OnClicked);
		}

		void OnClicked(GameObject obj)
		{
			onClickedCallback?.Invoke();
			if (!string.IsNullOrEmpty(videoId))
			{
				//播放广告
				SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, videoId, (string adId) => {
				}, (string adId) => {
					TPToastView.Show("网络开小差，请稍后重试～");
					if (!string.IsNullOrEmpty(eventName))
					{
						string endName = eventName;
						// A trailing "ad" is dropped only from failure names; for example,
						// "doublead" is tracked as wheel_double_fail, while success tracking keeps
						// the full name.
						if (eventName.Substring(eventName.Length - 2, 2).Equals("ad"))
						{
							endName = eventName.Substring(0, eventName.Length - 2);
						}
						Dictionary<string, string> dic = new Dictionary<string, string>();
						dic.Add("reason", "ad failed");
                        
						EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_"+endName+"_fail", dic);
					}
				}, (string adId) => {
				}, (string adId) => {
					TPRequestMgr<GameNet>.Instance.StatAd(GameNet.GAME_CODE_TURNTABLE_PLAY);
					action?.Invoke();
					if (!string.IsNullOrEmpty(eventName))
					{
						EventTrackCategory.Track(SdkMgr.EventTracker, "wheel_" + eventName+"_success", null);
					}
				}, null, true, string.Empty);
			}
			else
			{
				action?.Invoke();
			}
		}

		public void RegisterAction(string title, string videoId, Action action, Action onClickedCallback = null, string eventName = "")
		{
			this.action = action;
			this.videoId = videoId;
			videoIcon.SetActive(!string.IsNullOrEmpty(videoId));
			this.titleText.text = title;
			this.onClickedCallback = onClickedCallback;
			this.eventName = eventName;
		}
	}
}
