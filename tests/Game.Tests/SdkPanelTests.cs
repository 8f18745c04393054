/*
 * Covers the reward features reached from the main panel by running the Player program with
 * scripted clicks, waits and shows, then matching the printed view trees. Several tests first log
 * a save in through BoundPlayer, which edits that player's account on the shared server under its
 * Gate lock and saves the server state. The next run of the same save then starts from the edited
 * balance or counts. Tests that change a server-wide setting restore it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>The reward SDK from the main panel: daily tasks, settle view, withdraw, countdown envelopes, toast and loading, tracking.</summary>
    public class SdkPanelTests
    {
        /// <summary>
        /// Waits for start-up, taps the WeChat login button, then waits for the login to finish.
        /// </summary>
        static readonly string[] Login = { "wait 6", "click btnWeChatLogIn", "wait 3" };

        /// <summary>
        /// Flattens single commands and command arrays into one list, keeping their order.
        /// </summary>
        static string[] Cmds(params object[] parts) => parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

        /// <summary>The server PlayerRun started in this process.</summary>
        static ServerHost Server => PlayerRun.Server;

        /// <summary>A save whose player has logged in with WeChat once; then its account on the server is changed by edit.</summary>
        static string BoundPlayer(Action<Account> edit)
        {
            // The first run only logs in, which creates the account on the server and the device
            // file in the save.
            var save = PlayerRun.NewSave();
            PlayerRun.Run(save, Login);
            // The account is found by the device id the client wrote to device.json in its save
            // folder.
            var device = (string)JObject.Parse(File.ReadAllText(Path.Combine(save, "device.json")))["androidId"];
            // The edit runs under the lock; the state is then saved so the change outlasts this
            // call.
            lock (Server.Gate) edit(Server.State.accounts[device]);
            Server.Save();
            return save;
        }

        /// <summary>The lines of the shown task row with this title.</summary>
        static string Row(string shown, string title) =>
            shown.Split("item(Clone)").Single(r => r.Contains($"title [\"{title}\"]"));

        #region daily tasks and the settle view (S1, S6)

        [Fact]
        public void TaskReachedByBindingWeChatIsListedClaimedAndMarkedReceived()
        {
            var save = PlayerRun.NewSave();
            // Logging in during an earlier run completes the bind task, and the second run starts
            // already logged in from the same save.
            PlayerRun.Run(save, Login);
            // Show order: 0 the task button, 1 the task list, 2 the settle view, 3 the list after
            // the claim, 4 the task button, 5 the balance button.
            var output = PlayerRun.Run(save, "wait 6", "show btnTask", "click btnTask", "wait 1", "show TPDailyTaskView(Clone)",
                "click item(Clone)/imageBtn", "wait 1", "show TPRedSettleView(Clone)", "wait 3",
                "click TPRedSettleView(Clone)/closeBtn", "wait 2", "show TPDailyTaskView(Clone)", "show btnTask", "show btnCash");
            Assert.Contains("canReceiveButton", PlayerRun.Shown(output, 0));
            var list = PlayerRun.Shown(output, 1);
            // Six task rows are listed; the bind row is done at 1/1 with a red dot and a 0.20
            // reward, and the three-video row is at 0/3 with no dot.
            Assert.Equal(6, Regex.Matches(list, @"item\(Clone\)").Count);
            var bind = Row(list, "绑定微信");
            Assert.Contains("progressTip [\"1/1\"]", bind);
            Assert.Contains("redPoint", bind);
            Assert.Contains("amout [\"0.20元\"]", bind);
            Assert.Contains("progressTip [\"0/3\"]", Row(list, "观看3次视频"));
            Assert.DoesNotContain("redPoint", Row(list, "观看3次视频"));
            // Claiming the bind task gives 0.20, which is the whole balance.
            var settle = PlayerRun.Shown(output, 2);
            Assert.Contains("awardText [\"0.20元\"]", settle);
            Assert.Contains("balanceText [\"当前余额：0.20元\"]", settle);
            // After the claim the row shows as received without a dot, and the task button loses
            // its can-receive mark.
            var after = Row(PlayerRun.Shown(output, 3), "绑定微信");
            Assert.Contains("imageReceivedBtn", after);
            Assert.DoesNotContain("redPoint", after);
            Assert.DoesNotContain("canReceiveButton", PlayerRun.Shown(output, 4));
            Assert.Contains("balanceText [\"0.20元\"]", PlayerRun.Shown(output, 5));
        }

        [Fact]
        public void SettleDoublesByAdUpdatesTheBalanceAndTheDoubleCountsAsATaskStep()
        {
            // Show order: 0 the settle view, 1 after doubling, 2 the canvas, 3 the balance button.
            var output = PlayerRun.Run(PlayerRun.NewSave(), Cmds(Login, "click btnTask", "wait 1", "click item(Clone)/imageBtn", "wait 1",
                "show TPRedSettleView(Clone)", "click TPRedSettleView(Clone)/confirmBtn", "wait 3", "show TPRedSettleView(Clone)",
                "click TPRedSettleView(Clone)/closeBtn", "wait 2", "show TPCanvas", "show btnCash"));
            Assert.Contains("confirmText [\"领取双倍金额\"]", PlayerRun.Shown(output, 0));
            var doubled = PlayerRun.Shown(output, 1);
            // Doubling the 0.20 award through an ad makes it 0.40, the whole balance, and the
            // confirm button turns into withdraw.
            Assert.Contains("awardText [\"0.40元\"]", doubled);
            Assert.Contains("balanceText [\"当前余额：0.40元\"]", doubled);
            Assert.Contains("confirmText [\"立即提现\"]", doubled);
            var canvas = PlayerRun.Shown(output, 2);
            Assert.DoesNotContain("TPRedSettleView", canvas);
            // The double completes the double-once task and adds one step to the three-video task.
            var doubleTask = Row(canvas, "翻倍领取1次奖励");
            Assert.Contains("progressTip [\"1/1\"]", doubleTask);
            Assert.Contains("redPoint", doubleTask);
            Assert.Contains("progressTip [\"1/3\"]", Row(canvas, "观看3次视频"));
            // A feed view named for the daily-task double is shown with the sizes 720 and 1200.
            Assert.Contains("MixtureView 信息流-每日任务-双倍 shown at 720 height 1200", output);
            Assert.Contains("balanceText [\"0.40元\"]", PlayerRun.Shown(output, 3));
        }

        #endregion

        #region withdraw (S2, S3, S4)

        [Fact]
        public void BalanceButtonOpensTheEntranceWithShareCopyAndWithdraw()
        {
            // The edited account is captured so the second part can set its option uses directly.
            Account account = null;
            // 12345 coins display as 1.23: 12345 / 10000 = 1.2345, shown to two decimals.
            var save = BoundPlayer(a => { a.coins = 12345; account = a; });
            // Show order: 0 the balance button, 1 the entrance, 2 the toast after the service
            // button, 3 the canvas after withdraw.
            var output = PlayerRun.Run(save, "wait 6", "show btnCash", "click btnCash", "wait 1", "show TPWithdrawEntranceView(Clone)",
                "click customerServiceBtn", "show TPToastView(Clone)", "click invitelBtn",
                "click TPWithdrawEntranceView(Clone)/withdrawBtn", "wait 1", "show TPCanvas");
            Assert.Contains("balanceText [\"1.23元\"]", PlayerRun.Shown(output, 0));
            var entrance = PlayerRun.Shown(output, 1);
            Assert.Contains("accountText [\"￥1.23\"]", entrance);
            // The user name is a fixed prefix followed by four hexadecimal digits.
            Assert.Matches("nameText \\[\"微信用户[0-9A-F]{4}\"\\]", entrance);
            Assert.Contains("成功复制客服QQ,欢迎联系～", PlayerRun.Shown(output, 2));
            // The invite button shares fixed text aimed at the WeChat package.
            Assert.Contains("NativeShare.Share text=\"我在猫咪旅行记里领到了现金红包，快来一起玩吧！\" target=com.tencent.mm", output);
            Assert.Contains("TPWxWithdrawView(Clone)", PlayerRun.Shown(output, 3));

            // This account has used up every WeChat option: the list comes empty, the entrance still starts.
            var wx = Server.State.withdrawOptions.Where(o => o.paymentType == "Wechat" && o.maxTimes == 0).ToList();
            lock (Server.Gate)
            {
                wx.ForEach(o => o.maxTimes = int.MaxValue);
                foreach (var o in Server.State.withdrawOptions) account.optionUses[o.id] = o.maxTimes;
            }
            try { output = PlayerRun.Run(save, "wait 6", "click btnCash", "wait 1", "click TPWithdrawEntranceView(Clone)/withdrawBtn", "show TPToastView(Clone)"); }
            finally { lock (Server.Gate) wx.ForEach(o => o.maxTimes = 0); }
            // The entrance must start without an out-of-range exception, still show the withdraw
            // feed view, and answer the withdraw tap with the network toast.
            Assert.DoesNotContain("ArgumentOutOfRangeException", output);
            Assert.Contains("MixtureView 信息流-提现 shown", output);
            Assert.Contains("网络开小差，请稍后重试～", PlayerRun.Shown(output));
        }

        [Fact]
        public void WeChatWithdrawDeductsACoveredAmountWaitsTheOnlineTimeAndRefusesOneTheBalanceLacks()
        {
            // 14000 coins is 1.40.
            var save = BoundPlayer(a => a.coins = 14000);
            // One withdraw: tap, wait, show the view, confirm.
            var withdraw = new[] { "click TPWxWithdrawView(Clone)/withdrawBtn", "wait 2", "show TPWxWithdrawView(Clone)",
                "click TPWxWithdrawView(Clone)/confirmPanel/confirmBtn" };
            // Show order: 0 the view before, 1 after the first withdraw, 2 the toast after the
            // next tap, 3 the view after the second withdraw, 4 the toast, 5 the balance button.
            var output = PlayerRun.Run(save, Cmds("wait 6", "click btnCash", "wait 1", "click TPWithdrawEntranceView(Clone)/withdrawBtn", "wait 1",
                "show TPWxWithdrawView(Clone)", withdraw, "click TPWxWithdrawView(Clone)/withdrawBtn", "show TPToastView(Clone)", "wait 1800",
                withdraw, "click TPWxWithdrawView(Clone)/withdrawBtn", "show TPToastView(Clone)", "show btnCash"));
            var before = PlayerRun.Shown(output, 0);
            // At 1.40 the new-comer option is 0.3. Withdrawing it leaves 1.40 - 0.3 = 1.10, and
            // the next option offered is 1.
            Assert.Contains("accountText [\"1.40\"]", before);
            Assert.Contains("accountText [\"0.3元\"]", before);
            Assert.Contains("newComerImage", before);
            var after = PlayerRun.Shown(output, 1);
            Assert.Contains("confirmPanel", after);
            Assert.Contains("accountText [\"1.10\"]", after);
            Assert.DoesNotContain("0.3元", after);
            Assert.Contains("accountText [\"1元\"]", after);
            // A tap right after the first withdraw is refused with the seconds of online time
            // still needed. The 1800-second wait covers that time, and the 1 withdraw leaves 0.10.
            Assert.Contains("您还需要在线1785秒才可以提现哦!", PlayerRun.Shown(output, 2));
            Assert.Contains("accountText [\"0.10\"]", PlayerRun.Shown(output, 3));
            Assert.DoesNotContain("NullReferenceException", output);
            Assert.Contains("trackEvent withdraw_click {\"result\":\"0\"}", output);
            // With 0.10 left, the next tap is refused for lack of balance.
            Assert.Contains("当前余额不足", PlayerRun.Shown(output, 4));
            Assert.Contains("balanceText [\"0.10元\"]", PlayerRun.Shown(output, 5));
        }

        [Fact]
        public void AlipayWithdrawNeedsAnAffordableOptionAccountAndNameThenDeductsInCoins()
        {
            // 12000 coins is 1.20; option 5 costs more than that, and option 1 leaves 0.20, so it
            // takes 1.00.
            var save = BoundPlayer(a => a.coins = 12000);
            const string view = "TPZfbWithdrawView(Clone)";
            // Show order: 0 the balance toast, 1 the empty-field toast for a name without an
            // account, 2 the confirm panel, 3 the canvas, 4 the balance button.
            var output = PlayerRun.Run(save, "wait 6", "call TPZfbWithdrawView.Show", "wait 1",
                $"click {view}/options/5", "show TPToastView(Clone)",
                $"click {view}/options/1", $"type {view}/nameInput 张三", $"click {view}/withdrawBtn", "show TPToastView(Clone)",
                $"type {view}/aliAccountInput 13800138000", $"click {view}/withdrawBtn", $"show {view}/confirmPanel",
                $"click {view}/confirmPanel/confirmBtn", "wait 1", "show TPCanvas", "show btnCash");
            Assert.Contains("当前余额不足!", PlayerRun.Shown(output, 0));
            Assert.Contains("帐号或姓名不能为空!", PlayerRun.Shown(output, 1));
            var confirm = PlayerRun.Shown(output, 2);
            Assert.Contains("帐号：13800138000", confirm);
            Assert.Contains("姓名：张三", confirm);
            var done = PlayerRun.Shown(output, 3);
            Assert.Contains("提现申请已提交!", done);
            Assert.Contains("accountText [\"0.20元\"]", done);
            Assert.Contains("balanceText [\"0.20元\"]", PlayerRun.Shown(output, 4));
        }

        #endregion

        #region countdown envelopes (S5)

        [Fact]
        public void HomeEnvelopeCountsDownOpensItsViewAndStartsAgainAfterTheClaim()
        {
            // Show order: 0 the button at login, 1 after sixty seconds, 2 the envelope view, 3 the
            // settle view, 4 the canvas after closing, 5 the button again.
            var output = PlayerRun.Run(PlayerRun.NewSave(), Cmds(Login, "show btnRed", "click btnRed", "wait 60", "show btnRed",
                "click btnRed", "wait 1", "show TPCdRedFixView(Clone)", "click TPCdRedFixView(Clone)/openBtn", "wait 3",
                "show TPRedSettleView(Clone)", "wait 3", "click TPRedSettleView(Clone)/closeBtn", "wait 2", "show TPCanvas", "show btnRed"));
            // Right after login the countdown is under a minute, and the click before it ends
            // fails with a not-yet reason.
            Assert.Matches("cdText \\[\"00:00:[0-5][0-9]\"\\]", PlayerRun.Shown(output, 0));
            Assert.Contains("TPCdRedButton OnShowFailed : HomeRed  Reason:TimeNoYet", output);
            Assert.Contains("cdText [\"可领取\"]", PlayerRun.Shown(output, 1));
            var red = PlayerRun.Shown(output, 2);
            Assert.Contains("titleText [\"首页红包\"]", red);
            Assert.Contains("videoTips [\"看视频领取红包\"]", red);
            Assert.Contains("SOLRIFEN 激励-首页红包  成功展示", output);
            // The home envelope awards 0.05 to 0.15.
            Assert.Matches("awardText \\[\"0\\.(0[5-9]|1[0-5])元\"\\]", PlayerRun.Shown(output, 3));
            Assert.Contains("TPCdRedButton OnOpen : HomeRed", output);
            Assert.Contains("TPCdRedButton OnHide : HomeRed", output);
            Assert.DoesNotContain("TPCdRed", PlayerRun.Shown(output, 4));
            // After the claim the countdown restarts and reads somewhere in the fifties.
            Assert.Matches("cdText \\[\"00:00:5[0-9]\"\\]", PlayerRun.Shown(output, 5));
        }

        [Fact]
        public void GeneralEnvelopeOpensAtOnceForTheDaysFirstClaimThenWaitsItsCountdown()
        {
            // Shows the general envelope and then the canvas.
            var show = new[] { "call TPCdRedManager.ShowRed TimeRed", "wait 1", "show TPCanvas" };
            // Show order: 0 the first envelope, 1 its settle view, 2 the canvas right after the
            // claim, 3 the canvas after 120 seconds.
            var output = PlayerRun.Run(PlayerRun.NewSave(), Cmds(Login, show, "click TPCdRedView(Clone)/openBtn", "wait 3",
                "show TPRedSettleView(Clone)", "wait 3", "click TPRedSettleView(Clone)/closeBtn", "wait 2", show, "wait 120", show));
            Assert.Contains("titleText [\"定时红包\"]", PlayerRun.Shown(output, 0));
            Assert.Contains("SOLRIFEN 激励-定时红包  成功展示", output);
            // This envelope awards 0.03 to 0.10.
            Assert.Matches("awardText \\[\"0\\.(0[3-9]|10)元\"\\]", PlayerRun.Shown(output, 1));
            // A show right after the claim opens nothing; after 120 seconds it opens with four
            // left for the day.
            Assert.DoesNotContain("TPCdRedView", PlayerRun.Shown(output, 2));
            Assert.Contains("今日剩余红包<color=#10E200FF>4</color>个", PlayerRun.Shown(output, 3));
        }

        [Fact]
        public void TheDailyCapStopsTheEnvelopeUntilMidnight()
        {
            // The claim counter is preset to 9, so the claim made in this run brings it to the cap
            // the test then expects.
            var save = BoundPlayer(a => a.daily["claim:GameBubble__HomeRed"] = 9);
            var output = PlayerRun.Run(save, "wait 6", "wait 60", "click btnRed", "wait 1", "click TPCdRedFixView(Clone)/openBtn", "wait 6",
                "click TPRedSettleView(Clone)/closeBtn", "wait 2", "show btnRed", "click btnRed", "wait 1", "show TPCanvas");
            Assert.Contains("TPCdRedButton OnOpen : HomeRed", output);
            // The client's clock: UTC shifted by the zone its login sent, plus the simulated minute.
            var now = DateTime.UtcNow + TimeSpan.Parse(DateTime.UtcNow.ToString("zzz").TrimStart('+'));
            var midnight = now.Date.AddDays(1) - now;
            var shown = Regex.Match(PlayerRun.Shown(output, 0), "cdText \\[\"(\\d\\d):(\\d\\d):(\\d\\d)\"\\]").Groups;
            var left = new TimeSpan(int.Parse(shown[1].Value), int.Parse(shown[2].Value), int.Parse(shown[3].Value));
            // The shown countdown may be up to five minutes shorter than the time to the client's
            // midnight, which absorbs the simulated waits and run time.
            Assert.InRange((midnight - left).TotalMinutes, 0, 5);
            Assert.Contains("TPCdRedButton OnShowFailed : HomeRed  Reason:MaxLimit", output);
            Assert.DoesNotContain("TPCdRedFixView", PlayerRun.Shown(output, 1));
        }

        [Fact]
        public void ClosedSurpriseEnvelopeLeavesItsButtonThatOpensItAgain()
        {
            // Show order: 0 the main panel before the surprise envelope, 1 the canvas after
            // closing it, 2 the canvas after tapping its button.
            var output = PlayerRun.Run(PlayerRun.NewSave(), Cmds(Login, "wait 30", "show MainPanel", "call SDKMananger.ShowAutoRed", "wait 1",
                "click TPCdRedAutoView(Clone)/closeBtn", "wait 2", "show TPCanvas", "click btnAutoRed/btnGameObject", "wait 1", "show TPCanvas"));
            // The entry button exists only after the surprise envelope has been shown and closed.
            Assert.DoesNotContain("btnAutoRed", PlayerRun.Shown(output, 0));
            Assert.DoesNotContain("TPCdRedAutoView", PlayerRun.Shown(output, 1));
            Assert.Contains("trackEvent autogame_entrance_click", output);
            Assert.Contains("titleText [\"惊喜红包\"]", PlayerRun.Shown(output, 2));
        }

        [Fact]
        public void SdkCallsDriveTheCountdownAndSurpriseEnvelopes()
        {
            // Two callback sets for the fixed envelope are registered in turn, each followed by
            // CdRedManagerView, before ShowFixRed is called early and again after a minute.
            var output = PlayerRun.Run(PlayerRun.NewSave(), Cmds(Login,
                "call SDKMananger.AddFixRedEvent fixDone fixTick fixGot fixFail", "call SDKMananger.CdRedManagerView", "wait 1",
                "call SDKMananger.AddFixRedEvent againDone againTick againGot againFail", "call SDKMananger.CdRedManagerView", "wait 1",
                "call SDKMananger.ShowFixRed", "wait 60", "call SDKMananger.ShowFixRed", "wait 1", "show TPCanvas",
                "click TPCdRedFixView(Clone)/closeBtn", "wait 1",
                "call SDKMananger.AddAutoRedEvent autoGot autoDone", "call SDKMananger.ShowAutoRed", "wait 1", "show TPCanvas",
                "click TPCdRedAutoView(Clone)/openBtn", "wait 3", "show TPCanvas"));
            // Only output before the done callback is searched: both fail callbacks and a tick of
            // 30 must come before it.
            var beforeDone = output.Substring(0, output.IndexOf("callback fixDone()", StringComparison.Ordinal));
            Assert.Contains("callback fixFail()", beforeDone);
            Assert.Contains("callback againFail()", beforeDone);
            Assert.Contains("callback fixTick(30)", beforeDone);
            // Show order: 0 the fixed view, 1 after opening the surprise view, 2 after claiming
            // it.
            Assert.Contains("titleText [\"限时红包\"]", PlayerRun.Shown(output, 0));
            var auto = PlayerRun.Shown(output, 1);
            // Closing the fixed view leaves only the surprise view, and opening that one replaces
            // it with the settle view.
            Assert.DoesNotContain("TPCdRedFixView", auto);
            Assert.Contains("titleText [\"惊喜红包\"]", auto);
            Assert.Contains("trackEvent autogame_show_success", output);
            Assert.Contains("callback autoGot()", output);
            var settled = PlayerRun.Shown(output, 2);
            Assert.Contains("TPRedSettleView(Clone)", settled);
            Assert.DoesNotContain("TPCdRedAutoView", settled);
        }

        [Fact]
        public void ClosesCountOnceTowardTheInterstitialScheduleAndAnUnconfiguredCodeOpensNoView()
        {
            var codes = new[] { "GameBubble__CountDown", "GameBubble__PopUp", "GameBubble__*" };
            // The original settings are kept, and each code gets a JSON copy instead of an
            // in-place edit, so finally can put the untouched originals back.
            var saved = codes.ToDictionary(c => c, c => Server.State.games[c]);
            lock (Server.Gate)
                foreach (var c in codes)
                {
                    var g = JObject.FromObject(saved[c]).ToObject<GameSetting>();
                    (g.interstitial, g.interstitialBegin, g.interstitialClose, g.interstitialMax) = (true, 2, 1, 10);
                    Server.State.games[c] = g;
                }
            string output;
            try
            {
                // Three rounds of show, wait, close and wait for one view.
                string[] Close(string show, string view) => Enumerable.Repeat(new[] { show, "wait 1", $"click {view}/closeBtn", "wait 2" }, 3).SelectMany(x => x).ToArray();
                // StartCd and ShowRed with an unconfigured code must not throw, and the final
                // canvas holds no fixed view.
                output = PlayerRun.Run(PlayerRun.NewSave(), Cmds(Login, "call SDKMananger.CdRedManagerView", "call TPCdRedManager.StartCd Nope", "wait 61",
                    Close("call SDKMananger.ShowFixRed", "TPCdRedFixView(Clone)"), Close("call SDKMananger.ShowAutoRed", "TPCdRedAutoView(Clone)"),
                    Close("call TPCdRedManager.ShowRed TimeRed", "TPCdRedView(Clone)"), "wait 40", "call TPCdRedManager.ShowRed Nope", "wait 1", "show TPCanvas"));
            }
            finally
            {
                lock (Server.Gate) foreach (var c in codes) Server.State.games[c] = saved[c];
            }
            foreach (var name in new[] { "限时", "惊喜", "定时" })
                Assert.Equal(1, Regex.Matches(output, $"插屏-{name}红包-关闭  成功展示").Count);
            Assert.DoesNotContain("NullReferenceException", output);
            Assert.DoesNotContain("TPCdRedFixView", PlayerRun.Shown(output, 0));
        }

        #endregion

        #region toast, loading, tracking (S16, S17)

        [Fact]
        public void ToastFadesAfterItsTimeAndLoadingCancelsOnlyAfterThreeSeconds()
        {
            // Show order: 0 the toast after one second, 1 after three seconds, 2 the canvas after
            // an early tap on loading, 3 the canvas after a tap past three seconds.
            var output = PlayerRun.Run(PlayerRun.NewSave(), "wait 1", "call TPToastView.Show 网络开小差", "wait 1", "show TPToastView(Clone)",
                "wait 2", "show TPToastView(Clone)", "call TPLoadingView.Show", "click TPLoadingView(Clone)", "wait 1", "show TPCanvas",
                "wait 3", "click TPLoadingView(Clone)", "wait 1", "show TPCanvas");
            var toast = PlayerRun.Shown(output, 0);
            Assert.Contains("contentText [\"网络开小差\"]", toast);
            // The toast is opaque one second in and at alpha 0 two seconds later.
            Assert.DoesNotContain("alpha 0", toast);
            Assert.Contains("TPToastView(Clone) [alpha 0]", PlayerRun.Shown(output, 1));
            // A tap on the loading view right away leaves it open; a tap after the three-second
            // wait closes it.
            Assert.Contains("TPLoadingView(Clone)", PlayerRun.Shown(output, 2));
            Assert.DoesNotContain("TPLoadingView", PlayerRun.Shown(output, 3));
        }

        [Fact]
        public void TrackCallsReachTheDevice()
        {
            var output = PlayerRun.Run(PlayerRun.NewSave(), Cmds(Login, "click btnTask", "wait 1", "call SDKMananger.Track 提现-0.3元-点击 3"));
            Assert.Contains("trackEvent dailytask_entrance_show {}", output);
            Assert.Contains("trackEvent dailytask_entrance_click {}", output);
            Assert.Contains("trackEvent dailytask_list_availableshow {\"availname\":\"绑定微信\"}", output);
            // Track takes an event name and a value; the device gets that name as the event and as
            // the single key, with the value as a string.
            Assert.Contains("trackEvent 提现-0.3元-点击 {\"提现-0.3元-点击\":\"3\"}", output);
        }

        #endregion
    }
}
