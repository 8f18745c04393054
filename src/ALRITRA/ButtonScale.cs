/*
 * Gives press feedback by tweening the object's scale to pressScale when the pointer goes down and
 * back to 1 when it is released, over 0.2 seconds each way.
 */
using UnityEngine;
using DG.Tweening;

namespace ALRITRA
{
/// <summary>
/// 给Button实现点击反馈，按下时缩小，松开时恢复
/// </summary>
public class ButtonScale : MonoBehaviour
{

    public Vector3 pressScale = new Vector3(.8f, .8f, .8f);
    Vector3 normalScale = new Vector3(1, 1, 1);

    float duration = .2f;

    // Use this for initialization
    void Start()
    {
        // Both handlers are subscribed once, in Start, and are not removed here.
        EventTriggerListener.Get(gameObject).onDown += OnDown;
        EventTriggerListener.Get(gameObject).onUp += OnUp;
    }

    void OnDown(GameObject go)
    {
        transform.DOScale(pressScale, duration);
    }
    void OnUp(GameObject go)
    {
        transform.DOScale(normalScale, duration);
    }
}
}
