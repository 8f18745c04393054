/*
 * Splash panel that grows a bar over five seconds and then opens the next screen. If the signed-in
 * user's third-party type is not 1, it opens the sign-in panel. Otherwise it requests the avatar
 * image, broadcasts it when it arrives, and opens the main panel. The panel closes itself in both
 * cases.
 */
using System.Collections;
using ALRITRA;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : UIPanel
{
    public Image ImageSlider;


    void Start()
    {
        ImageSlider.fillAmount = 0;
    }
    public override void OnLoad()
    {
        base.OnLoad();

        StartCoroutine(Loading());
    }

    IEnumerator Loading()
    {
        float total = 5;
        float duration = 0;
        while (duration < total)
        {
            duration += Time.deltaTime;

            // The width is 466 * t and the x offset is -233 * (1 - t), with t = duration / 5.
            // Example: at 2.5 s the width is 233 and x is -116.5. The last frame can overshoot t =
            // 1 slightly.
            ImageSlider.rectTransform.localPosition = new Vector3(-233* (1 - (duration / total)), 0, 0);
            ImageSlider.rectTransform.sizeDelta = new Vector2(466 * (duration / total), 33);

            yield return 0;
        }
        if (TPGlobalData.userInfo.thirdPartType != 1)
        {
            Manager<UIManager>.Instance.OpenUI(EnumUI.WeChatLogInPanel);
        }
        else
        {
            // The avatar loads asynchronously, so the main panel opens before the sprite
            // notification is sent.
            WebImageManager.Instance.LoadImage(TPGlobalData.userInfo.avatar, (sprite) =>
            {
                Notification notification = new Notification(FortuneEvent.HeadPortraitsUpdata);
                notification.SetItem("sprite", sprite);
                notification.Send();
            });
            Manager<UIManager>.Instance.OpenUI(EnumUI.MainPanel);
        }
        Close(true);
    }
}
