/*
 * Acts as a UI raycast filter: the object blocks pointer events everywhere except inside the
 * target image's rectangle, where they pass through to what lies beneath. With no target it blocks
 * everywhere.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    public class GuidanceEventPenetrate : MonoBehaviour, ICanvasRaycastFilter
    {
        private Image targetImage;

        public void SetTargetImage(Image target)
        {
            targetImage = target;
        }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            if(targetImage == null)
            {
                return true;
            }
            return !RectTransformUtility.RectangleContainsScreenPoint(targetImage.rectTransform, sp, eventCamera);
        }
    }
}
