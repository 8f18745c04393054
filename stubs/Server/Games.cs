// Stand-in for the game's servers: the game server (game plays, awards, doubles, daily tasks, ad stats; AES-encrypted bodies).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// Award amounts are coins (awardType 0, currency GOLD; 10000 coins = 1 yuan), the unit the client adds to
    /// TPGlobalData.coinAmount and shows divided by 10000.
    /// </summary>
    public sealed partial class ServerHost
    {
        const string TaskPrefix = "GameTask__";
        const string Spin = "GameRoundTablePlay", GetFragment = "GameRoundTableGetFragment", ExFragment = "GetGameRoundTableExFragment";

        TurntableSetting T => State.turntable;

        static Reply Enc(JObject o) =>
            new Reply { Bytes = Encoding.UTF8.GetBytes(Crypto.AesEncrypt(o.ToString(Formatting.None))), ContentType = "text/plain; charset=utf-8", Changed = true };

        Reply GameApi(Req r, string op)
        {
            string plain;
            try { plain = Crypto.AesDecrypt(r.Body); }
            catch (Exception) { return Enc(Err(1006, "请求解密失败")); }
            if (!SignOk(r, plain)) return Enc(Err(1006, "签名错误"));
            var a = ByToken(r);
            if (a == null) return Enc(Err(1001, "未登录或登录已失效"));
            var q = JObject.Parse(plain);
            var code = (string)q["gameCode"];
            var ext = q["extensions"] as JObject ?? new JObject();
            switch (op)
            {
                case "start": return Enc(GameStart(a, code, r.BaseUrl));
                case "finished": return Enc(GameFinish(a, code, ext, r.BaseUrl));
                case "doubled": return Enc(GameDouble(a, code));
                case "dailyTask": return Enc(DailyTasks(a, ext));
                default: return Enc(AdStat(a, code, q["stat"] as JObject));
            }
        }

        #region common

        bool AdsOn => State.strategies.TryGetValue("function-switch", out var s) && s.TryGetValue("ad", out var v) && v == "1";

        /// <summary>The ad plan of a game; with the "ad" switch off nothing needs an ad.</summary>
        JObject Ads(bool video, bool interstitial)
        {
            var actual = new JObject { ["video"] = video && AdsOn, ["interstitial"] = interstitial && AdsOn, ["natives"] = AdsOn };
            return new JObject { ["cache"] = actual.DeepClone(), ["expect"] = actual.DeepClone(), ["actual"] = actual };
        }

        static string ActionJson(GameSetting s) => new JObject
        {
            ["interstitial"] = s.interstitial, ["interstitialBegin"] = s.interstitialBegin,
            ["interstitialClose"] = s.interstitialClose, ["interstitialMax"] = s.interstitialMax,
        }.ToString(Formatting.None);

        /// <summary>A GameData answer: ads, countdown, doubling, the awards just given, the balance after them, extensions.</summary>
        JObject Data(Account a, bool video, bool interstitial, JToken extensions, JArray awards = null, bool doubled = false,
            int countdown = 0, string actionJson = "{}", JArray afterEvents = null)
        {
            var d = new JObject
            {
                ["versionId"] = "1", ["ads"] = Ads(video, interstitial), ["totalLevel"] = 0, ["currentLevel"] = 0,
                ["countdown"] = countdown, ["startCd"] = 0, ["playCountdown"] = countdown, ["actionJson"] = actionJson,
                ["doubled"] = doubled, ["balances"] = new JArray(AwardJ("balance", a.coins)),
            };
            if (awards != null) d["awards"] = awards;
            if (afterEvents != null) d["afterEvents"] = afterEvents;
            if (extensions != null) d["extensions"] = extensions;
            return Ok(d);
        }

        static JObject AwardJ(string id, long amount, bool isNew = false, int day = 0) => new JObject
        {
            ["awardType"] = 0, ["currency"] = "GOLD", ["amount"] = amount, ["id"] = id, ["day"] = day, ["hit"] = true, ["isNew"] = isNew,
        };

        /// <summary>Adds coins to the balance and remembers the award as the game's last one (for a double).</summary>
        static JObject Credit(Account a, string code, long amount, bool canDouble, bool isNew = false)
        {
            a.coins += amount;
            a.seq++;
            var id = $"A{a.uk}-{a.seq}";
            a.lastAwards[code] = new LastAward { id = id, amount = amount, doubled = !canDouble };
            return AwardJ(id, amount, isNew);
        }

        static JObject Unknown(string code) => Err(1002, "没有这个游戏: " + code);

        #endregion

        JObject GameStart(Account a, string code, string baseUrl)
        {
            switch (code)
            {
                case Spin: TurnRoll(a); return Data(a, TurnVideo(a), false, new JObject { ["gameRoundTablePlay"] = TurnPlay(a, baseUrl, null, null, false) });
                case "GameRegister": return RegisterData(a, null);
                case "GameRedEnvelope": return RedData(a, null);
                case "GameSignin": return SignData(a, null);
            }
            var s = State.Game(code);
            return s == null || code == "GameTask" ? Unknown(code) : EnvelopeData(a, code, s, null);
        }

        JObject GameFinish(Account a, string code, JObject ext, string baseUrl)
        {
            switch (code)
            {
                case Spin: return SpinWheel(a, ext, baseUrl);
                case GetFragment: return ClaimFragment(a, ext, baseUrl);
                case ExFragment: return ExchangeFragment(a, ext);
                case "GameRegister":
                    if (a.registerTaken) return Err(1004, "新人红包已领取");
                    a.registerTaken = true;
                    var rs = State.Game(code);
                    return RegisterData(a, Credit(a, code, rs.min, rs.doubled, true));
                case "GameRedEnvelope":
                    var red = State.Game(code);
                    if (Daily(a, "claim:" + code) >= red.dailyMax) return Err(1003, $"今日红包已领完（每天{red.dailyMax}个），明天再来");
                    var amount = a.redPending > 0 ? a.redPending : Draw(a, red.min, red.max);
                    a.redPending = 0;
                    Bump(a, "claim:" + code);
                    return RedData(a, Credit(a, code, amount, red.doubled));
                case "GameSignin":
                    if (a.signDate == a.day) return Err(1004, "今日已签到");
                    a.signDay = a.signDate == Yesterday(a) ? a.signDay % 7 + 1 : 1;
                    a.signDate = a.day;
                    var ss = State.Game(code);
                    var signAward = Credit(a, code, SignAmount(ss, a.signDay), ss.doubled);
                    signAward["day"] = a.signDay;
                    return SignData(a, signAward);
            }
            if (code != null && code.StartsWith(TaskPrefix)) return ClaimTask(a, code, ext);
            var s = State.Game(code);
            if (s == null || code == "GameTask") return Unknown(code);
            if (!s.enabled) return Err(1003, "活动未开启");
            if (Daily(a, "claim:" + code) >= s.dailyMax) return Err(1003, $"今日红包已领完（每天{s.dailyMax}个），明天再来");
            Bump(a, "claim:" + code);
            var award = Credit(a, code, Draw(a, s.min, s.max), s.doubled);
            return EnvelopeData(a, code, s, new JArray(award));
        }

        JObject GameDouble(Account a, string code)
        {
            if (code == null || !a.lastAwards.TryGetValue(code, out var last) || last.doubled) return Err(1004, "没有可翻倍的奖励");
            if (Daily(a, "doubles") >= State.dailyDoubleMax) return Err(1003, "今日翻倍次数已用完");
            last.doubled = true;
            Bump(a, "doubles");
            a.coins += last.amount;
            var s = State.Game(code);
            return Data(a, false, s?.interstitial ?? false, null, new JArray(AwardJ(last.id + "-x2", last.amount)), false);
        }

        JObject AdStat(Account a, string code, JObject stat)
        {
            if (stat == null) return Err(1006, "缺少统计数据");
            if (!a.adStats.TryGetValue(code ?? "", out var n)) a.adStats[code ?? ""] = n = new int[2];
            n[0] += (int?)stat["video"] ?? 0;
            n[1] += (int?)stat["interstitial"] ?? 0;
            return Ok();
        }

        #region envelopes, register, red envelope, sign

        /// <summary>Bubble, level-pass and countdown envelopes ("GameBubble__ID"): switch, today's count and cap.</summary>
        JObject EnvelopeData(Account a, string code, GameSetting s, JArray awards)
        {
            var ext = new JObject
            {
                ["envelope"] = s.enabled, ["dailyEnvelope"] = Daily(a, "claim:" + code), ["dailyEnvelopeMax"] = s.dailyMax,
                ["interstitial"] = s.interstitial, ["interstitialBegin"] = s.interstitialBegin,
                ["interstitialClose"] = s.interstitialClose, ["interstitialMax"] = s.interstitialMax,
            };
            JObject extensions;
            if (code == "GameBubble") extensions = new JObject { ["gameBubble"] = ext };
            else if (code == "GamePassEnvelope")
            {
                var red = State.Game("GameRedEnvelope") ?? new GameSetting();
                extensions = new JObject
                {
                    ["gamePassEnvelope"] = ext,
                    ["gameRedEnvelope"] = new JObject { ["normalInterval"] = red.normalInterval, ["unclaimedInterval"] = red.unclaimedInterval },
                };
            }
            else extensions = new JObject { [code] = ext };
            return Data(a, s.video, s.interstitial, extensions, awards, awards != null && s.doubled, s.countdown, ActionJson(s));
        }

        JObject RegisterData(Account a, JObject award)
        {
            var s = State.Game("GameRegister");
            var ext = new JObject { ["gameRegister"] = new JObject { ["award"] = award?.DeepClone() ?? AwardJ("register", s.min, true), ["taked"] = a.registerTaken } };
            return Data(a, s.video, s.interstitial, ext, award == null ? null : new JArray(award), award != null && s.doubled);
        }

        /// <summary>The cash envelope: the next envelope is drawn ahead and shown by start, given by finished.</summary>
        JObject RedData(Account a, JObject award)
        {
            var s = State.Game("GameRedEnvelope");
            if (a.redPending <= 0) a.redPending = Draw(a, s.min, s.max);
            var ext = new JObject
            {
                ["gameRedEnvelope"] = new JObject
                {
                    ["award"] = AwardJ("red-next", a.redPending), ["normalInterval"] = s.normalInterval,
                    ["unclaimedInterval"] = s.unclaimedInterval, ["isNew"] = !a.lastAwards.ContainsKey("GameRedEnvelope"),
                },
            };
            return Data(a, s.video, s.interstitial, ext, award == null ? null : new JArray(award), award != null && s.doubled, 0, ActionJson(s));
        }

        static long SignAmount(GameSetting s, int day) => s.min + (s.max - s.min) * (day - 1) / 6;

        static string Yesterday(Account a) =>
            DateTime.ParseExact(a.day, "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        /// <summary>Seven-day sign-in: a missed day starts the streak again.</summary>
        JObject SignData(Account a, JObject award)
        {
            var s = State.Game("GameSignin");
            bool today = a.signDate == a.day;
            int current = today || a.signDate == Yesterday(a) ? a.signDay : 0;
            var ext = new JObject
            {
                ["gameSingin"] = new JObject
                {
                    ["awards"] = new JArray(Enumerable.Range(1, 7).Select(d => AwardJ("sign-" + d, SignAmount(s, d), false, d))),
                    ["currentDay"] = current, ["signToday"] = today,
                },
            };
            return Data(a, s.video, s.interstitial, ext, award == null ? null : new JArray(award), award != null && s.doubled);
        }

        #endregion

        #region daily tasks

        static string TaskAwardId(Account a, TaskSetting t) => "T" + Crypto.Md5Hex(a.uk + "|" + a.day + "|" + t.bizType).Substring(0, 15);

        /// <summary>Today's tasks of the types the client supports, each with its claim state (dayStatus 1 = claimed today).</summary>
        JObject DailyTasks(Account a, JObject ext)
        {
            var support = ((string)ext["supportActivitys"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToHashSet();
            var list = new JArray();
            foreach (var t in State.tasks.Where(t => support.Contains(t.bizType)))
            {
                var id = TaskAwardId(a, t);
                list.Add(new JObject
                {
                    ["title"] = t.title, ["bizType"] = t.bizType, ["gameCode"] = TaskPrefix + t.bizType, ["levelMax"] = t.reachGoal.ToString(),
                    ["reachGoal"] = t.reachGoal, ["dayStatus"] = Daily(a, "task:" + t.bizType) > 0 ? 1 : 0, ["preAwardId"] = id,
                    ["award"] = new JObject { ["id"] = id, ["awardType"] = 0, ["currency"] = "GOLD", ["amount"] = t.amount },
                });
            }
            return Ok(list);
        }

        JObject ClaimTask(Account a, string code, JObject ext)
        {
            var t = State.tasks.FirstOrDefault(x => TaskPrefix + x.bizType == code);
            if (t == null) return Unknown(code);
            var pre = (string)ext["preAwardId"];
            if (!string.IsNullOrEmpty(pre) && pre != TaskAwardId(a, t)) return Err(1008, "任务已过期");
            if (Daily(a, "task:" + t.bizType) > 0) return Err(1004, "今日已领取该任务奖励");
            Bump(a, "task:" + t.bizType);
            var s = State.Game("GameTask") ?? new GameSetting();
            return Data(a, s.video, s.interstitial, null, new JArray(Credit(a, code, t.amount, s.doubled)), s.doubled);
        }

        #endregion

        #region turntable

        static int Frag(Account a, string id) => a.fragments.TryGetValue(id, out var n) ? n : 0;

        bool TurnVideo(Account a) => a.turnPlays >= T.freePlays;

        /// <summary>Starts a new round of spins at each reset hour and a new fragment activity every activityDays.</summary>
        void TurnRoll(Account a)
        {
            var now = LocalNow(a);
            var passed = T.resetTimes.Where(h => h <= now.Hour).ToList();
            var key = passed.Count > 0
                ? now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "#" + passed.Max()
                : now.AddDays(-1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "#" + T.resetTimes.DefaultIfEmpty(0).Max();
            if (a.turnPeriod != key) { a.turnPeriod = key; a.turnPlays = 0; }
            var activity = "frag-" + DateOnly.FromDateTime(now).DayNumber / Math.Max(1, T.activityDays);
            if (a.fragActivity != activity) { a.fragActivity = activity; a.fragments.Clear(); a.fragTickets.Clear(); }
        }

        JObject Cell(TurntableCell c, string baseUrl) => new JObject
        {
            ["id"] = c.id, ["type"] = c.type, ["bizId"] = c.bizId ?? "", ["mainTitle"] = c.mainTitle ?? "", ["scTitle"] = c.scTitle ?? "",
            ["imageUrl"] = string.IsNullOrEmpty(c.image) ? "" : $"{baseUrl}/img/{c.image}.png",
            ["seq"] = T.cells.IndexOf(c) + 1, ["awardCount"] = c.count, ["count"] = c.count,
        };

        JObject TurnPlay(Account a, string baseUrl, TurntableCell won, string token, bool fragmentDouble)
        {
            var o = new JObject
            {
                ["roundTableItemList"] = new JArray(T.cells.Select(c => Cell(c, baseUrl))),
                ["resetTimes"] = new JArray(T.resetTimes), ["discountItemId"] = "", ["playTimes"] = T.playTimes, ["currentPlayTimes"] = a.turnPlays,
                ["afterEventGameCodes"] = new JArray(), ["fragmentDouble"] = fragmentDouble,
                ["fragmentActivityInfo"] = new JObject
                {
                    ["id"] = a.fragActivity, ["mainTitle"] = T.activityTitle, ["secondTitle"] = T.activitySubtitle,
                    ["fragmentItemList"] = new JArray(T.cells.Where(c => c.type == 2).Select(c => new JObject
                    {
                        ["id"] = c.id, ["currentCount"] = Frag(a, c.id), ["reachCount"] = c.reachCount, ["itemInfo"] = Cell(c, baseUrl),
                    })),
                },
            };
            if (token != null) o["token"] = token;
            if (won != null) o["awardCell"] = Cell(won, baseUrl);
            return o;
        }

        JObject ActivityCheck(Account a, JObject ext)
        {
            TurnRoll(a);
            var activity = (string)ext["activityId"];
            return !string.IsNullOrEmpty(activity) && activity != a.fragActivity ? Err(1007, "本轮活动已结束") : null;
        }

        /// <summary>One spin: a weighted draw over the cells (a fragment that would complete its set is left out, as the client refuses it).</summary>
        JObject SpinWheel(Account a, JObject ext, string baseUrl)
        {
            var error = ActivityCheck(a, ext);
            if (error != null) return error;
            if (a.turnPlays >= T.playTimes) return Err(1003, "本轮抽奖次数已用完");
            var pool = T.cells.Where(c => c.weight > 0 && !(c.type == 2 && Frag(a, c.id) + 1 >= c.reachCount)).ToList();
            if (pool.Count == 0) return Err(1003, "奖池已空");
            long roll = Draw(a, 0, pool.Sum(c => (long)c.weight) - 1);
            var won = pool.First(c => (roll -= c.weight) < 0);
            a.turnPlays++;
            a.lastAwards.Remove(Spin);
            var awards = new JArray();
            string token = null;
            JArray after = null;
            switch (won.type)
            {
                case 1: awards.Add(Credit(a, Spin, won.count, true)); break;
                case 3: a.props[won.bizId] = (a.props.TryGetValue(won.bizId, out var p) ? p : 0) + (int)won.count; break;
                case 2:
                    a.seq++;
                    token = $"F{a.uk}-{a.seq}";
                    a.fragTickets[token] = new FragmentTicket { cellId = won.id };
                    after = new JArray(new JObject { ["gameCode"] = GetFragment, ["ads"] = Ads(T.claimVideo, false) });
                    if (T.exchange) after.Add(new JObject { ["gameCode"] = ExFragment, ["ads"] = Ads(true, false) });
                    break;
            }
            return Data(a, TurnVideo(a), false, new JObject { ["gameRoundTablePlay"] = TurnPlay(a, baseUrl, won, token, false) },
                awards, won.type == 1, 0, "{}", after);
        }

        /// <summary>Takes a won fragment (token from the spin); the same token once more doubles it.</summary>
        JObject ClaimFragment(Account a, JObject ext, string baseUrl)
        {
            var error = ActivityCheck(a, ext);
            if (error != null) return error;
            var token = (string)ext["gameRoundTableToken"];
            if (token == null || !a.fragTickets.TryGetValue(token, out var ticket)) return Err(1004, "碎片已领取或不存在");
            var cell = T.cells.FirstOrDefault(c => c.id == ticket.cellId);
            if (cell == null) { a.fragTickets.Remove(token); return Err(1004, "碎片已领取或不存在"); }
            a.fragments[cell.id] = Frag(a, cell.id) + 1;
            ticket.granted++;
            bool canDouble = ticket.granted == 1 && Frag(a, cell.id) + 1 < cell.reachCount;
            if (!canDouble) a.fragTickets.Remove(token);
            return Data(a, false, false, new JObject { ["gameRoundTableGetFragment"] = TurnPlay(a, baseUrl, cell, token, canDouble) }, new JArray());
        }

        /// <summary>Exchanges a won, not yet taken fragment for coins.</summary>
        JObject ExchangeFragment(Account a, JObject ext)
        {
            var error = ActivityCheck(a, ext);
            if (error != null) return error;
            var token = (string)ext["gameRoundTableToken"];
            if (token == null || !a.fragTickets.TryGetValue(token, out var ticket) || ticket.granted > 0) return Err(1004, "碎片已领取，不能再兑换");
            a.fragTickets.Remove(token);
            return Data(a, false, false, new JObject(), new JArray(Credit(a, ExFragment, T.exchangeCoins, false)));
        }

        #endregion
    }
}
