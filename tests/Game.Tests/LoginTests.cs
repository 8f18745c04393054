/*
 * Checks the very first start: after a guest login a fresh save stops at the login panel. The
 * social login succeeds only with the agreement toggle ticked, and it is remembered for the next
 * start.
 */
using Xunit;

namespace Game.Tests
{
    public class LoginTests
    {
        [Fact]
        public void FirstStartLogsInAsGuestThenAsksForWeChat()
        {
            var output = PlayerRun.Run(PlayerRun.NewSave(), "wait 6", "show UICanvas");
            Assert.Contains("trackEvent login_guestlogin_success", output);
            var shown = PlayerRun.Shown(output);
            Assert.Contains("WeChatLogInPanel", shown);
            Assert.DoesNotContain("LoadingPanel", shown);
        }

        [Fact]
        public void WeChatLoginNeedsTheConsentAndBindsTheAccountForTheNextStart()
        {
            var save = PlayerRun.NewSave();
            // The first toggle click unticks the agreement, so the login is refused with a tip.
            // After both agreement links are opened, the second click ticks it again.
            var output = PlayerRun.Run(save, "wait 6",
                "click WeChatLogInPanel/toggle", "click btnWeChatLogIn", "show TipsPanel",
                "click btnUserAgreement", "click btnPrivacyPolicy",
                "click WeChatLogInPanel/toggle", "click btnWeChatLogIn", "wait 2", "show UICanvas");
            Assert.Contains("请勾选协议！！！！！", PlayerRun.Shown(output, 0));
            Assert.Contains("OpenURL https://docs.example/download/userAgreement.htm", output);
            Assert.Contains("OpenURL https://docs.example/download/privacyAgreement.html", output);
            var after = PlayerRun.Shown(output, 1);
            Assert.Contains("MainPanel", after);
            Assert.Contains("headPortraits [sprite]", after);
            Assert.DoesNotContain("WeChatLogInPanel", after);

            // A new start on the same save folder goes straight to MainPanel with the profile
            // picture set.
            var again = PlayerRun.Shown(PlayerRun.Run(save, "wait 6", "show UICanvas"));
            Assert.Contains("MainPanel", again);
            Assert.Contains("headPortraits [sprite]", again);
            Assert.DoesNotContain("WeChatLogInPanel", again);
        }
    }
}
