/*
 * Drives one day's check-in button on a calendar-like display. Awake starts the button disabled
 * with the highlight hidden, and a click opens the sign-in panel. SetData and SetRecord differ
 * only in the label and sprite they show for false.
 */
using ALRITRA;
using UnityEngine;
using UnityEngine.UI;

public class ClockNode : MonoBehaviour
{
    public Button thisButton;
    public Text text;
    public Image conditionImage;
    public Image pitchImage;
    private void Awake()
    {
        // The button stays inert until SetData or SetRecord is called.
        thisButton.interactable = false;
        pitchImage.enabled = false;
        thisButton.onClick.AddListener(onClick);
    }

    void onClick()
    {
        Manager<UIManager>.Instance.OpenUI(EnumUI.SignInPanel);
    }

    public void SetData(bool b)
    {
        thisButton.interactable = b;
        text.text = b?"打卡" : "未打卡";
        // True shows a yellow-green label, the colour (204, 255, 0) divided by 255; false shows
        // white.
        text.color = b ? new Color(204 / 255f, 255 / 255f, 0 / 255f,1) : new Color(1, 1, 1, 1);
        pitchImage.enabled = b ? true : false;
        // The sprite is libao_2 when true and libao_3 when false, so a not-yet-checked day looks
        // different from a recorded one.
        conditionImage.sprite = Manager<ResManager>.Instance.LoadSprite("Texture/libao_" + (b?2:3));
    }
    public void SetRecord(bool b)
    {
        thisButton.interactable = b;
        text.text = b ? "打卡" : "已打卡";
        text.color = b ? new Color(204 / 255f, 255 / 255f, 0 / 255f,1) : new Color(1, 1, 1, 1);
        pitchImage.enabled = b ? true : false;
        // For false this uses libao_1 and the label "已打卡", rather than SetData's libao_3 and
        // "未打卡".
        conditionImage.sprite = Manager<ResManager>.Instance.LoadSprite("Texture/libao_" + (b ? 2 : 1));
    }
}
