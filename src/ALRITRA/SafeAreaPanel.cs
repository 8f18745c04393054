/*
 * Fits the attached RectTransform to Screen.safeArea once, in Awake, by turning the area's pixel
 * corners into normalized anchors. When both ad targets are assigned, it also measures a top
 * offset in pixels from one of them and the height left below it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    public class SafeAreaPanel : MonoBehaviour
    {
        RectTransform target;
        public RectTransform AdNativeTarget_Y;
        public RectTransform AdNativeTarget_N;
        internal float topDistance = 0;
        internal float maxHeight;

        void Awake()
        {
            target = GetComponent<RectTransform>();
            ApplySafeArea();
        }

        void ApplySafeArea()
        {
            var safeArea = Screen.safeArea;
            Debug.Log("当前区域：" + safeArea);
            if (AdNativeTarget_Y != null && AdNativeTarget_N != null)
            {
                // Equal heights mean no inset, so the N target's height is used; otherwise the Y
                // target's height is used.
                if (Screen.safeArea.height == Screen.height)
                {
                    Debug.Log(target.anchorMin.ToString() + "+++++++++++++++" + target.anchorMax.ToString());
                    //non-notch device
                    topDistance = Mathf.Abs(AdNativeTarget_N.sizeDelta.y) * Screen.height / TPGlobalData.GameHeight;
                    // Design units are scaled to pixels: a 200-unit target with GameHeight 1920 on
                    // a 2400-pixel screen gives a topDistance of 250.
                    maxHeight = Screen.height - topDistance;
                }
                else
                {
                    Debug.Log(target.anchorMin.ToString() + "+++++++++++++++" + target.anchorMax.ToString());
                    topDistance = Mathf.Abs(AdNativeTarget_Y.sizeDelta.y) * Screen.height / TPGlobalData.GameHeight;
                    maxHeight = Screen.height - topDistance;
                }
            }

            var anchorMin = safeArea.position;
            var anchorMax = safeArea.position + safeArea.size;
            // Example: on a 2340-pixel-high screen whose area starts at 100 and is 2140 tall, the
            // vertical anchors run from about 0.043 to 0.957.
            anchorMin.x /= Screen.width;
            anchorMin.y /= Screen.height;
            anchorMax.x /= Screen.width;
            anchorMax.y /= Screen.height;
            target.anchorMin = anchorMin;
            target.anchorMax = anchorMax;
        }
    }
}
