/*
 * Base for list item views: subclasses bind data and a click handler, and the size defaults to the
 * item's own RectTransform rect.
 */
using UnityEngine;

namespace ALRITRA {
    public abstract class IUListItemView : MonoBehaviour {
        RectTransform rectTransform;

        public abstract void SetData(object data, System.Action<object> onClickListener);

        public virtual Vector2 GetItemSize(object data) {
            if (null == rectTransform) {
                rectTransform = transform as RectTransform;
            }
            return rectTransform.rect.size;
        }
    }
}
