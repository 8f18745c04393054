/*
 * Sign-in panel: a sign-in button, an agreement toggle and two links that open the agreement and
 * privacy pages in the browser. Start wires the buttons and turns the toggle on. Sign-in only goes
 * ahead while the toggle is on. On success the panel loads the avatar, opens the main panel,
 * closes and broadcasts the user info.
 */
using ALRITRA;
using UnityEngine;
using UnityEngine.UI;

public class WeChatLogInPanel : UIPanel
{
    public GameObject btnWeChatLogIn;

    public Toggle toggle;

    public GameObject btnUserAgreement;
    public GameObject btnPrivacyPolicy;
    void Start()
    {
        AddClick(btnWeChatLogIn,WeChatLogIn);
        AddClick(btnUserAgreement, UserAgreement);
        AddClick(btnPrivacyPolicy, PrivacyPolicy);
        toggle.isOn = true;
    }

    private void PrivacyPolicy(GameObject go, object arg1)
    {
        Application.OpenURL("https://docs.example/download/privacyAgreement.html?appName=%E6%8B%9B%E8%B4%A2%E7%8C%AB%E5%92%AA");
    }

    private void UserAgreement(GameObject go, object arg1)
    {
        Application.OpenURL("https://docs.example/download/userAgreement.htm");
    }

    private void WeChatLogIn(GameObject go, object arg1)
    {
        // With the agreement unticked, a tip is shown and the SDK is never called.
        if (!toggle.isOn)
        {
            Manager<UIManager>.Instance.OpenUI(EnumUI.ShowTips, new object[] { "请勾选协议！！！！！" });
            return;
        }
        TPSDK.Instance.InitWithWX((success, userInfo) => {
            Debug.Log(userInfo);
            Debug.Log(success);
            if (success)
            {
                // The avatar URL comes from TPGlobalData.userInfo, not from the callback's
                // userInfo argument.
                WebImageManager.Instance.LoadImage(TPGlobalData.userInfo.avatar, (sprite) =>
                {
                    Notification notification = new Notification(FortuneEvent.HeadPortraitsUpdata);
                    notification.SetItem("sprite", sprite);
                    notification.Send();
                });
                Manager<UIManager>.Instance.OpenUI(EnumUI.MainPanel);
                // The user-info notification is sent after this panel closes and the main panel
                // opens, so the main panel can receive it.
                Close(true);


                Notification notification1 = new Notification(FortuneEvent.UserInfoUpdata);
                notification1.SetItem("UserInfo", userInfo);
                notification1.Send();
            }
            else
            {
                // A failure only logs an error; the panel stays open so the user can try again.
                Debug.LogError("请求错误");
            }
        });

    }
}
