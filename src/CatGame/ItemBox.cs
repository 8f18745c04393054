/*
 * Makes a cat tile draggable. When dropped, it chooses an action from the layer of the object
 * under the pointer and sends a notification. Layer 6 is a grid cell, which sends compound if the
 * cell holds a cat and placement otherwise. Layer 7 is a cat and sends compound, layer 8 is the
 * container, and layer 9 or "catAnimation" exhibits the cat. ReturnToTheOrigin puts the tile back
 * under its stored parent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CatGame
{
	public class ItemBox : MonoBehaviour,
		IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public Text leveText;
		public RectTransform ts;
		Vector3 newPosition;

		public CanvasGroup cg;
		Image image;

		public  Entity entity; 


		public Transform parent;

		//猫图片
		public Image catImage;


		//猫展出阿状态
		public bool catCondition = false;


		//开始拖拽_激活父 坐标无法改变
		public void OnBeginDrag(PointerEventData eventData)
		{
			// Turning raycasts off lets pointerEnter report the target beneath the tile instead of
			// the tile itself.
			cg.blocksRaycasts = false;
			parent = transform.parent;
			// The tile is lifted three levels up the hierarchy while dragged. The saved parent is
			// where ReturnToTheOrigin puts it back.
			transform.SetParent(parent.parent.parent.parent);
		}

		public void ReturnToTheOrigin()
		{
			print(" 改变猫状态！  catCondition " + catCondition);
			// An exhibited cat is drawn at half alpha.
			catImage.color = new Color(1, 1, 1, catCondition? 0.5f: 1);
			//重置状态
			transform.SetParent(parent);
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
		}

		public void OnDrag(PointerEventData eventData)
		{
			//获取实时数据
			RectTransformUtility.ScreenPointToWorldPointInRectangle(ts,
				Input.mousePosition, eventData.enterEventCamera, out newPosition);

			ts.position = newPosition;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			GameObject targetPos = eventData.pointerEnter;
			// Dropping on empty space or on the tile itself restores the tile.
			if (targetPos == null || targetPos == gameObject)
			{
				ReturnToTheOrigin();
				//end
				cg.blocksRaycasts = true;
				return;
			}

			if (targetPos.layer == 6)
			{
				Debug.Log("格子");
				if(targetPos.GetComponentInChildren<CatGame.ItemBox>() != null)
                {
					Debug.Log("猫");
					Debug.Log(targetPos.name);
					//猫
					var notify = new Notification(FortuneEvent.compound);
					notify.SetItem("dragItem", this);
					notify.SetItem("gridItem", targetPos.GetComponentInChildren<ItemBox>());

					notify.Send();
				}
                else
                {
					var notify = new Notification(FortuneEvent.placement);
					notify.SetItem("dragItem", this);
					notify.SetItem("grid", targetPos.GetComponent<Grid>());

					notify.Send();
				}

			}
			else if (targetPos.layer == 7)//猫
			{
				Debug.Log("合成猫");
				Debug.Log(targetPos.name);
				var gridIItem = targetPos.GetComponent<ItemBox>();
				if (gridIItem == null)
				{
					// The hit object may be a child part of a cat, so the ItemBox is searched for
					// in its parents.
					gridIItem = targetPos.GetComponentInParent<ItemBox>();
				}
				var notify = new Notification(FortuneEvent.compound);
				notify.SetItem("dragItem", this);
				notify.SetItem("gridItem", gridIItem);

				notify.Send();
			}
			else if (targetPos.layer == 8)
			{
				var notify = new Notification(FortuneEvent.container);
				notify.SetItem("dragItem", this);
				notify.Send();
			} else if (targetPos.layer == 9 || targetPos.name == "catAnimation") {

				// catCondition is set before ReturnToTheOrigin so the tile dims as the exhibited
				// cat.
				catCondition = true;
				ReturnToTheOrigin();
                Notification noit = new Notification(FortuneEvent.StartCatWalk);
				noit.SetItem("CatData", this);
				noit.Send();


			} else {
				ReturnToTheOrigin();
			}

			//end
			cg.blocksRaycasts = true;
		}
		internal void Refresh()
		{
			leveText.text = entity.level.ToString();
			catImage.sprite = Manager<ResManager>.Instance.LoadSprite("cat/" + entity.icon);
		}
		internal void Init(Entity entityBasics)
		{
			entity = entityBasics;
			// The current parent becomes the home slot that ReturnToTheOrigin returns to.
			parent = transform.parent;

			//如果是展示猫  就展示出来
			if (Game.instance.dataService.playerData.exhibitionCat!=null && entityBasics== Game.instance.dataService.playerData.exhibitionCat)
			{
				catCondition = true;
				ReturnToTheOrigin();
				MainPanel.catItem = this;
			}
            else
            {
				ReturnToTheOrigin();
			}
			Refresh();
		}
	}
}
