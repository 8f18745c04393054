using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    /// <summary>
    /// Drives a list on the ScrollRect of its GameObject: it sizes the content for lstData, lays
    /// out the pooled rows that the subclass hands out for the visible part, gives each row its
    /// data and the click listener, and lays them out again on every scroll.
    /// </summary>
    public abstract class IUListView : MonoBehaviour
    {
        public Layout layout;
        public Vector2 spacing;
        protected RectTransform content;
        protected Vector2 scrollRectSize;
        protected List<object> lstData = new List<object>();
        private Action<object> onClickListener;
        private bool isInit;
        private int currentShowItemNum;

        public virtual void Init()
        {
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            content = scrollRect.content;
            scrollRectSize = (scrollRect.transform as RectTransform).rect.size;
            scrollRect.onValueChanged.AddListener(OnValueChanged);
            isInit = true;
        }

        public abstract int GetMaxShowItemNum();

        public abstract int GetStartIndex();

        public abstract Vector2 GetItemAnchorPos(int index);

        public abstract Vector2 GetContentSize();

        /// <summary>
        /// The row for the index-th visible slot (0 is the first one shown).
        /// </summary>
        public abstract GameObject GetItemGameObject(int index);

        /// <summary>
        /// Hides the pooled rows from GetCurrentShowItemNum on.
        /// </summary>
        public abstract void HideNonuseableItems();

        public abstract Vector2 GetItemSize(int index);

        public int GetCurrentShowItemNum()
        {
            return currentShowItemNum;
        }

        /// <summary>
        /// The listener gets the data of a row whose item view reports a click.
        /// </summary>
        public void SetOnClickListener(Action<object> onClickListener)
        {
            this.onClickListener = onClickListener;
        }

        public void SetData(List<object> data)
        {
            if (!isInit)
            {
                Init();
            }
            lstData = data ?? new List<object>();
            content.sizeDelta = GetContentSize();
            Refresh();
        }

        private void OnValueChanged(Vector2 position)
        {
            Refresh();
        }

        private void Refresh()
        {
            int startIndex = GetStartIndex();
            currentShowItemNum = Mathf.Max(0, Mathf.Min(GetMaxShowItemNum(), lstData.Count - startIndex));
            for (int i = 0; i < currentShowItemNum; i++)
            {
                int index = startIndex + i;
                GameObject item = GetItemGameObject(i);
                RectTransform itemTransform = item.transform as RectTransform;
                if (itemTransform.parent != content)
                {
                    itemTransform.SetParent(content, false);
                }
                itemTransform.sizeDelta = GetItemSize(index);
                itemTransform.anchoredPosition = GetItemAnchorPos(index);
                item.GetComponent<IUListItemView>().SetData(lstData[index], onClickListener);
            }
            HideNonuseableItems();
        }
    }
}
