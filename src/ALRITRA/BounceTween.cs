/*
 * Each time the object is enabled, a DOTween sequence scales it to 1.2, then 0.9, then back to
 * 1.0, spending 0.2 seconds on each step.
 */
using UnityEngine;

using DG.Tweening;

namespace ALRITRA
{
public class BounceTween:MonoBehaviour
{
    void Start()
    {
    }

    void OnEnable()
    {
        Sequence sequence = DOTween.Sequence();

        sequence.Append(transform.DOScale(1.2f, 0.2f));   // 这样就只要不同时调用setloops也不会互相影响
        sequence.Append(transform.DOScale(0.9f, 0.2f));
        sequence.Append(transform.DOScale(1.0f, 0.2f));

        sequence.Play();

    }
}
}
