/*
 * Draws one wedge of a prize wheel. Layout takes the wedge angle and index, sizes and rotates the
 * background fill to cover that arc, and fills the labels and icon according to the item type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
	public class TPTurntableItem : MonoBehaviour
	{
		public Image bgImage;
		public GameObject redObj;
		public Image iconImage;
		public Text titleText;
		public GameObject otherObj;
		public Image otherIconImage;
		public Text otherTitleText;

		public Sprite fragmentSprite;
		public Sprite coinSprite;

		private static Color pColor = TPUtil.HexToColor("AF25F1FF");
		private static Color yColor = TPUtil.HexToColor("FFF5C5FF");
		private static Color bColor = TPUtil.HexToColor("72584BFF");

		void Start()
		{

		}

		public void Layout(float angle, int index, GameRoundTableItemInfo itemInfo)
		{
			// The fill covers angle/360 of a circle, and the item is rotated to angle*(index+0.5);
			// for example, 45° wedges at index 2 sit at 112.5°.
			bgImage.fillAmount = angle / 360f;
			bgImage.transform.localEulerAngles = new Vector3(0, 0, angle * 0.5f);
			transform.eulerAngles = new Vector3(0, 0, angle * (0.5f + index));
			// Icons shrink only for wedges under 60°; for example, a 45° wedge scales them to
			// 0.75.
			if (angle < 60)
			{
				iconImage.transform.localScale = new Vector3(angle / 60, angle / 60, 1);
				otherIconImage.transform.localScale = new Vector3(angle / 60, angle / 60, 1);
			}
			// Even indices get the alternate colours, and odd indices keep the prefab colours.
			if (index % 2 == 0)
			{
				bgImage.color = yColor;
				otherTitleText.color = bColor;
			}
			switch ((TurntableItemType)itemInfo.type)
			{
				case TurntableItemType.GOLD://金币
					{
						otherObj.SetActive(false);
						// awardCount is divided by 10000; for example, 5000 shows as 0.5.
						titleText.text = (itemInfo.awardCount / 10000f).ToString();//显示实际元
						iconImage.overrideSprite = coinSprite;
					}
					break;
				case TurntableItemType.NULL:
					{
						redObj.SetActive(false);
						otherTitleText.text = "谢谢参与";
						otherIconImage.color = Color.clear;
						otherTitleText.rectTransform.localPosition = new Vector3(0, titleText.rectTransform.localPosition.y * .3f);
					}
					break;
				case TurntableItemType.PROP:
					{
						redObj.SetActive(false);
						otherTitleText.text = "道具";
						otherIconImage.overrideSprite = TPTemplateConfig.Instance.turntablePropSprite;
					}
					break;
				case TurntableItemType.FRAGMENT://碎片
					{
						redObj.SetActive(false);
						otherTitleText.text = itemInfo.mainTitle;
						WebImageManager.Instance.LoadImage(itemInfo.imageUrl, (obj) =>
						{
							otherIconImage.overrideSprite = obj;
						});
					}
					break;
			}
		}
	}
}
