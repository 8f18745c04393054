/*
 * Lays out a vertical or horizontal list for IUListView, with every item the same size. Init reads
 * that size from the prefab's IUListItemView. The overrides compute the visible count, the first
 * visible index from the content offset, each index's anchored position and the total content
 * size. Item objects are pooled by index, and pooled items past the current show count are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALRITRA
{
    /// <summary>
    /// 垂直ListView,Item的锚点必须为{0.5,0.5},根据Item的PivotY 排列 
    /// pivot.y = 0代表：从上往下，逐渐变大；pivot.y = 1代表：从下往上，逐渐变大
    /// </summary>
    public class UListView : IUListView
    {
        [TooltipAttribute("List Item Object, must set")]
        public GameObject itemPrefab;
        public Alignment alignment;
        private List<GameObject> lstItems;
        /// <summary>
        /// 解析itemPrefab获取size
        /// </summary>
        private Vector2 itemSize = new Vector2();
        /// <summary>
        /// 获取itemPrefab并设置
        /// </summary>
        public override void Init()
        {
            base.Init();
            IUListItemView uListItemView = itemPrefab.GetComponent<IUListItemView>();
            // Read once from the prefab with a null argument. GetItemSize returns this same value
            // for every index.
            itemSize = uListItemView.GetItemSize(null);
            lstItems = new List<GameObject>();
        }

        public override int GetMaxShowItemNum()
        {
            int maxShowItemNum = 0;
            switch (layout)
            {
                case Layout.Vertical:
                    {
                        // The extra 1 covers a partially scrolled row. Example: viewport 600, item
                        // 100, spacing 20 gives ceil(600/120) = 5, plus 1 = 6.
                        maxShowItemNum = (int)Mathf.Ceil((scrollRectSize.y) / (itemSize.y + spacing.y)) + 1;
                        break;
                    }
                case Layout.Horizontal:
                    {
                        maxShowItemNum = (int)Mathf.Ceil((scrollRectSize.x) / (itemSize.x + spacing.x)) + 1;
                        break;
                    }

            }
            return maxShowItemNum;
        }

        public override int GetStartIndex()
        {
            Vector2 scrollRectAnchorPos = content.anchoredPosition;
            // x is negated so a leftward content offset counts as positive, like y, which is used
            // as-is.
            scrollRectAnchorPos.x *= -1;
            int startIndex = 0;
            switch (layout)
            {
                case Layout.Vertical:
                    {
                        // Example: offset 250 with item 100 and spacing 20 gives index 2.
                        startIndex = (int)(scrollRectAnchorPos.y / (itemSize.y + spacing.y));
                        break;
                    }
                case Layout.Horizontal:
                    {
                        startIndex = (int)(scrollRectAnchorPos.x / (itemSize.x + spacing.x));
                        break;
                    }
            }
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            // An index past the data count, such as after the data shrinks, resets to 0 instead of
            // clamping to the last item.
            if (startIndex >= lstData.Count)
            {
                startIndex = 0;
            }
            return startIndex;
        }

        /// <summary>
        /// Positions are measured from the content's center. The first item sits against the top or
        /// left edge, and each later one moves by item size plus spacing. Example: content height
        /// 1000, item 100, spacing 20 puts index 0 at y 450 and index 3 at 90. Alignment pushes
        /// items to one cross-axis edge; other values keep them centered.
        /// </summary>
        public override Vector2 GetItemAnchorPos(int index)
        {
            Vector2 conAncer = Vector2.zero;//第一个item anhord pos
            Vector2 itemPosOffset = Vector2.zero;//every item offset pos
            Vector2 rtrSize = (content.transform as RectTransform).rect.size;
            //根据增长方向，获取第一个item的锚点
            if (layout == Layout.Horizontal)//包含水平增长
            {
                conAncer.x = (-rtrSize.x / 2) + itemSize.x / 2;
                itemPosOffset.x = index * (itemSize.x + spacing.x);//获得水平增长的offset
                switch (alignment)
                {
                    case Alignment.Top:
                        {
                            itemPosOffset.y = (-(rtrSize.y - itemSize.y) / 2);
                            break;
                        }
                    case Alignment.Bottom:
                        {
                            itemPosOffset.y = ((rtrSize.y - itemSize.y) / 2);
                            break;
                        }
                }
            }
            else//垂直增长： VerticalLeft/VerticalRight 
            {
                conAncer.y = rtrSize.y / 2 - (itemSize.y) / 2;
                itemPosOffset.y = -index * (itemSize.y + spacing.y);
                switch (alignment)
                {
                    case Alignment.Left:
                        {
                            itemPosOffset.x = (-(rtrSize.x - itemSize.x) / 2);
                            break;
                        }
                    case Alignment.Right:
                        {
                            itemPosOffset.x = ((rtrSize.x - itemSize.x) / 2);
                            break;
                        }
                }
            }
            return conAncer + itemPosOffset;
        }

        public override Vector2 GetContentSize()
        {
            Vector2 content = scrollRectSize;
            int dataLength = lstData.Count;
            switch (layout)
            {
                case Layout.Vertical:
                    {
                        // Example: 4 items of 100 with spacing 20 give 400 + 60 = 460, and 0 items
                        // give 0. The cross axis keeps the scroll rect size.
                        content.y = itemSize.y * dataLength + spacing.y * (dataLength > 0 ? (dataLength - 1) : (dataLength));
                        break;
                    }
                case Layout.Horizontal:
                    {
                        content.x = itemSize.x * dataLength + spacing.x * (dataLength > 0 ? (dataLength - 1) : (dataLength));
                        break;
                    }
            }
            return content;
        }

        public override GameObject GetItemGameObject(int index)
        {
            // An existing pool object is reactivated and reused. Otherwise a new prefab instance
            // takes the next pool slot, lstItems.Count, whatever index was asked for.
            if (index < lstItems.Count)
            {
                GameObject item = lstItems[index];
                if (!item.activeSelf)
                {
                    item.SetActive(true);
                }
                return lstItems[index];
            }
            GameObject newItem = GameObject.Instantiate(itemPrefab);
            lstItems.Add(newItem);
            return newItem;
        }

        public override void HideNonuseableItems()
        {
            // Objects from the current show count onward are only deactivated and stay pooled. The
            // null check covers calls before Init.
            for (var i = GetCurrentShowItemNum(); lstItems != null && i < lstItems.Count; ++i)
            {
                var item = lstItems[i];
                if (item.activeSelf)
                {
                    item.SetActive(false);
                }
            }
        }

        public override Vector2 GetItemSize(int index)
        {
            return itemSize;
        }
    }
}
