/*
 * Click component attached to arbitrary UI objects. It fires OnClick with a stored argument while
 * interactable, shrinks the object while pressed, and plays a shared click sound on each click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//按钮点击事件
public class UIEvent : Selectable, IPointerClickHandler
{
    /// <summary>
    /// The callback receives the clicked GameObject and the argument stored by GetButton.
    /// </summary>
    public delegate void EventDelegate(GameObject go, object arg1);

    //按下时是否缩放
    public bool IsAutoScale = true;

    private object args;
    private string audio;

    public EventDelegate OnClick { get; set; }

    protected override void Awake()
    {
        // Setting the transition to None turns off Selectable's colour or sprite feedback, so
        // pressing shows only the scale effect.
        this.transition = Transition.None;
    }

    public static UIEvent GetButton(GameObject go, object parms = null, string au = null)
    {
        // An existing UIEvent is reused, so each call overwrites the stored args and audio.
        UIEvent button = go.GetComponent<UIEvent>();
        if (button == null)
        {
            button = go.AddComponent<UIEvent>();
        }
        button.args = parms;
        button.audio = au;
        return button;
    }

    public void SetDisable(bool isDisable)
    {
        this.interactable = !isDisable;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (this.interactable)
        {
            // Disabled buttons swallow the callback.
            OnClick?.Invoke(this.gameObject, args);
        }
        // The click clip plays on every click, including when the button is not interactable.
        CatGame.Game.instance.soundMgr.PlayEffectSound(Manager<ResManager>.Instance.LoadAudio("music/通用按钮点击音效"), false);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (this.interactable && IsAutoScale)
        {
            // While pressed the object is scaled to 0.9 on every axis.
            this.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (this.interactable && IsAutoScale)
        {
            // Release sets the scale to exactly one rather than restoring the previous scale, so
            // objects with any other base scale are changed.
            this.transform.localScale = Vector3.one;
        }
    }
}
