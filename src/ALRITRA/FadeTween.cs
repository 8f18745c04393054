/*
 * Fades a CanvasGroup in over 0.3 seconds each time the object is enabled. It sets the alpha to
 * zero in Awake and on disable, so the next enable starts from transparent.
 */
using DG.Tweening;
using UnityEngine;

namespace ALRITRA
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FadeTween : MonoBehaviour
    {
        CanvasGroup canvas;
        void Awake()
        {
            canvas = GetComponent<CanvasGroup>();
            canvas.DOFade(0.0f,0.0f);
        }

        void OnEnable()
        {
            canvas.DOFade(1.0f,0.3f);
        }

        void OnDisable()
        {
            canvas.DOFade(0.0f,0.0f);
        }
    }
}
