/*
 * Blocking spinner shown above its parent canvas. A tap removes it and runs the cancel action, but
 * only after three seconds have passed since it was laid out.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace ALRITRA
{
    public class TPLoadingView : TPView<TPLoadingView>
    {
        public Transform loadingTrans;
        Action cancelAction;
        bool canCancel;

        void Start()
        {
            // Rotates one full turn every 0.5 seconds at constant speed and loops forever.
            loadingTrans.DOLocalRotate(new Vector3(0, 0, -360), 0.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
            ButtonClickHelper.AddClickEvent(this.gameObject, this.OnClicked);
        }

        private void OnClicked(GameObject obj)
        {
            if(canCancel)
            {
                RemoveFromSuperView();
                cancelAction?.Invoke();
                // Clearing the action and the flag makes the cancel run at most once per show.
                cancelAction = null;
                canCancel = false;
            }
        }

        private void Layout(Action cancelAction = null)
        {
            var order = this.transform.parent.GetComponent<Canvas>().sortingOrder;
            // Lifts this canvas 1000 above its parent's, so a parent order of 5 gives 1005 and the
            // spinner covers ordinary views.
            this.transform.GetComponent<Canvas>().sortingOrder = order + 1000;
            this.cancelAction = cancelAction;
            StartCoroutine(Delay(3, () =>
            {
                canCancel = true;
            }));
        }

        private IEnumerator Delay(float duration, Action action)
        {
            yield return new WaitForSeconds(duration);
            action?.Invoke();
        }

        public static void Show(Action cancelAction = null)
        {
            if (TPLoadingView.Instance == null)
            {
                TPView<TPCanvas>.Instance.AddView<TPLoadingView>();
            }
            // A repeated Show reuses the instance, replaces any earlier cancel action and starts
            // another delay.
            TPLoadingView.Instance.Layout(cancelAction);
        }
        public static void Hide()
        {
            if (TPLoadingView.Instance != null)
            {
                TPLoadingView.Instance.RemoveFromSuperView();
            }
        }
    }
}
