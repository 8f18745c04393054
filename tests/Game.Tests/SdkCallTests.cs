/*
 * Drives the Player program through its console `call` command to exercise SDKMananger's public
 * entry points and the views they open, then asserts on the printed text of each command. Each
 * test builds one command list, runs it on a fresh save, and slices the output with
 * PlayerRun.Shown by show index or After by the index of a repeated command. Some tests change the
 * shared server's state under its Gate lock and restore it in a finally block.
 * ServerWideSettingTests is in a collection that does not run in parallel because its changes
 * reach every player.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>SDKMananger's public calls and the views they open (jobs S7 to S15), run with the console's `call` after login.</summary>
    public class SdkCallTests
    {
        /// <summary>
        /// Flattens a mix of single command strings and command arrays into one list, keeping their
        /// order; any other argument type fails the cast.
        /// </summary>
        static string[] Cmds(params object[] parts) => parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

        /// <summary>
        /// Repeats a command sequence n times end to end; for example Times(2, a, b) gives a, b, a,
        /// b.
        /// </summary>
        static string[] Times(int n, params string[] cmds) => Enumerable.Repeat(cmds, n).SelectMany(c => c).ToArray();

        /// <summary>
        /// Counts literal, non-overlapping occurrences; the part is escaped so parentheses and
        /// brackets in view names are not read as regex syntax.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        /// <summary>The output of one command: from its echo to the next command.</summary>
        static string After(string output, string command, int index = 0) =>
            output.Split("\n> ").Where(x => x.StartsWith(command)).ElementAt(index);

        #region turntable (S7)

        /// <summary>
        /// Spins ten times, one free spin and then ad spins, and checks each settle view against
        /// the prize the server reported. It then checks the fragment total, the refused eleventh
        /// spin, and a second run where only fragment cells carry weight.
        /// </summary>
        [Fact]
        public void TurntableShowsEachServerPrizeAndRefusesASpinPastTheRound()
        {
            // One spin: play, wait for the result, show the settle view, then press its top button
            // twice with waits between. Each spin adds exactly one show, so show index i + 1 is
            // the settle view of spin i.
            var spin = new[] { "click TPTurntableView(Clone)/playBtn", "wait 6", "show TPTurntableSettleView(Clone)",
                "click TPTurntableSettleView(Clone)/topBtn", "wait 3", "click TPTurntableSettleView(Clone)/topBtn", "wait 1" };
            // Show order in this run: 0 is the wheel, 1 to 10 the settle views, 11 the
            // remaining-count text, 12 the fragment text, 13 the fragment view and 14 the canvas
            // after the eleventh spin.
            var output = PlayerRun.Run(PlayerRun.NewSave(), Cmds("wait 3", "call SDKMananger.ShowTurnTable", "wait 1", "show TPTurntableView(Clone)",
                Times(10, spin), "show TPTurntableView(Clone)/leftText", "show fragmentText",
                "click TPTurntableView(Clone)/fragmentBtn", "wait 1", "show TPFragmentView(Clone)", "click TPFragmentView(Clone)/closeBtn",
                "click TPTurntableView(Clone)/playBtn", "wait 6", "show TPCanvas"));
            var wheel = PlayerRun.Shown(output, 0);
            Assert.Contains("leftText [\"剩余次数:10\"]", wheel);
            // The freshly opened wheel has ten spins left and six cells; the two titles checked
            // are labels of two of those cells.
            Assert.Equal(6, Count(wheel, "oriItem(Clone)"));
            Assert.Contains("titleText [\"0.5\"]", wheel);
            Assert.Contains("otherTitleText [\"谢谢参与\"]", wheel);

            // Counted from the reported prizes so the fragment text and fragment view can be
            // checked against the same total.
            int fragments = 0;
            for (int i = 0; i < 10; i++)
            {
                // A spin's events may print after the click or during the following six-second
                // wait, so both slices are joined. The i-th of each belongs to spin i because only
                // the spin sequence and the final refused spin issue these two commands.
                var played = After(output, "click TPTurntableView(Clone)/playBtn", i) + After(output, "wait 6", i);
                // The settlement event has an optional result of the form count_type_amount. With
                // no result, groups 2 to 4 stay unmatched and the switch falls to its default
                // case. For example, result 3_1_5000 is the third spin, type 1, amount 5000.
                var prize = Regex.Match(played, "wheel_settlement_show \\{(\"result\":\"(\\d+)_(\\d)_(\\w+)\")?\\}");
                Assert.True(prize.Success, played);
                var settle = PlayerRun.Shown(output, i + 1);
                switch (prize.Groups[3].Value)
                {
                    case "1":
                        // Type 1 is cash. The amount is divided by 10000 and formatted with the
                        // default float ToString, so 5000 becomes 0.5 and the expected text is
                        // 0.5元.
                        var yuan = (float.Parse(prize.Groups[4].Value, CultureInfo.InvariantCulture) / 10000).ToString();
                        Assert.Contains($"rewardText [\"{yuan}元\"]", settle);
                        Assert.Contains("titleText [\"奖励翻倍\"]", settle);
                        break;
                    case "2":
                        Assert.Contains("rewardText [\"手机碎片\"]", settle);
                        Assert.Contains("titleText [\"碎片换现金\"]", settle);
                        fragments++;
                        break;
                    // Type 3 expects the fixed reward text X 5, whatever amount the server sent.
                    case "3":
                        Assert.Contains("rewardText [\"X 5\"]", settle);
                        break;
                    // Any other type, including no result at all, must log the no-prize event and
                    // leave no settle view to show.
                    default:
                        Assert.Contains("wheel_noprize", played);
                        Assert.Contains("no active object", settle);
                        break;
                }
                // When present, the count must equal the spin's one-based position, so the server
                // numbers spins within the round.
                if (prize.Groups[2].Success) Assert.Equal((i + 1).ToString(), prize.Groups[2].Value);
                // Only the first spin is free. Every later one goes through the rewarded ad, and
                // each spin shows exactly one of the two markers.
                Assert.Equal(i == 0, played.Contains("wheel_wheelpage_spinclick_free"));
                Assert.Equal(i > 0, played.Contains("adId:激励-幸运转盘"));
            }

            // After ten spins the remaining count reads zero, and the fragment text and view both
            // read the counted total out of 20.
            Assert.Contains("剩余次数:0", PlayerRun.Shown(output, 11));
            Assert.Contains($"fragmentText [\"{fragments}/20\"]", PlayerRun.Shown(output, 12));
            var fragmentView = PlayerRun.Shown(output, 13);
            Assert.Contains("titleText [\"集碎片 赢好礼\"]", fragmentView);
            Assert.Contains($"leftText [\"{fragments}/20\"]", fragmentView);
            // The eleventh spin is refused with the round-used-up reason, and the client shows a
            // generic network toast instead of a settle view.
            Assert.Contains("trackEvent wheel_spin_fail {\"reason\":\"本轮抽奖次数已用完\"}", output);
            var refused = PlayerRun.Shown(output, 14);
            Assert.DoesNotContain("TPTurntableSettleView", refused);
            Assert.Contains("网络开小差，请稍后重试～", refused);

            // A won fragment with no exchange offer: once claimed, the double button is shown.
            var t = PlayerRun.Server.State.turntable;
            // The weights are copied first so the finally block can restore each cell by index;
            // the turntable state is shared with every other test.
            var weights = t.cells.Select(c => c.weight).ToArray();
            // Under the lock, the exchange offer is turned off and only type 2 cells, the fragment
            // case above, keep any weight. This forces the spin onto a fragment.
            lock (PlayerRun.Server.Gate) { t.exchange = false; t.cells.ForEach(c => c.weight = c.type == 2 ? 1 : 0); }
            try
            {
                // Uses only the first three spin commands and then one top-button press. Show 0 is
                // the fresh settle view and show 1 the view after claiming.
                output = PlayerRun.Run(PlayerRun.NewSave(), "wait 3", "call SDKMananger.ShowTurnTable", "wait 1", spin[0], spin[1], spin[2],
                    "click TPTurntableSettleView(Clone)/topBtn", "wait 3", "show TPTurntableSettleView(Clone)");
            }
            finally
            {
                // Puts the exchange flag and every original weight back even if the run throws.
                lock (PlayerRun.Server.Gate) { t.exchange = true; for (int i = 0; i < weights.Length; i++) t.cells[i].weight = weights[i]; }
            }
            // Before the claim, the settle view has no bottom button. After the claim, the
            // fragment reward reads x1 and the double-reward title sits under bottomBtn.
            Assert.DoesNotContain("bottomBtn", PlayerRun.Shown(output, 0));
            Assert.Contains("rewardText [\"手机碎片 x1\"]", PlayerRun.Shown(output, 1));
            // The newline and four spaces require titleText to be printed on the line right after
            // bottomBtn, one level deeper.
            Assert.Contains("bottomBtn\n    titleText [\"奖励翻倍\"]", PlayerRun.Shown(output, 1));
        }

        #endregion

        #region envelopes (S8, S9, S10)

        /// <summary>
        /// Opens the bubble, moves and hides it, reopens and claims it, then claims it 19 more
        /// times, so the twenty-first open hits the daily cap. A second run with the bubble
        /// switched off on the server follows.
        /// </summary>
        [Fact]
        public void BubbleIsShownMovedHiddenThenClaimedByAdUntilTheDailyCap()
        {
            // One full claim: open at a position, tap, wait out the ad, close the settle view.
            var claim = new[] { "call SDKMananger.OpenBubbleRedAd 5,5", "wait 0.5", "click TPBubbleRedView(Clone)/redObj", "wait 4",
                "click TPRedSettleView(Clone)/closeBtn", "wait 1" };
            // IsOpenedBubbleRed is asked six times: before opening, after opening, after hiding,
            // after reopening, after the first claim, and after the capped open.
            var output = PlayerRun.Run(PlayerRun.NewSave(), Cmds("wait 3", "call SDKMananger.IsOpenedBubbleRed",
                "call SDKMananger.OpenBubbleRedAd 100,200,5", "call SDKMananger.IsOpenedBubbleRed", "show TPBubbleRedView(Clone)",
                "call SDKMananger.MoveBubbleRed 300,400", "wait 1", "call SDKMananger.HideBubbleRed", "call SDKMananger.IsOpenedBubbleRed",
                "call SDKMananger.OpenBubbleRedAd 10,20", "call SDKMananger.IsOpenedBubbleRed",
                "click TPBubbleRedView(Clone)/redObj", "wait 2", "show TPCanvas", "wait 2", "click TPRedSettleView(Clone)/closeBtn", "wait 1",
                "call SDKMananger.IsOpenedBubbleRed", Times(19, claim), "call SDKMananger.OpenBubbleRedAd 6,6", "call SDKMananger.IsOpenedBubbleRed"));
            // Each call echoes a line starting with = and its result. The captured words are
            // compared in order with the expected open states.
            var opened = Regex.Matches(output, "> call SDKMananger.IsOpenedBubbleRed\n= (\\w+)").Select(m => m.Groups[1].Value);
            Assert.Equal(new[] { "False", "True", "False", "True", "False", "False" }, opened);
            // The first bubble shown carries a guide element.
            Assert.Contains("newGuide", PlayerRun.Shown(output, 0));
            Assert.Contains("adId:激励-气泡红包", After(output, "click TPBubbleRedView(Clone)/redObj"));
            var settle = PlayerRun.Shown(output, 1);
            Assert.DoesNotContain("TPBubbleRedView", settle);
            // The award is any two-decimal amount from 0.00 to 0.99.
            Assert.Matches("awardText \\[\"0\\.\\d\\d元\"\\]", settle);
            Assert.Contains("OpenBubbleRedAd:SettleComplete", output);
            // One settlement event per successful claim: the first claim plus 19 repeats makes
            // twenty.
            Assert.Equal(20, Count(output, "trackEvent Bubble_settlement_show {\"source\":\"home\"}"));
            // The open after twenty claims closes with the max-limit reason.
            Assert.Contains("CloseBubbleRedAd:MaxLimit", After(output, "call SDKMananger.OpenBubbleRedAd 6,6"));
            // Switched off on the server: the bubble is refused and its info fetched again, with no award request.
            lock (PlayerRun.Server.Gate) PlayerRun.Server.State.games["GameBubble"].enabled = false;
            // The game entry is switched back on in finally so later tests see it enabled.
            try { output = PlayerRun.Run(PlayerRun.NewSave(), "wait 3", "call SDKMananger.OpenBubbleRedAd 5,5", "wait 1"); }
            finally { lock (PlayerRun.Server.Gate) PlayerRun.Server.State.games["GameBubble"].enabled = true; }
            Assert.Contains("CloseBubbleRedAd:ServerNo", output);
            // That open's output has no game-finished request.
            Assert.DoesNotContain("game/finished", After(output, "call SDKMananger.OpenBubbleRedAd"));
        }

        /// <summary>
        /// Claims the pass envelope once, reopens it to read the remaining count, closes it, then
        /// claims it 29 more times; the open after thirty claims must show nothing.
        /// </summary>
        [Fact]
        public void PassEnvelopeIsClaimedByAdTellsWhatIsLeftAndStopsAtTheDailyCap()
        {
            // One full claim: open, tap open, wait out the ad, close the settle view.
            var claim = new[] { "call SDKMananger.OpenPassRedAd", "wait 0.5", "click TPPassRedView(Clone)/openBtn", "wait 4",
                "click TPRedSettleView(Clone)/closeBtn", "wait 1" };
            // Show order: 0 the envelope view, 1 the canvas after the first claim, 2 the toast, 3
            // the remaining-count text on the second open, 4 the canvas after the capped open.
            var output = PlayerRun.Run(PlayerRun.NewSave(), Cmds("wait 3", "call SDKMananger.OpenPassRedAd", "wait 0.5",
                "show TPPassRedView(Clone)", "click TPPassRedView(Clone)/openBtn", "wait 2", "show TPCanvas", "wait 2",
                "click TPRedSettleView(Clone)/closeBtn", "wait 1", "show TPToastView(Clone)", "call SDKMananger.OpenPassRedAd", "wait 0.5",
                "show TPPassRedView(Clone)/leftText", "click TPPassRedView(Clone)/closeBtn", "wait 1",
                Times(29, claim), "call SDKMananger.OpenPassRedAd", "wait 0.5", "show TPCanvas"));
            var view = PlayerRun.Shown(output, 0);
            Assert.Contains("titleText [\"过关红包\"]", view);
            Assert.Contains("videoTips [\"看视频领取红包\"]", view);
            // A fresh player starts with 30 envelopes for the day; after one claim the count reads
            // 29.
            Assert.Contains("leftText [\"今日剩余红包<color=#10E200FF>30</color>个\"]", view);
            Assert.Contains("adId:激励-过关红包", After(output, "click TPPassRedView(Clone)/openBtn"));
            var settle = PlayerRun.Shown(output, 1);
            Assert.DoesNotContain("TPPassRedView", settle);
            Assert.Matches("awardText \\[\"0\\.\\d\\d元\"\\]", settle);
            // The toast after a claim says one more level is needed before the next envelope.
            Assert.Contains("再过1关可获得过关红包", PlayerRun.Shown(output, 2));
            Assert.Contains("<color=#10E200FF>29</color>", PlayerRun.Shown(output, 3));
            // The first claim plus 29 repeats makes thirty settlements; the second open was closed
            // without claiming.
            Assert.Equal(30, Count(output, "trackEvent pass_settlement_show"));
            // Index 31 is the last open: the first open, the second unclaimed open, and 29 claim
            // opens come before it.
            var capped = After(output, "call SDKMananger.OpenPassRedAd", 31);
            Assert.DoesNotContain("pass_show", capped);
            Assert.DoesNotContain("TPPassRedView", PlayerRun.Shown(output, 4));
        }

        [Fact]
        public void NewPlayerEnvelopeGivesItsAwardOnceAndIsNotOfferedAgain()
        {
            // Opens the new-player envelope, claims it through the confirm button, then calls Show
            // again to check that it is not offered twice.
            var output = PlayerRun.Run(PlayerRun.NewSave(), "wait 3", "call TPNewRewardView.Show", "wait 0.5", "show TPNewRewardView(Clone)",
                "click TPNewRewardView(Clone)/openBtn", "wait 1", "show TPCanvas", "click TPRedSettleView(Clone)/confirmBtn", "wait 1",
                "call TPNewRewardView.Show", "wait 1", "show TPCanvas");
            var view = PlayerRun.Shown(output, 0);
            Assert.Contains("titleText [\"恭喜获得新人专享红包\"]", view);
            Assert.Contains("videoTips [\"新人红包\"]", view);
            var settle = PlayerRun.Shown(output, 1);
            // The new-player award is a fixed 0.30 and makes up the whole balance of a fresh save.
            Assert.Contains("awardText [\"0.30元\"]", settle);
            Assert.Contains("balanceText [\"当前余额：0.30元\"]", settle);
            Assert.Contains("confirmText [\"立即提现\"]", settle);
            Assert.Contains("trackEvent register_reward_success", output);
            // Confirming this settle view plays no ad.
            Assert.DoesNotContain("adId:", After(output, "click TPRedSettleView(Clone)/confirmBtn"));
            // The second Show emits no dialog event and leaves no envelope or settle view on the
            // canvas, while the account still reads 0.30.
            var again = After(output, "call TPNewRewardView.Show", 1);
            Assert.DoesNotContain("register_dialog_show", again);
            var canvas = PlayerRun.Shown(output, 2);
            Assert.DoesNotContain("TPNewRewardView", canvas);
            Assert.DoesNotContain("TPRedSettleView", canvas);
            Assert.Contains("accountText [\"￥0.30\"]", canvas);
        }

        #endregion

        #region cash envelope and wallet (S11)

        [Fact]
        public void RedManagerOffersTheFirstEnvelopeAtOnceThenWaitsItsIntervalAndWithdrawsToAlipay()
        {
            // Show order: 0 before Init, 1 right after Init, 2 after opening, 3 the balance
            // button, 4 after the sixty-second wait but before the second trigger, 5 after the
            // second trigger, 6 the withdraw view.
            var output = PlayerRun.Run(PlayerRun.NewSave(), "wait 6", "click btnWeChatLogIn", "wait 3", "show RedManager", "call RedManager.Init", "wait 1", "show RedManager",
                "click waitPanel/waitOpenBtn", "wait 1", "show RedManager", "show btnCash", "click openPanel/openCloseBtn", "wait 1",
                "call RedManager.Triggered", "wait 60", "show RedManager", "call RedManager.Triggered", "wait 1", "show RedManager",
                "click smallRedBtn", "wait 1", "click accountWithdrawBtn", "wait 1", "show TPZfbWithdrawView(Clone)");
            // Logging in alone opens no envelope; Init opens the first one at once.
            Assert.DoesNotContain("redDialog", PlayerRun.Shown(output, 0));
            var first = PlayerRun.Shown(output, 1);
            // The first award is captured so later views can be checked for the same amount as
            // account, small account and balance.
            var award = Regex.Match(first, "awardText \\[\"(0\\.\\d\\d)元\"\\]").Groups[1].Value;
            Assert.NotEmpty(award);
            // The first envelope's waiting panel has no close button; the later one has it.
            Assert.DoesNotContain("waitCloseBtn", first);
            Assert.Contains("smallAccountText [\"0.00元\"]", first);
            Assert.Contains("adId:激励-现金红包", After(output, "click waitPanel/waitOpenBtn"));
            var opened = PlayerRun.Shown(output, 2);
            Assert.Contains($"accountText [\"{award}元\"]", opened);
            Assert.Contains($"smallAccountText [\"{award}元\"]", opened);
            Assert.Contains("bottomTip [\"红包金额可提现到支付宝\"]", opened);
            Assert.Contains($"balanceText [\"{award}元\"]", PlayerRun.Shown(output, 3));
            // The trigger right after the first claim is refused because its interval has not
            // passed.
            Assert.Contains("时间未到，不能触发红包", After(output, "call RedManager.Triggered", 0));
            Assert.DoesNotContain("redDialog", PlayerRun.Shown(output, 4));
            var next = PlayerRun.Shown(output, 5);
            Assert.Contains("waitPanel", next);
            Assert.Contains("nameText [\"猫咪旅行记\"]", next);
            Assert.Contains("waitCloseBtn", next);
            Assert.Matches("awardText \\[\"0\\.\\d\\d元\"\\]", next);
            Assert.Contains("aliAccountInput", PlayerRun.Shown(output, 6));
        }

        #endregion

        #region switches, sign, ads, login (S12 to S15)

        [Fact]
        public void TheStartsInitFetchesSignInfoAndSwitchesOnLoginAndOpensAds()
        {
            // Round-trips a JSON string containing a non-ASCII character through the DES helpers
            // with one key, and checks that AES produces non-empty output.
            Assert.Equal("{\"a\":\"猫\"}", ALRITRA.DESUtil.Decrypt(ALRITRA.DESUtil.Encrypt("{\"a\":\"猫\"}", "k3y4d3s8"), "k3y4d3s8"));
            Assert.NotEmpty(ALRITRA.AESUtil.Encrypt("text", "password"));
            // Gives the shared server an experiment for outAppController so the login fetches it
            // and logs its request as successful.
            lock (PlayerRun.Server.Gate) PlayerRun.Server.State.experiments["outAppController"] = new() { new() { ["out_app"] = "1" } };
            var output = PlayerRun.Run(PlayerRun.NewSave(), "wait 3", "call SDKMananger.ShowMixtureAd block_refresh", "wait 1");
            // All start-up work must appear in the output of the first wait: sign info, the four
            // control codes, the ad switches, the plan code and the experiment request.
            var login = After(output, "wait 3");
            Assert.Contains("GameBubble__Sign", login);
            foreach (var code in new[] { "Bubble_Reward_Control", "Eliminate_Score_Control", "Block_Form_Control", "Manual_Setting" })
                Assert.Contains("获取 " + code, login);
            Assert.Contains("isOpenAd----------------------True", login);
            Assert.Contains("isOpenRewardCloseBtn----------------------False", login);
            Assert.Contains("------------PlanCode：A", login);
            Assert.Contains("outAppController......请求成功！", login);
            Assert.Contains("startAB {\"items\":[{\"business_code\":\"outAppController\"", login);
            // The refresh tool ad requested after login reports its success event.
            Assert.Contains("trackEvent Refresh_Tool_Video_Suc", output);
        }

        [Fact]
        public void SignAwardRunsTheCallbackOnceAndTheSecondClaimOfTheDayIsRefused()
        {
            var output = PlayerRun.Run(PlayerRun.NewSave(), "wait 3", "call SDKMananger.GetSingAward first", "wait 1",
                "call SDKMananger.GetSingAward second", "wait 1");
            // Only the first claim's callback runs; the second claim of the same day yields a
            // failure event instead.
            Assert.Contains("callback first()", output);
            Assert.Contains("trackEvent addcoin_success {\"gamecode\":\"GameBubble__Sign\"}", After(output, "call SDKMananger.GetSingAward first"));
            Assert.DoesNotContain("callback second", output);
            Assert.Contains("trackEvent addcoin_fail", After(output, "call SDKMananger.GetSingAward second"));
        }

        [Fact]
        public void AdsPlayThroughTheDeviceWithOneTrackAndTheirRewardAndFeedViewsShowAndClose()
        {
            // block_hammer is requested twice back to back, then another ad id, then a feed view
            // that is later dismissed.
            var output = PlayerRun.Run(PlayerRun.NewSave(), "wait 3", "call SDKMananger.ShowMixtureAd block_hammer",
                "call SDKMananger.ShowMixtureAd block_hammer", "wait 1", "call SDKMananger.ShowMixtureAd other", "wait 1",
                "call SDKMananger.ShowMixtureView feed 1 0.5 shown failed hidden", "wait 1", "call SDKMananger.DismissMixtureView feed", "wait 1");
            // The two request slices and the following wait together must hold one ad, one tool
            // success event, one reward callback and one close.
            var hammer = After(output, "call SDKMananger.ShowMixtureAd block_hammer", 0) + After(output, "call SDKMananger.ShowMixtureAd block_hammer", 1)
                + After(output, "wait 1", 0);
            Assert.Equal(1, Count(hammer, "adId:block_hammer"));
            Assert.Equal(1, Count(hammer, "trackEvent Hammer_Tool_Video_Suc"));
            Assert.Equal(1, Count(hammer, "激励回调"));
            Assert.Equal(1, Count(hammer, "⼴告关闭"));
            // Any other ad id plays without a tool tracking event.
            var other = After(output, "call SDKMananger.ShowMixtureAd other") + After(output, "wait 1", 1);
            Assert.Contains("展示成功:other", other);
            Assert.DoesNotContain("Tool_Video", other);
            // The last three arguments name callbacks; the shown one fires during the next wait
            // and the hidden one on dismiss.
            Assert.Contains("MixtureView feed shown at 0.5", output);
            Assert.Contains("callback shown(feed)", After(output, "wait 1", 2));
            Assert.Contains("callback hidden(feed)", After(output, "call SDKMananger.DismissMixtureView feed"));
        }

        [Fact]
        public void LoginCallsAnswerOneForTheGuestAndTwoForWeChat()
        {
            var output = PlayerRun.Run(PlayerRun.NewSave(), "call SDKMananger.VisitorLogin guest", "wait 3", "call SDKMananger.WeiXinLogin wx", "wait 3");
            // The callbacks report 1 for the guest login and 2 for WeChat, each with true.
            Assert.Contains("callback guest(1, True)", output);
            Assert.Contains("callback wx(2, True)", output);
            Assert.Contains("trackEvent login_wechatlogin_success", output);
        }

        #endregion
    }

    /// <summary>
    /// Tests in this collection run one at a time and the collection is not run alongside any
    /// other.
    /// </summary>
    [CollectionDefinition("server switches", DisableParallelization = true)]
    public class ServerSwitches { }

    /// <summary>Runs alone: each test changes a setting of the server for every player.</summary>
    [Collection("server switches")]
    public class ServerWideSettingTests
    {
        [Fact]
        public void WithTheAdSwitchOffAnAdReportsItsFailure()
        {
            // The switch dictionary is written only under Gate and set back to 1 in finally.
            var switches = PlayerRun.Server.State.strategies["function-switch"];
            string output;
            lock (PlayerRun.Server.Gate) switches["ad"] = "0";
            try { output = PlayerRun.Run(PlayerRun.NewSave(), "wait 3", "call SDKMananger.ShowMixtureAd block_hammer", "wait 1"); }
            finally { lock (PlayerRun.Server.Gate) switches["ad"] = "1"; }
            // With ads off, the start-up log shows the switch as false, no ad plays, and the tool
            // reports failure.
            Assert.Contains("isOpenAd----------------------False", output);
            Assert.DoesNotContain("adId:block_hammer", output);
            Assert.Contains("trackEvent Hammer_Tool_Video_Failed", output);
        }

        [Fact]
        public void RedManagerStartsWithNoWeChatWithdrawOption()
        {
            var options = PlayerRun.Server.State.withdrawOptions;
            // A copy of the full list lets finally restore the options in their original order.
            var all = options.ToList();
            string output;
            // Removing every WeChat option makes Init run with none; the envelope must still show
            // with no out-of-range exception.
            lock (PlayerRun.Server.Gate) options.RemoveAll(o => o.paymentType == "Wechat");
            try { output = PlayerRun.Run(PlayerRun.NewSave(), "wait 3", "call RedManager.Init", "wait 1", "show RedManager"); }
            finally { lock (PlayerRun.Server.Gate) { options.Clear(); options.AddRange(all); } }
            Assert.DoesNotContain("ArgumentOutOfRangeException", output);
            Assert.Matches("awardText \\[\"0\\.\\d\\d元\"\\]", PlayerRun.Shown(output));
        }
    }
}
