/*
 * Shows a single short toast. Show creates it on first use, 100 orders above its parent canvas,
 * and PopUp slides the text in, holds it, then slides it out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
	public class TPToastView : TPView<TPToastView>
	{

		public Transform toast;

		public Text contentText;

		public CanvasGroup canvasGroup;

		bool running = false;
        float yPos = -100000;

		void Start()
		{

		}

		void PopUp(string str, bool flip = false,float duration = 2f)
		{
            // -100000 marks the rest height as not yet captured, so the first local y is recorded
            // once; flip mirrors that height around zero.
            if (yPos == -100000)
            {
                yPos = toast.localPosition.y;
            }
			contentText.text = str;
			float y = flip ? -yPos : yPos;
			// While a toast is animating, a new call only replaces the text, and its position and
			// duration are ignored.
			if (!running)
			{
				running = true;
				canvasGroup.DOFade(0f, 0f);
				toast.DOLocalMoveY(y - 30, 0f);
				canvasGroup.DOFade(1f, 0.3f);
				toast.DOLocalMoveY(y, 0.3f);
				canvasGroup.DOFade(0f, 0.3f).SetDelay(duration);
				toast.DOLocalMoveY(y + 30, 0.3f).SetDelay(duration).OnComplete(delegate
				{
					running = false;
				});
			}
		}

		void SortingOrder()
		{
			//SortingOrder
			int sortingOrder = transform.parent.GetComponent<Canvas>().sortingOrder;
			this.GetComponent<Canvas>().sortingOrder = sortingOrder+100;
		}

		public static void Show(string str, bool flip = false, float duration = 2f)
		{
			if (Instance == null)
			{
				TPView<TPCanvas>.Instance.AddView<TPToastView>().SortingOrder();
			}
			Instance.PopUp(str, flip,duration);
		}
	}
}
