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
        Sequence pepe = DOTween.Sequence();

        pepe.Append(transform.DOScale(1.2f, 0.2f));   // 这样就只要不同时调用setloops也不会互相影响
        pepe.Append(transform.DOScale(0.9f, 0.2f));
        pepe.Append(transform.DOScale(1.0f, 0.2f));

        pepe.Play();

    }
}
}
