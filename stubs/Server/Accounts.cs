// Stand-in for the game's servers: the account server (umk: login, balance, withdrawals, WeChat), the strategy server and the step server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed partial class ServerHost
    {
        #region account helpers

        Account ByToken(Req r)
        {
            var token = r.Header("Authorization");
            if (string.IsNullOrEmpty(token)) return null;
            var a = State.accounts.Values.FirstOrDefault(x => x.token == token);
            if (a != null) Roll(a);
            return a;
        }

        static Reply NotLoggedIn() => Reply.Json(Err(1001, "未登录或登录已失效"));

        /// <summary>Now in the account's time zone (its login's "GMT+08:00"); days and caps follow it.</summary>
        static DateTime LocalNow(Account a)
        {
            var m = Regex.Match(a.timezone ?? "", @"([+-])(\d{2}):?(\d{2})");
            var offset = m.Success ? new TimeSpan(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), 0) : TimeSpan.Zero;
            if (m.Success && m.Groups[1].Value == "-") offset = -offset;
            return DateTime.UtcNow + offset;
        }

        /// <summary>Starts a new day's counters when the account's local date has changed.</summary>
        static void Roll(Account a)
        {
            var today = LocalNow(a).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            if (a.day == today) return;
            a.day = today;
            a.daily.Clear();
        }

        static int Daily(Account a, string key) => a.daily.TryGetValue(key, out var n) ? n : 0;
        static void Bump(Account a, string key) => a.daily[key] = Daily(a, key) + 1;

        /// <summary>A number in [min, max] drawn from the account's own sequence (repeatable for a given account).</summary>
        static long Draw(Account a, long min, long max)
        {
            if (max <= min) return min;
            a.seq++;
            var h = MD5.HashData(Encoding.UTF8.GetBytes(a.uk + ":" + a.seq));
            return min + (long)(BitConverter.ToUInt64(h, 0) % (ulong)(max - min + 1));
        }

        /// <summary>A picture path kept in the state, as a URL of this server's current address.</summary>
        static string Url(Req r, string path) => string.IsNullOrEmpty(path) || !path.StartsWith("/") ? path ?? "" : r.BaseUrl + path;

        static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

        static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

        #endregion

        #region umk

        Reply Login(Req r)
        {
            if (!SignOk(r, r.Body)) return Reply.Json(Err(1006, "签名错误"));
            var q = JObject.Parse(r.Body);
            var aid = (string)q["aid"];
            if ((string)q["appkey"] != State.appKey) return Reply.Json(Err(1006, "appkey无效"));
            if (string.IsNullOrEmpty(aid)) return Reply.Json(Err(1006, "缺少设备号"));
            if (!State.accounts.TryGetValue(aid, out var a))
            {
                a = new Account { deviceId = aid, uk = (State.nextUk++).ToString(), token = NewToken(), createTime = Now() };
                a.nickname = "USER" + a.uk;
                State.accounts[aid] = a;
            }
            if (!string.IsNullOrEmpty((string)q["timezone"])) a.timezone = (string)q["timezone"];
            if (!string.IsNullOrEmpty((string)q["country"])) a.country = (string)q["country"];
            Roll(a);
            if (a.activeDate != a.day) { a.activeDate = a.day; a.activeDay++; }
            var stamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            var userInfo = new
            {
                gender = "", age = 0, a.country, currency = "CNY", setCurrencyCount = "0", a.timezone,
                invitationCode = "I" + a.uk, a.createTime, a.uk, a.nickname, avatar = Url(r, a.avatar), a.thirdPartType, a.activeDay,
                loginTimeStamp = stamp,
            };
            return Reply.Json(Ok(new { a.token, userInfo, a.uk, a.thirdPartType, a.activeDay, loginTimeStamp = stamp }), true);
        }

        Reply Balances(Req r)
        {
            if (!SignOk(r, r.RawQuery)) return Reply.Json(Err(1006, "签名错误"));
            var a = ByToken(r);
            if (a == null) return NotLoggedIn();
            return Reply.Json(Ok(new object[]
            {
                new { symbol = "GOLD", balance = a.coins, assetType = "GOLD" },
                new { symbol = "CNY", balance = a.coins / 10000.0, assetType = "CG" },
            }));
        }

        bool Available(Account a, WithdrawOption o) =>
            o.maxTimes <= 0 || (a.optionUses.TryGetValue(o.id, out var n) ? n : 0) < o.maxTimes;

        Reply WithdrawOptions(Req r)
        {
            if (!SignOk(r, r.RawQuery)) return Reply.Json(Err(1006, "签名错误"));
            var a = ByToken(r);
            if (a == null) return NotLoggedIn();
            r.Query.TryGetValue("paymentType", out var type);
            var list = State.withdrawOptions.Where(o => o.paymentType == type && Available(a, o)).Select(o => new
            {
                o.id, o.amount, paymentType = o.paymentType, assetType = "GOLD", symbol = "CNY", type = 0, billStatus = 0,
                coinAmount = o.Coins, fewFlag = o.newcomer ? 1 : 0,
                times = o.maxTimes <= 0 ? -1 : o.maxTimes - (a.optionUses.TryGetValue(o.id, out var n) ? n : 0),
                o.needSignDay, o.adTimes, o.duration,
            });
            return Reply.Json(Ok(list.ToList()));
        }

        Reply WithdrawHistory(Req r)
        {
            if (!SignOk(r, r.RawQuery)) return Reply.Json(Err(1006, "签名错误"));
            var a = ByToken(r);
            if (a == null) return NotLoggedIn();
            return Reply.Json(Ok(a.withdrawals.AsEnumerable().Reverse().Select(w => new
            {
                w.id, w.amount, w.paymentType, assetType = "GOLD", w.billStatus, w.createTime, symbol = "CNY", w.coinAmount, type = 0,
            }).ToList()));
        }

        Reply Withdraw(Req r)
        {
            if (!SignOk(r, r.Body)) return Reply.Json(Err(1006, "签名错误"));
            var a = ByToken(r);
            if (a == null) return NotLoggedIn();
            var q = JObject.Parse(r.Body);
            var type = (string)q["paymentTypeCode"];
            var amount = (double?)q["paymentAmount"] ?? 0;
            string account = (string)q["paymentAccount"], name = (string)q["paymentName"];
            var o = State.withdrawOptions.FirstOrDefault(x => x.paymentType == type && Math.Abs(x.amount - amount) < 0.005);
            if (o == null) return Reply.Json(Err(1010, $"没有{amount:0.##}元的{type}提现档位"));
            if (!Available(a, o)) return Reply.Json(Err(1010, $"{o.amount:0.##}元档位的提现次数已用完"));
            if (type == "Wechat")
            {
                if (a.thirdPartType != 1) return Reply.Json(Err(1011, "请先绑定微信"));
                account = a.wxOpenId;
                name = a.nickname;
            }
            else if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(name))
                return Reply.Json(Err(1012, "提现账号和姓名不能为空"));
            if (a.coins < o.Coins)
                return Reply.Json(Err(1005, $"余额不足：提现{o.amount:0.##}元需要{o.Coins}金币，当前余额{a.coins}金币（{a.coins / 10000.0:0.00}元）"));
            a.coins -= o.Coins;
            a.optionUses[o.id] = (a.optionUses.TryGetValue(o.id, out var n) ? n : 0) + 1;
            a.seq++;
            var w = new Withdrawal
            {
                id = $"W{a.uk}-{a.seq}", optionId = o.id, paymentType = type, paymentAccount = account, paymentName = name,
                amount = o.amount, coinAmount = o.Coins, billStatus = 0, createTime = Now(),
            };
            a.withdrawals.Add(w);
            return Reply.Json(Ok(new
            {
                w.id, w.amount, paymentTypeCode = type, assetType = "CG", w.billStatus, w.createTime, symbol = "CNY",
                w.paymentAccount, w.paymentName, costAssetType = "GOLD", costAmount = w.coinAmount, fee = 0,
            }), true);
        }

        Reply BindWx(Req r)
        {
            if (!SignOk(r, r.Body)) return Reply.Json(Err(1006, "签名错误"));
            var a = ByToken(r);
            if (a == null) return NotLoggedIn();
            r.Query.TryGetValue("code", out var code);
            if (string.IsNullOrEmpty(code)) return Reply.Json(Err(1013, "缺少微信授权码"));
            if (!State.usedWxCodes.Add(code)) return Reply.Json(Err(1013, "微信授权码已使用"));
            if (a.thirdPartType != 1)
            {
                var h = Crypto.Md5Hex(State.appKey + ":" + code);
                a.wxOpenId = "o" + h.Substring(0, 27);
                a.nickname = "微信用户" + h.Substring(0, 4).ToUpperInvariant();
                a.avatar = $"/img/avatar-{a.uk}.png";
                a.thirdPartType = 1;
            }
            return Reply.Json(Ok(new { a.nickname, avatar = Url(r, a.avatar) }), true);
        }

        #endregion

        #region strategy and step

        Reply Strategy(Req r, bool experiments)
        {
            var basic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(State.appKey + ":" + State.appToken));
            if (r.Header("Authorization") != basic) return Reply.Json(Err(401, "鉴权失败"), false, 401);
            var body = JObject.Parse(r.Body);
            var data = (string)body["data"];
            if ((string)body["app_key"] != State.appKey) return Reply.Json(Err(1006, "app_key无效"));
            if (string.IsNullOrEmpty(data) || (string)body["sign"] != Crypto.Md5Hex(data + Crypto.Md5Hex(State.appToken)))
                return Reply.Json(Err(1006, "签名错误"));
            var key = Crypto.DesKey(State.appToken);
            var inner = JObject.Parse(Crypto.DesDecryptRequest(data, key));
            var device = (string)inner["android_id"] ?? "";
            var items = new JArray();
            foreach (var code in ((string)inner["business_codes"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                Dictionary<string, string> vars = null;
                if (experiments)
                {
                    if (State.experiments.TryGetValue(code, out var variants) && variants.Count > 0)
                        vars = variants[(int)(BitConverter.ToUInt32(MD5.HashData(Encoding.UTF8.GetBytes(code + ":" + device)), 0) % (uint)variants.Count)];
                }
                else State.strategies.TryGetValue(code, out vars);
                if (vars == null) continue;
                var variables = new JArray(vars.Select(v => new JObject { ["var_key"] = v.Key, ["var_value"] = v.Value }));
                items.Add(new JObject
                {
                    ["business_code"] = code,
                    ["version_id"] = (experiments ? "expt-" : "met-") + Crypto.Md5Hex(variables.ToString()).Substring(0, 8),
                    ["variables"] = variables,
                });
            }
            if (items.Count == 0) return Reply.Json(Ok(null, "策略未配置"));
            var enc = Crypto.DesEncrypt(new JObject { ["items"] = items }.ToString(Newtonsoft.Json.Formatting.None), key);
            return Reply.Json(Ok(new { data = enc, sign = Crypto.Md5Hex(enc + Crypto.Md5Hex(State.appToken)), handle_type = 0 }));
        }

        Reply Activated(Req r)
        {
            if (!SignOk(r, r.RawQuery)) return Reply.Json(Err(1006, "签名错误"));
            r.Query.TryGetValue("appkey", out var appkey);
            r.Query.TryGetValue("androidid", out var device);
            r.Query.TryGetValue("eventType", out var eventType);
            if (appkey != State.appKey) return Reply.Json(Err(1006, "appkey无效"));
            if (string.IsNullOrEmpty(device) || string.IsNullOrEmpty(eventType)) return Reply.Json(Err(1006, "缺少设备号或事件类型"));
            if (!State.activations.TryGetValue(device, out var events)) State.activations[device] = events = new Dictionary<string, string>();
            var first = !events.ContainsKey(eventType);
            if (first) events[eventType] = Now();
            return Reply.Json(Ok(null, first ? "success" : "already activated"), first);
        }

        #endregion
    }
}
