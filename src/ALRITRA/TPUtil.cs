/*
 * Small static UI helpers: mapping a world point onto a canvas, testing whether the pointer is
 * over a UI element, copying text to the system clipboard and parsing hex colors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ALRITRA
{
    public class TPUtil
    {
        #region world to screen point
        public static Vector3 WorldToCanvasPoint(Vector3 worldPoint, Canvas canvas)
        {
            Vector2 result;
            // Camera.main projects the point to screen space, which is then mapped into the
            // canvas's local rectangle through canvas.worldCamera; the returned z is always zero.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(
            canvas.transform as RectTransform,
            Camera.main.WorldToScreenPoint(worldPoint), canvas.worldCamera,
            out result);

            return new Vector3(result.x, result.y, 0);
        }
        #endregion

        #region pointer ui

        /// <summary>
        /// 检查触控的位置是否落在ui控件上
        /// </summary>
        /// <returns>是否在ui上</returns>
        public static bool IsPointerOverUIObject()
        {
            if (EventSystem.current == null)
            {
                return false;
            }
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            // Input.mousePosition supplies the position, and a hit from any raycaster counts as
            // being over UI.
            eventData.position = new Vector2(Input.mousePosition.x,
                Input.mousePosition.y);
            List<RaycastResult> result = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, result);
            return result.Count > 0;
        }
        #endregion

        /// <summary>
        /// 复制文字
        /// </summary>
        /// <param name="str">复制内容</param>
        public static void CopyToClipboard(string str)
        {
            GUIUtility.systemCopyBuffer = str;
        }

        /// <summary>
        /// Expects at least eight hex digits in RRGGBBAA order with no leading #; shorter input
        /// makes Substring throw. Example: FF800080 gives red 1, green and alpha about 0.502, blue
        /// 0.
        /// </summary>
        public static Color HexToColor(string hex)
        {
            // 提取 RGBA 分量
            byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

            // 将分量归一化到 [0, 1] 区间
            float rFloat = r / 255.0f;
            float gFloat = g / 255.0f;
            float bFloat = b / 255.0f;
            float aFloat = a / 255.0f;

            // 返回 Color 结构体
            return new Color(rFloat, gFloat, bFloat, aFloat);
        }

    }
}
