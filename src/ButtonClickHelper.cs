/*
 * Attaches a click callback to a GameObject through its EventTriggerListener.
 */
using DG.Tweening;
using UnityEngine;

public class ButtonClickHelper
{
    /// 给按钮增加点击事件
    public static void AddClickEvent(GameObject go, EventTriggerListener.VoidDelegate callBack)
    {
        EventTriggerListener.Get(go).onClick += callBack;
    }
}
