/*
 * Turns UI pointer clicks on a GameObject into a plain onClick callback that receives that
 * GameObject. Get reuses the component already attached or adds one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


namespace ALRITRA
{
    public class PointerClickListener :MonoBehaviour, IPointerClickHandler
    {
        public delegate void VoidDelegate (GameObject go);
        public VoidDelegate onClick;
        /// <summary>
        /// Free slots for caller data; nothing here reads them.
        /// </summary>
        public object parameter;
        public object parameter1;

        static public PointerClickListener Get (GameObject go)
        {
            PointerClickListener listener = go.GetComponent<PointerClickListener>();
            if (listener == null) listener = go.AddComponent<PointerClickListener>();
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (onClick != null) onClick (gameObject);
        }

    }
}
