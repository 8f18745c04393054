/*
 * Shows the reward-settlement popup, driven by a TPRedSettleDataDelegate that Show stores before
 * Layout runs. Every method reads game data, the award and ad ids through that delegate. Layout
 * fades the popup in, starts the close timer, fills the amounts and sets the confirm label through
 * LayoutButton. The click handlers later compare against that label. Confirm either plays a
 * rewarded ad and, once it completes, asks the server for the doubled award, or fades out and
 * hides. Close waits on the native view's callback before fading, and counts closes in PlayerPrefs
 * to decide when to show an interstitial.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Solrifen.Unity;

namespace ALRITRA
{
	public class TPRedSettleView : TPView<TPRedSettleView>
	{
		public GameObject confirmBtn;
		public Text confirmText;
		public CountdownCloseBtn closeBtn;
		public Text balanceText;
		public Text awardText;
		public Text titleText;
		public GameObject buttonAnimationObj;

		private string curAdNativeId;

		public TPRedSettleDataDelegate lifeDelegate;
		public TPRedSettleDataSource dataSource;

		/// <summary>
		/// Both counters are reloaded from PlayerPrefs in OnClose before use, so these fields hold
		/// only the last value read.
		/// </summary>
		int DoubleCumulativeTimes = 0;   // 双倍
		int SuccessCumulativeTimes = 0;  // 提现

		private void Start()
		{
			closeBtn.closeClickedDelegate = OnClose;
			ButtonClickHelper.AddClickEvent(confirmBtn, OnConfirmClicked);
		}

		void OnConfirmClicked(GameObject obj)
		{
			// The tracked event depends on the exact label text that LayoutButton sets, so the
			// strings there and here must stay identical.
			if (confirmText.text == "领取双倍金额")
			{
				Singleton<SDKMananger>.instance.Track("领取成功-双倍-点击");
			}
			else if (confirmText.text == "立即提现")
			{
				Singleton<SDKMananger>.instance.Track("领取成功-提现-点击");
			}

			// This is the same condition LayoutButton uses: a doubled game with a non-new award
			// takes the ad path, and anything else fades out and hides.
			if (lifeDelegate.GetGameData().doubled && !lifeDelegate.GetAward().isNew)
			{
				Debug.Log("...触发双倍...");
				lifeDelegate.OnDoubleClicked();
				SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, lifeDelegate.GetDoubleAdId(), (string adId) => {
					lifeDelegate.onDoubleRewardAdShow();
				}, (string adId) => {
					lifeDelegate.OnDoubleComplete(false, "ad play failure");
				}, (string adId) => { }, (string adId) => {
					// This callback runs when the ad completes. The native ad is hidden here and
					// shown again only after a successful server response.
					DismissNative();
					TPRequestMgr<GameNet>.Instance.StatAd(GameNet.GAME_CODE_RED);
					TPRequestMgr<GameNet>.Instance.FetchGameDouble(lifeDelegate.GetGameCode(), (bool success, string code, string errMsg, GameData gameServerData) => {
						if (success)
						{
							foreach (var award in gameServerData.awards)
							{
								if (award.awardType == (int)TPRewardType.Coin)
								{
									// Amounts are integer units that are divided by 10000 for
									// display; for example, 15000 shows as 1.50.
									TPGlobalData.coinAmount += award.amount;
								}
								else if (award.awardType == (int)TPRewardType.CoinText)
								{
									TPGlobalData.moneyAmount += award.amount;
								}
							}

							// Clearing doubled makes LayoutButton switch to the withdraw label,
							// and it sends a later confirm click down the plain-claim path.
							lifeDelegate.GetGameData().doubled = false;
							ShowNative();
							// The reply can arrive after the view is destroyed. Unity's overloaded
							// null check then skips the text updates, while the task step and the
							// delegate callback still run.
							if (this != null)
							{
								// The displayed award is twice the original amount, computed
								// locally; for example, 5000 gives 5000*2/10000 = 1.00.
								awardText.text = $"{(lifeDelegate.GetAward().amount * 2f / 10000f).ToString("f2")}元";
								balanceText.text = $"当前余额：{(TPGlobalData.coinAmount / 10000f).ToString("f2")}元";
								LayoutButton();
							}

							// 双倍完成
							DailyTaskManager.GetInstance().CompleteStep(TaskType.DoubleAward);
							lifeDelegate.OnDoubleComplete(true);
						}
						else
						{
							lifeDelegate.OnDoubleComplete(false, errMsg);
						}
					});
				}, null, true, dataSource?.GetDoubleEventName());
			}
			else
			{
				Debug.Log("...触发普通领取...");
				lifeDelegate?.OnWithdrawClicked();
				CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
				DismissNative();
				// The view is removed only after the 0.3 s fade ends. OnHide(1) marks this confirm
				// path, while OnClose reports 0.
				canvasGroup.DOFade(0f, 0.3f).OnComplete(delegate
				{
					lifeDelegate.OnHide(1);
					RemoveFromSuperView();
				});
			}
		}

		void Layout()
		{
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0f;
			canvasGroup.DOFade(1, 0.3f);
			lifeDelegate.OnShow();
			closeBtn.StartTimer(1f, lifeDelegate.GetCloseBtnDuration());
			lifeDelegate.OnSettle();
			balanceText.text = $"当前余额：{(TPGlobalData.coinAmount / 10000f).ToString("f2")}元";
			awardText.text = $"{(lifeDelegate.GetAward().amount / 10000f).ToString("f2")}元";
			titleText.text = lifeDelegate.GetAward().isNew ? "新人专享" : "恭喜你获得";
			LayoutButton();
			//打开原生广告
			if (TPGlobalData.isOpenAd)
			{
				Debug.Log(" ++++++++++" + transform.Find("maxHeight").GetComponent<RectTransform>().rect.height.ToString());
				// Converts the space above the maxHeight child from design units to screen pixels.
				// For example, with GameHeight 1920, a child height of 1200 and Screen.height
				// 2400, topDistance = (1920-1200)*2400/1920 = 900 and maxHeight = 1500. ShowNative
				// reads these fields, and they stay 0 when isOpenAd is false.
				topDistance = (TPGlobalData.GameHeight - Mathf.Abs(transform.Find("maxHeight").GetComponent<RectTransform>().rect.height)) * Screen.height / TPGlobalData.GameHeight;
				maxHeight = Screen.height - topDistance;
				Debug.Log("···········打开原生广告！！！");
                ShowNative();
			}
		}

		void LayoutButton()
		{
			Debug.Log($"..............双倍判断显示文本:{lifeDelegate.GetGameData().doubled}");
			if (lifeDelegate.GetGameData().doubled && !lifeDelegate.GetAward().isNew)
			{
				confirmText.text = $"领取双倍金额";
				// The double label is centred with the button animation off, and the withdraw
				// label shifts 20 units right with the animation on.
				confirmText.transform.localPosition = new Vector3(0, 0, 0);
				buttonAnimationObj.SetActive(false);
			}
			else
			{
				confirmText.text = $"立即提现";
				confirmText.transform.localPosition = new Vector3(20, 0, 0);
				buttonAnimationObj.SetActive(true);
			}
		}

		float topDistance;
		float maxHeight;
		void ShowNative()
		{
			Debug.Log("打开原生广告ID:" + lifeDelegate.GetNativeAdId());
			SdkMgr.MixtureView.ShowMixtureView(lifeDelegate.GetNativeAdId(), topDistance, maxHeight, (string adId) => {
			}, (string adId) => {
			}, (string adId) => {
			}, (string adId) => {
				Debug.Log("...刷新原生广告");
                // The fourth callback requests the same native id again with the stored layout
                // values.
                ShowNative();
			});
		}

		void DismissNative()
		{
			Debug.Log("关闭原生广告ID:" + lifeDelegate.GetNativeAdId());
			SdkMgr.MixtureView.DismissMixtureView(lifeDelegate.GetNativeAdId());
		}

		void OnClose()
		{
			// The rewarded double-ad request is cancelled before anything else.
			SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, lifeDelegate.GetDoubleAdId());
			// Fade-out and removal happen in adClick's second callback, not immediately, and the
			// label-based tracking below runs first.
			SdkMgr.MixtureView.adClick(lifeDelegate.GetNativeAdId(),()=> {

			},()=> {
				if (this != null)
				{
					CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
					DismissNative();
					canvasGroup.DOFade(0f, 0.3f).OnComplete(delegate
					{
						lifeDelegate.OnHide(0);
						RemoveFromSuperView();
					});
				}
			});
			Debug.Log("```````dsads`````````" + confirmText.text);
			if (confirmText.text == "领取双倍金额")
			{
				Singleton<SDKMananger>.instance.Track("领取成功-双倍关闭-点击");
	
				DoubleCumulativeTimes = PlayerPrefs.GetInt("RedSettle_Double_CumulativeTimes", 0);
                DoubleCumulativeTimes ++;
                PlayerPrefs.SetInt("RedSettle_Double_CumulativeTimes", DoubleCumulativeTimes);
				// Integer Random.Range excludes its upper bound, so the threshold is 2 or 3. The
				// interstitial therefore appears on the second or third counted close, and the
				// count then resets to 0.
				int Doubledisplay = UnityEngine.Random.Range(2, 4);
				if(DoubleCumulativeTimes >= Doubledisplay){
					Debug.Log("领取双倍金额 插屏显示");
					PlayerPrefs.SetInt("RedSettle_Double_CumulativeTimes", 0);
					SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, "插屏-领取双倍-关闭");
					ShowMixtureAdByClient("插屏-领取双倍-关闭");
				}
			}
			else if (confirmText.text == "立即提现")
			{
				Singleton<SDKMananger>.instance.Track("领取成功-提现关闭-点击");

				SuccessCumulativeTimes = PlayerPrefs.GetInt("RedSettle_Success_CumulativeTimes", 0);
				SuccessCumulativeTimes++;
				PlayerPrefs.SetInt("RedSettle_Success_CumulativeTimes", SuccessCumulativeTimes);
				int Successdisplay = UnityEngine.Random.Range(2, 4);
				if (SuccessCumulativeTimes >= Successdisplay)
				{
					Debug.Log("立即提现 插屏显示");
					PlayerPrefs.SetInt("RedSettle_Success_CumulativeTimes", 0);
					SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, "插屏-领取成功-关闭");
					ShowMixtureAdByClient("插屏-领取成功-关闭");
				}
			}

		}

		void ShowMixtureAdByClient(string id)
		{
			// Any earlier request for this id is cancelled before the new show. This call passes
			// false and an empty event name, whereas the rewarded calls pass true.
			SOLRIFENCategory.CancelMixtureAdByClient(SdkMgr.MixtureAd, id);
			SOLRIFENCategory.ShowMixtureAdByClient(SdkMgr.MixtureAd, id, (string adId) => {
			}, (string adId) => {
			}, null, (string adId) => {
			}, (string adId) => {
				Debug.Log("刷新插屏:" + adId);
            }, false, "");
		}

		public static void Show(TPRedSettleDataDelegate settleDataDelegate, bool addNew = false, TPRedSettleDataSource dataSource = null)
		{
			// addNew forces another view even when one exists; Instance then points at the newest
			// view, because Awake overwrites the static field.
			if (Instance == null || addNew)
			{
				TPCanvas.Instance.AddView<TPRedSettleView>();
			}

			if (!TPArchiveManager.HasReward)
			{
				TPArchiveManager.HasReward = true;
				// TrackActivated(5) runs only while the eventType_5 preference is unset, and
				// storing the UTC date afterwards stops it from firing again.
				if (PlayerPrefs.GetString("eventType_5", string.Empty) == string.Empty)
				{
					TPRequestMgr<StepNet>.Instance.TrackActivated(5);
					PlayerPrefs.SetString("eventType_5", DateTime.UtcNow.ToShortDateString());
				}
			}
			// The delegate must be assigned before Layout, which calls into it right away.
			Instance.lifeDelegate = settleDataDelegate;
            Debug.Log($"...给 lifeDelegate 赋值完成:{Instance.lifeDelegate.GetGameData().doubled}");
			Instance.dataSource = dataSource;
			Instance.Layout();
		}

		public interface TPRedSettleDataDelegate
		{
			GameData GetGameData();
			string GetNativeAdId();
			string GetDoubleAdId();
			int GetCloseBtnDuration();
			string GetGameCode();
			GameAward GetAward();

			void OnShow();

			void OnHide(int type);

			void onDoubleRewardAdShow();

			void OnDoubleComplete(bool success, string errorMsg = null);

			void OnDoubleClicked();

			void OnWithdrawClicked();

			void OnSettle();
		}

		public interface TPRedSettleDataSource
		{
			string GetDoubleEventName();
		}
	}
}
