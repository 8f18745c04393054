/*
 * Shows a fragment-progress panel. Show creates the singleton view through TPCanvas if it is
 * missing, then Layout fills the titles and clones the template item once per fragment entry. Each
 * clone's TPFragmentItem shows its current and target counts as text and as a bar width, and loads
 * its icon asynchronously. Tapping the panel or its close button tracks an event and removes the
 * view, while tapping an item only shows a toast.
 */
using UnityEngine;
using UnityEngine.UI;
using Solrifen.Unity;

namespace ALRITRA
{
	public class TPFragmentItem : MonoBehaviour
	{
		public Text titleText;
		public Text subText;
		public Text leftText;
		public Image leftProgressImage;
		public Image iconImage;

		void Start()
		{
			ButtonClickHelper.AddClickEvent(this.gameObject, delegate (GameObject obj)
			{
				TPToastView.Show("碎片还未集齐，继续努力哦～");
			});
		}

		public void SetItemInfo(GameRoundTableFragmentItemInfo itemInfo)
		{
			titleText.text = itemInfo.itemInfo.mainTitle;
			subText.text = itemInfo.itemInfo.scTitle;
			leftText.text = itemInfo.currentCount.ToString() + "/" + itemInfo.reachCount.ToString();
			// The bar grows in a straight line to at most 170 units wide at height 20; for
			// example, 3 of 4 collected gives 3/4*170 = 127.5. The 1.0f factor makes this float
			// division, so 3/4 is not truncated to 0.
			leftProgressImage.rectTransform.sizeDelta = new Vector2(itemInfo.currentCount * 1.0f / itemInfo.reachCount * 170, 20);
			WebImageManager.Instance.LoadImage(itemInfo.itemInfo.imageUrl,delegate (Sprite obj)
			{
				// The image arrives later, so the icon may already be destroyed; a null sprite
				// leaves the current sprite in place.
				if(obj != null && iconImage != null)
				{
					iconImage.overrideSprite = obj;
				}
			});
		}
	}

	public class TPFragmentView : TPView<TPFragmentView>
	{
		public GameObject closeBtn;
		public GameObject oriItem;
		public Transform oriParent;

		public Text titleText;
		public Text subText;

		void Start()
		{
			ButtonClickHelper.AddClickEvent(closeBtn, OnCloseClcked);
			ButtonClickHelper.AddClickEvent(gameObject, OnCloseClcked);
		}

		void OnCloseClcked(GameObject obj)
		{
			EventTrackCategory.Track(SdkMgr.EventTracker, "幸运转盘-奖励-关闭-点击", null);
			RemoveFromSuperView();
		}

		public void Layout(GameRoundTableFragmentInfo gameRoundTableFragmentInfo)
		{
			titleText.text = gameRoundTableFragmentInfo.mainTitle;
			subText.text = gameRoundTableFragmentInfo.secondTitle;
			// Items from an earlier Layout are destroyed first, so a repeated Show on a live
			// instance lists each fragment once.
			foreach (Transform child in oriParent)
			{
				if (child.gameObject != oriItem)
				{
					Destroy(child.gameObject);
				}
			}
			for (int i = 0; i < gameRoundTableFragmentInfo.fragmentItemList.Count; i++)
			{
				GameObject itemGo = GameObject.Instantiate(oriItem);
				itemGo.SetActive(true);
				itemGo.transform.SetParent(oriParent, false);
				itemGo.GetComponent<TPFragmentItem>().SetItemInfo(gameRoundTableFragmentInfo.fragmentItemList[i]);
			}

			SortingOrder();
		}

		void SortingOrder()
		{
			//SortingOrder
			int sortingOrder = transform.parent.GetComponent<Canvas>().sortingOrder;
			// The panel draws four orders above its parent canvas, so both this object and its
			// parent need a Canvas.
			GetComponent<Canvas>().sortingOrder = sortingOrder + 4;
		}

		public static TPFragmentView Show(GameRoundTableFragmentInfo gameRoundTableFragmentInfo)
		{
			if (Instance == null)
			{
				TPCanvas.Instance.AddView<TPFragmentView>();
			}
			Instance.Layout(gameRoundTableFragmentInfo);
			return Instance;
		}
	}
}
