/*
 * Drives the cat game end to end through PlayerRun. Each test starts from a fresh save folder,
 * sends console commands (wait, click, type, drag, show, call), then checks the dumps printed by
 * the show commands and the JSON written to PlayerData.dat. Run puts the login and real-name steps
 * from LoggedIn first, so most tests begin at MainPanel. Tests that need the very first start, or
 * a later start on the same folder, call PlayerRun.Run directly. Shown(output, i) is read as the
 * i-th show command's dump, counted from zero in command order, so adding or removing a show
 * shifts every later index.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The cat game's jobs (G3 to G17), each run through the Player and its console.</summary>
    public class CatGameTests
    {
        /// <summary>First start: WeChat login, then the real-name check passed, leaving MainPanel.</summary>
        static readonly string[] LoggedIn =
        {
            "wait 6", "click btnWeChatLogIn", "wait 2",
            "type InputFieldName 张三", "type InputFieldID 110105850101001", "click btnSubmit",
        };

        /// <summary>
        /// Puts LoggedIn before the given commands, so the test begins at MainPanel with a valid
        /// adult ID already submitted.
        /// </summary>
        static string Run(string save, params string[] commands) => PlayerRun.Run(save, LoggedIn.Concat(commands).ToArray());

        /// <summary>
        /// Rereads the file on every call, so the result reflects whatever the last run wrote to
        /// the save folder.
        /// </summary>
        static JsonNode Saved(string save) => JsonNode.Parse(File.ReadAllText(Path.Combine(save, "PlayerData.dat")));

        /// <summary>
        /// Takes the decimal number out of the remaining-distance phrase in a dump. With no match
        /// the group is empty and float.Parse throws FormatException, which fails the test.
        /// </summary>
        static float MetresLeft(string shown) => float.Parse(Regex.Match(shown, @"还有 ([\d.]+) 米").Groups[1].Value);

        /// <summary>
        /// Every submit is followed by a show of the tip, so tip i in the list below is the i-th
        /// show.
        /// </summary>
        [Fact]
        public void RealNameCheckTipsEachBrokenRuleThenSavesAValidIdAndCloses()
        {
            var save = PlayerRun.NewSave();
            // Each number breaks one rule: length 16; region 99 (15 digits); region 99; month 13; check digit; then a minor's.
            string[] ids = { "1101051985010100", "990105851231002", "990105198501010016", "11010519851301001X", "110105198501010013", "110105201501010017" };
            // The first four submits test the name: empty, a Latin name, one character, then a
            // valid name with the ID field still empty.
            var commands = new[] { "wait 6", "click btnWeChatLogIn", "wait 2", "click btnSubmit", "show tipsText",
                "type InputFieldName Tom", "click btnSubmit", "show tipsText",
                "type InputFieldName 张", "click btnSubmit", "show tipsText",
                "type InputFieldName 张三", "click btnSubmit", "show tipsText" }
                .Concat(ids.SelectMany(id => new[] { "type InputFieldID " + id, "click btnSubmit", "show tipsText" }))
                .Append("show UICanvas/Layer1").ToArray();
            var output = PlayerRun.Run(save, commands);

            // Index 3 is the ID error for the empty field, indexes 4 to 8 match the five broken
            // numbers, and index 9 matches the minor's number.
            string[] tips = { "名字错误！！！！！", "中文名！！！！！", "你全名只有一个字？", "身份证号码错误！！！！！",
                "身份证号码错误！！！！！", "身份证号码错误！！！！！", "身份证号码错误！！！！！", "身份证号码错误！！！！！", "身份证号码错误！！！！！", "未成年，纳入防沉迷系统" };
            for (int i = 0; i < tips.Length; i++) Assert.Contains($"[\"{tips[i]}\"]", PlayerRun.Shown(output, i));
            // Index 10 is the Layer1 dump: the minor's number is still accepted and closes the
            // real-name panel.
            Assert.DoesNotContain("CAISPanel", PlayerRun.Shown(output, tips.Length));
            Assert.Equal(1, (int)Saved(save)["CAIS"]);
            Assert.Equal("110105201501010017", (string)Saved(save)["iDCardNo"]);

            // An adult's 15-digit number.
            output = Run(PlayerRun.NewSave(), "show tipsText");
            // The adult tip follows LoggedIn's 15-digit number, so that number counts as valid.
            Assert.Contains("已成年，未纳入防沉迷系统", PlayerRun.Shown(output));
        }

        /// <summary>
        /// The first purchase is refused with the cooldown tip. 10 s later one charge is back
        /// (1/20), a purchase spends it (0/20), and 200 s of waiting restores all 20.
        /// </summary>
        [Fact]
        public void BuyingTakesAChargeThatComesBackAndStopsWhenNoneIsLeftOrTheCellsAreFull()
        {
            // Twelve purchases from 20 charges leave 8/20. With the two starting cats and the one
            // in grid2, they fill every cell up to grid14.
            var buys = Enumerable.Repeat("click btnPurchase", 12);
            var output = Run(PlayerRun.NewSave(), new[] { "click btnPurchase", "show tipsText", "wait 10", "show countText",
                "click btnPurchase", "show countText", "show grid2", "wait 200", "show countText" }
                .Concat(buys).Concat(new[] { "show countText", "click btnPurchase", "show tipsText", "show grid14" }).ToArray());
            Assert.Contains("稍等正在冷却", PlayerRun.Shown(output, 0));
            Assert.Contains("[\"1/20\"]", PlayerRun.Shown(output, 1));
            Assert.Contains("[\"0/20\"]", PlayerRun.Shown(output, 2));
            Assert.Contains("leveText [\"1\"]", PlayerRun.Shown(output, 3));
            Assert.Contains("[\"20/20\"]", PlayerRun.Shown(output, 4));
            Assert.Contains("[\"8/20\"]", PlayerRun.Shown(output, 5));
            // The next purchase is refused with the cells-full tip even though 8 charges remain.
            Assert.Contains("位置已满，请先合成猫", PlayerRun.Shown(output, 6));
            Assert.Contains("itme(Clone)", PlayerRun.Shown(output, 7));
        }

        /// <summary>
        /// Covers a merge onto another cat, a refused merge of unequal levels, a merge onto a cell,
        /// and the top-level refusal after the save is edited.
        /// </summary>
        [Fact]
        public void MergingTwoEqualCatsGivesOneALevelUpAndANewTopLevelUnlocksItWithFiveCharges()
        {
            var save = PlayerRun.NewSave();
            // The steps are: merge grid0 into grid1, close the unlock panel, wait for a charge,
            // buy a level 1 cat into the emptied grid0 and drag it onto the level 2 cat. Then buy
            // again into grid2 and drop that cat on grid0's cell.
            var output = Run(save, "drag grid0/itme(Clone) grid1/itme(Clone)", "show Panel", "show UnlockPanel", "show countText",
                "click ImageClose", "wait 10", "click btnPurchase", "drag grid0/itme(Clone) grid1/itme(Clone)", "show Panel",
                "wait 10", "click btnPurchase", "drag grid2/itme(Clone) grid0", "show Panel", "show UICanvas/Layer1");
            var merged = PlayerRun.Shown(output, 0);
            // The text between the grid0 and grid1 headers holds no cat, so the dragged cat left
            // grid0.
            Assert.DoesNotContain("itme", merged.Substring(merged.IndexOf("grid0"), merged.IndexOf("grid1") - merged.IndexOf("grid0")));
            Assert.Contains("grid1\n    itme(Clone) [image]\n      leveText [\"2\"]", merged);
            Assert.Contains("TextName [\"美国短毛猫2\"]", PlayerRun.Shown(output, 1));
            Assert.Contains("[\"5/20\"]", PlayerRun.Shown(output, 2));
            // Unequal levels: the bought level 1 cat goes back to its cell.
            Assert.Contains("grid0\n    itme(Clone) [image]\n      leveText [\"1\"]", PlayerRun.Shown(output, 3));
            // Dropped on the cell of an equal cat: merged there, and level 2 is no new top level.
            var onCell = PlayerRun.Shown(output, 4);
            Assert.Contains("grid0\n    itme(Clone) [image]\n      leveText [\"2\"]", onCell);
            // grid2 is followed directly by grid3, so the cat dropped from grid2 no longer sits
            // there.
            Assert.Contains("grid2\n  grid3", onCell);
            // Level 2 was already reached by the first merge, so the second merge opens no unlock
            // panel.
            Assert.DoesNotContain("UnlockPanel", PlayerRun.Shown(output, 5));

            // Two cats at the top level are not merged.
            var data = Saved(save);
            // Every saved cat is raised to level 30, the highest level the guide lists, and the
            // file is rewritten before the next start reads it.
            foreach (var cat in data["entityList"].AsArray()) cat["level"] = 30;
            File.WriteAllText(Path.Combine(save, "PlayerData.dat"), data.ToJsonString());
            // There is no Run here and no login: the saved account goes straight to MainPanel
            // during the 7 s wait.
            output = PlayerRun.Run(save, "wait 7", "drag grid0/itme(Clone) grid1/itme(Clone)", "show tipsText", "show Panel");
            Assert.Contains("已经是最高等级不能再合成", PlayerRun.Shown(output, 0));
            // Both cats still show level 30, so neither was removed nor raised.
            Assert.Equal(2, Regex.Matches(PlayerRun.Shown(output, 1), "leveText \\[\"30\"\\]").Count);
        }

        [Fact]
        public void MovingACatToAnEmptyCellKeepsItThere()
        {
            var save = PlayerRun.NewSave();
            var output = Run(save, "drag grid0/itme(Clone) grid7", "show grid7", "show grid0");
            Assert.Contains("itme(Clone)", PlayerRun.Shown(output, 0));
            Assert.DoesNotContain("itme(Clone)", PlayerRun.Shown(output, 1));
            // The moved cat keeps its place in entityList: the first entry's gridId goes from 0 to
            // 7 and the second stays at 1.
            Assert.Equal(new[] { 7, 1 }, Saved(save)["entityList"].AsArray().Select(c => (int)c["gridId"]).ToArray());
        }

        [Fact]
        public void DroppingACatOnTheContainerRemovesIt()
        {
            var save = PlayerRun.NewSave();
            // The 0.1 s wait comes before the Panel dump, so the check sees the state after the
            // drop has been handled.
            var output = Run(save, "drag grid0/itme(Clone) container", "wait 0.1", "show Panel");
            // One of the two starting cats is left, both on screen and in the save.
            Assert.Single(Regex.Matches(PlayerRun.Shown(output), "itme\\(Clone\\)"));
            Assert.Single(Saved(save)["entityList"].AsArray());
        }

        /// <summary>
        /// A level 1 cat walks at 1 m/s, the guide's speed for level 1. So 10 s takes the first
        /// 1000 m down to about 990, and 1050 s passes the landmark.
        /// </summary>
        [Fact]
        public void WalkingTheCatCountsTheMetresDownToTheLandmark()
        {
            var output = Run(PlayerRun.NewSave(), "show MainPanel", "drag grid0/itme(Clone) exhibition", "show catAnimation",
                "show textSignIn", "wait 10", "show textSignIn", "wait 1050", "show textSignIn");
            // Before any cat is dragged onto the exhibition, the main panel has no walking cat.
            Assert.DoesNotContain("catAnimation", PlayerRun.Shown(output, 0));
            Assert.Contains("catAnimation [sprite cat/3061]", PlayerRun.Shown(output, 1));
            Assert.Equal(1000f, MetresLeft(PlayerRun.Shown(output, 2)));
            Assert.InRange(MetresLeft(PlayerRun.Shown(output, 3)), 989f, 991f);
            Assert.Contains("可以打卡", PlayerRun.Shown(output, 4));
        }

        [Fact]
        public void PettingTheCatDoublesItsSpeedForAMinuteAndTheHandHintComesBack()
        {
            var output = Run(PlayerRun.NewSave(), "drag grid0/itme(Clone) exhibition", "click catAnimation", "show catAnimation",
                "show textSignIn", "wait 10", "show textSignIn", "wait 60", "show textSignIn", "wait 10", "show textSignIn",
                "wait 120", "show catAnimation");
            Assert.DoesNotContain("handImage", PlayerRun.Shown(output, 0));
            float start = MetresLeft(PlayerRun.Shown(output, 1)), doubled = MetresLeft(PlayerRun.Shown(output, 2));
            float after = MetresLeft(PlayerRun.Shown(output, 3)), normal = MetresLeft(PlayerRun.Shown(output, 4));
            // Petting doubles the speed to 2 m/s, so 10 s takes off 18 to 20 m.
            Assert.InRange(start - doubled, 18f, 20f);
            // By this point about 70 s have passed since the petting, so the 10 s here run at 1
            // m/s and take off 9 to 10 m.
            Assert.InRange(after - normal, 9f, 10f);
            Assert.Contains("handImage", PlayerRun.Shown(output, 5));
        }

        [Fact]
        public void CheckingInRecordsTheLandmarkAndTheLastOneMovesToTheNextCity()
        {
            // Each wait slightly exceeds the next distance at 1 m/s (1050 > 1000, 850 > 800, 1000
            // > 957, 230 > 211, 2600 > 2500), so every check-in is allowed.
            var save = PlayerRun.NewSave();
            // The landmarks of the first city are 1000, 800, 957, 211 and 2500 m apart.
            var output = Run(save, "drag grid0/itme(Clone) exhibition", "click btnSignIn", "show UICanvas/Layer1",
                "wait 1050", "click btnSignIn", "show SignInPanel", "click textbtn", "show UICanvas/Layer1", "show textSignIn",
                "wait 850", "click btnSignIn", "click textbtn", "wait 1000", "click btnSignIn", "click textbtn",
                "wait 230", "click btnSignIn", "click textbtn", "wait 2600", "click btnSignIn", "show SignInPanel", "click textbtn",
                "show MainPanel");
            // A check-in before the first landmark is reached opens no panel.
            Assert.DoesNotContain("SignInPanel", PlayerRun.Shown(output, 0));
            Assert.Contains("textTitle [\"蜘蛛侠栈道\"]", PlayerRun.Shown(output, 1));
            Assert.Contains("Imagephoto [sprite Texture/gzt]", PlayerRun.Shown(output, 1));
            Assert.DoesNotContain("SignInPanel", PlayerRun.Shown(output, 2));
            // After the first check-in the count restarts at the second landmark's 800 m.
            Assert.Equal(800f, MetresLeft(PlayerRun.Shown(output, 3)));
            // The fifth check-in's panel shows the first city's last landmark.
            Assert.Contains("textTitle [\"广州塔\"]", PlayerRun.Shown(output, 4));
            var main = PlayerRun.Shown(output, 5);
            // After that check-in, the main panel shows the next city's scenery and the distance
            // to its first landmark.
            Assert.Contains("imageScenic [sprite Texture/glss]", main);
            Assert.Equal(168f, MetresLeft(main));

            // The new city was saved with its own check-in count.
            output = PlayerRun.Run(save, "wait 7", "show MainPanel");
            main = PlayerRun.Shown(output);
            Assert.Contains("imageScenic [sprite Texture/glss]", main);
            // A later start continues the walk: at most 168 m are left, and the 7 s wait at 1 m/s
            // leaves at least about 160.
            Assert.InRange(MetresLeft(main), 160f, 168f);
            Assert.Equal(3, (int)Saved(save)["currentCityID"]);
            // Five check-ins are stored in recordCount, and every other entry is 0.
            Assert.Equal(new[] { 0, 0, 5, 0 }, Saved(save)["recordCount"].AsArray().Select(x => (int)x).ToArray());

            // A check-in while the map shows the finished city leaves that city's nodes and journey alone.
            output = PlayerRun.Run(save, "wait 180", "click btnMap", "click scenic2", "click closeImage", "click btnSignIn",
                "click textbtn", "click btnMap", "show MapPanel");
            // The 180 s wait covers the 168 m left, so the check-in is allowed. The finished city
            // still reads 100.00% with five checked nodes.
            Assert.Contains("journeyText [\"100.00%\"]", PlayerRun.Shown(output));
            Assert.Equal(5, Regex.Matches(PlayerRun.Shown(output), "已打卡").Count);
        }

        [Fact]
        public void TheMapShowsTheCityTheJourneyTheClockNodesAndTheRails()
        {
            var output = Run(PlayerRun.NewSave(), "click btnMap", "show MapPanel", "click closeImage",
                "drag grid0/itme(Clone) exhibition", "wait 1050", "click btnMap", "show ClockObj", "click ClockNode(Clone)", "click textbtn",
                "show MapPanel");
            var first = PlayerRun.Shown(output, 0);
            Assert.Contains("originNameText [\"广州塔\"]", first);
            Assert.Contains("destinationText [\"桂林山水\"]", first);
            Assert.Contains("journeyText [\"0.00%\"]", first);
            // All five landmark nodes start disabled and unchecked, and all seven rails are off.
            Assert.Equal(5, Regex.Matches(first, "ClockNode\\(Clone\\) \\[disabled\\]\n      text \\[\"未打卡\"\\]").Count);
            Assert.Equal(7, Regex.Matches(first, "rail\\d \\[image off\\]").Count);
            Assert.Contains("scenic2\n      SceniclName [\"广州塔\"]\n      nameBG [sprite Texture/txt_bg_2]", first);
            var open = PlayerRun.Shown(output, 1);
            // Once the first landmark is reached, the first node in ClockObj offers a check-in and
            // the other four stay unchecked.
            Assert.StartsWith("show ClockObj\nClockObj\n  ClockNode(Clone)\n    text [\"打卡\"]", open);
            Assert.Equal(4, Regex.Matches(open, "未打卡").Count);
            var done = PlayerRun.Shown(output, 2);
            Assert.Contains("text [\"已打卡\"]", done);
            // 18.29% is 1000 of 5468 m, the sum of the five distances listed for the first city
            // (1000 / 5468 = 0.1829).
            Assert.Contains("journeyText [\"18.29%\"]", done);
        }

        [Fact]
        public void TheGuideShowsEveryCatUnlockedUpToThePlayersLevel()
        {
            var shown = PlayerRun.Shown(Run(PlayerRun.NewSave(), "click btnGuide", "show GuidePanel"));
            // A new player has only level 1 unlocked, so 29 of the 30 entries are hidden behind
            // ??? and the top entry carries the level-30 unlock label.
            Assert.Equal(30, Regex.Matches(shown, "StoreItem\\(Clone\\)").Count);
            Assert.Contains("nameText [\"美国短毛猫1\"]\n      speedText [\"1m/秒\"]", shown);
            Assert.Equal(29, Regex.Matches(shown, "nameText \\[\"\\?\\?\\?\"\\]").Count);
            Assert.Contains("UnlocklevelText [\"30级解锁\"]", shown);
        }

        [Fact]
        public void TheStoreShowsEveryCatWithNameAndSpeed()
        {
            // The store is opened through a call command on UIManager.OpenUI rather than a click.
            var shown = PlayerRun.Shown(Run(PlayerRun.NewSave(), "call UIManager.OpenUI StorePanel", "show StorePanel"));
            Assert.Equal(30, Regex.Matches(shown, "StoreItem\\(Clone\\)").Count);
            Assert.DoesNotContain("???", shown);
            // Speed rises with level, from 1 m/s at level 1 to 3.9 m/s at level 30, and the store
            // hides no name.
            Assert.Contains("nameText [\"美国短毛猫30\"]\n      speedText [\"3.9m/秒\"]", shown);
        }

        [Fact]
        public void TheQuizTipsRightAndWrongAnswersAndKeepsItsPlace()
        {
            var output = Run(PlayerRun.NewSave(), "click btnStrategy", "show StrategyPanel", "click btnCorrect", "show tipsText",
                "show StrategyPanel", "click btnMistake", "show tipsText", "click btnClose", "click btnStrategy", "show StrategyPanel");
            // Which button holds the right answer is random; the tip must follow it.
            var first = PlayerRun.Shown(output, 0);
            Assert.Contains("第1/10题", first);
            Assert.Contains("topicText [\"1、广州塔昵称又叫做？\"]", first);
            // firstRight is true when btnCorrect's label holds the first answer. Otherwise,
            // clicking btnCorrect must give the wrong-answer tip.
            bool firstRight = first.Contains("correctText [\"小蛮腰\"]");
            Assert.Contains(firstRight ? "恭喜答对了" : "答错咯！！！！！", PlayerRun.Shown(output, 1));
            var second = PlayerRun.Shown(output, 2);
            Assert.Contains("第2/10题", second);
            // For the second question the test clicks btnMistake, so the click is right when
            // mistakeText holds the answer.
            bool secondRight = second.Contains("mistakeText [\"600米\"]");
            Assert.Contains(secondRight ? "恭喜答对了" : "答错咯！！！！！", PlayerRun.Shown(output, 3));
            // Closing and reopening after two answers resumes at question 3, not question 1.
            Assert.Contains("第3/10题", PlayerRun.Shown(output, 4));
        }

        [Fact]
        public void SettingsFlipMusicAndSoundAndShowTheNickname()
        {
            var save = PlayerRun.NewSave();
            // Music is flipped once and sound effects twice, so only music ends up off.
            var output = Run(save, "click btnHeadPortraits", "show HeadPortraitsPanel", "click btnmusic", "click btnsoundEffects",
                "click btnsoundEffects", "show HeadPortraitsPanel", "click HeadPortraitsPanel/close", "wait 10");
            // The charge that comes back within those 10 s saves the game.
            var before = PlayerRun.Shown(output, 0);
            Assert.Matches("TextId \\[\"Id: .+\"\\]", before);
            // Both labels read on before any flip.
            Assert.Equal(2, Regex.Matches(before, "label \\[\"开\"\\]").Count);
            Assert.Contains("btnmusic\n    label [\"关\"]\n    musicToggle [image]\n  btnsoundEffects\n    label [\"开\"]", PlayerRun.Shown(output, 1));
            // The save holds 1 for music, which is off, and 0 for sound effects, which were
            // flipped back on.
            Assert.Equal(1, (int)Saved(save)["music"]);
            Assert.Equal(0, (int)Saved(save)["soundEffects"]);
        }

        [Fact]
        public void ATipShowsItsTextAndClosesAfterThreeSeconds()
        {
            // The 3.1 s wait lands just past the three seconds, so the tip panel has closed by the
            // second dump.
            var output = Run(PlayerRun.NewSave(), "click btnPurchase", "show UICanvas/Layer3", "wait 3.1", "show UICanvas/Layer3");
            Assert.Contains("TipsPanel\n    imagebg [image]\n    tipsText [\"稍等正在冷却\"]", PlayerRun.Shown(output, 0));
            Assert.DoesNotContain("TipsPanel", PlayerRun.Shown(output, 1));
        }

        [Fact]
        public void TheSavedGameIsRestoredOnTheNextStart()
        {
            var save = PlayerRun.NewSave();
            // Builds a state to restore: a level 2 cat in grid1, a level 1 cat moved to grid4 and
            // set walking, the first landmark checked in, and the quiz two answers in.
            Run(save, "drag grid0/itme(Clone) grid1/itme(Clone)", "click ImageClose", "wait 10", "click btnPurchase",
                "drag grid0/itme(Clone) grid4", "drag grid4/itme(Clone) exhibition", "wait 1050", "click btnSignIn", "click textbtn",
                "click btnStrategy", "click btnCorrect", "click btnCorrect");
            // The counter is read from the save rather than fixed, since the waits and the
            // purchase above change it.
            var count = (int)Saved(save)["count"];
            // There is no Run here: the saved account skips login on this second start.
            var output = PlayerRun.Run(save, "wait 7", "show UICanvas", "click btnStrategy", "show TextSubtitle",
                "click btnClose", "click btnMap", "show ClockObj", "click btnGuide", "show GuidePanel");
            var main = PlayerRun.Shown(output, 0);
            Assert.DoesNotContain("WeChatLogInPanel", main);
            Assert.DoesNotContain("CAISPanel", main);
            // The indentation is deeper than in other tests because this dump starts at UICanvas.
            Assert.Contains("grid1\n          itme(Clone) [image]\n            leveText [\"2\"]", main);
            Assert.Contains("grid4\n          itme(Clone) [image]\n            leveText [\"1\"]", main);
            Assert.Equal(2, Regex.Matches(main, "itme\\(Clone\\)").Count);
            Assert.Contains($"countText [\"{count}/20\"]", main);
            Assert.Contains("catAnimation [sprite cat/3061]", main);
            // 800 m to the second landmark, less the few metres walked after that check-in.
            Assert.InRange(MetresLeft(main), 790f, 799f);
            Assert.Contains("第3/10题", PlayerRun.Shown(output, 1));
            Assert.Contains("text [\"已打卡\"]", PlayerRun.Shown(output, 2));
            // Levels 1 and 2 have been reached, so the guide names two cats.
            Assert.Equal(2, Regex.Matches(PlayerRun.Shown(output, 3), "美国短毛猫").Count);
        }
    }
}
