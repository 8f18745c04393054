// Stand-in for the game's servers: the state they keep (settings, switches, accounts), held as one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace GameServer
{
    /// <summary>Everything the server knows. Settings have defaults here; a saved file overrides what it holds.</summary>
    public class ServerState
    {
        // The credentials issued to the game: TPConfig's basicsConfig.appKey and appToken must be these.
        public string appKey = "catgame";
        public string appToken = "7c1f3a9e5b2d4c6a8e0f1b3d5a7c9e2f";
        public int nextUk = 100001;
        public int dailyDoubleMax = 100;

        /// <summary>Strategy switches by business code ("met" answers), each an ordered list of variables.</summary>
        public Dictionary<string, Dictionary<string, string>> strategies = new Dictionary<string, Dictionary<string, string>>
        {
            ["function-switch"] = new Dictionary<string, string> { ["ad"] = "1", ["wz"] = "1", ["reward_ad_tips"] = "1", ["reward_ad_close"] = "0" },
            ["4"] = new Dictionary<string, string> { ["motivate"] = "1" },
            ["Bubble_Reward_Control"] = new Dictionary<string, string> { ["open"] = "1" },
            ["Eliminate_Score_Control"] = new Dictionary<string, string> { ["score"] = "1" },
            ["Block_Form_Control"] = new Dictionary<string, string> { ["form"] = "0" },
            ["Manual_Setting"] = new Dictionary<string, string> { ["manual"] = "0" },
            ["ClientSolution"] = new Dictionary<string, string> { ["PlanCode"] = "A" },
            ["outAppController"] = new Dictionary<string, string> { ["out_app"] = "0" },
        };

        /// <summary>A/B experiments ("expt" answers) by business code: one variant is picked per device. None by default.</summary>
        public Dictionary<string, List<Dictionary<string, string>>> experiments = new Dictionary<string, List<Dictionary<string, string>>>();

        /// <summary>Envelope-type games by game code; "GameBubble__*" serves any other custom (countdown) id.</summary>
        public Dictionary<string, GameSetting> games = new Dictionary<string, GameSetting>
        {
            ["GameBubble"] = new GameSetting { dailyMax = 20, min = 300, max = 1500, video = true, interstitial = true },
            ["GamePassEnvelope"] = new GameSetting { dailyMax = 30, min = 500, max = 2000, video = true, interstitial = true, interstitialBegin = 2, interstitialClose = 1, interstitialMax = 10 },
            ["GameRedEnvelope"] = new GameSetting { dailyMax = 50, min = 200, max = 800, video = true, doubled = false, normalInterval = 60, unclaimedInterval = 30 },
            ["GameRegister"] = new GameSetting { dailyMax = 1, min = 3000, max = 3000, video = false },
            ["GameSignin"] = new GameSetting { dailyMax = 1, min = 1000, max = 3000, video = false },
            ["GameTask"] = new GameSetting { video = false, interstitial = true },
            ["GameBubble__Sign"] = new GameSetting { dailyMax = 1, min = 1000, max = 3000, video = false, doubled = false },
            ["GameBubble__CountDown"] = new GameSetting { dailyMax = 10, min = 500, max = 1500, video = true, countdown = 60 },
            ["GameBubble__PopUp"] = new GameSetting { dailyMax = 10, min = 300, max = 1000, video = true, countdown = 30 },
            ["GameBubble__HomeRed"] = new GameSetting { dailyMax = 10, min = 500, max = 1500, video = true, countdown = 60 },
            ["GameBubble__*"] = new GameSetting { dailyMax = 5, min = 300, max = 1000, video = true, countdown = 120 },
        };

        public TurntableSetting turntable = new TurntableSetting();

        /// <summary>Daily tasks; a task is listed when the client supports its bizType. Its game code is "GameTask__" + bizType.</summary>
        public List<TaskSetting> tasks = new List<TaskSetting>
        {
            new TaskSetting { bizType = "default_seevideo", title = "观看3次视频", reachGoal = 3, amount = 1000 },
            new TaskSetting { bizType = "default_bubblereward", title = "领取2次气泡红包", reachGoal = 2, amount = 800 },
            new TaskSetting { bizType = "default_doublevideo", title = "翻倍领取1次奖励", reachGoal = 1, amount = 500 },
            new TaskSetting { bizType = "default_passreward", title = "领取3次过关红包", reachGoal = 3, amount = 1000 },
            new TaskSetting { bizType = "default_wheelreward", title = "幸运转盘抽奖3次", reachGoal = 3, amount = 800 },
            new TaskSetting { bizType = "default_wechatbinding", title = "绑定微信", reachGoal = 1, amount = 2000 },
        };

        /// <summary>Withdrawal options (amount in yuan; 1 yuan = 10000 coins).</summary>
        public List<WithdrawOption> withdrawOptions = new List<WithdrawOption>
        {
            new WithdrawOption { id = "wx-0.3", paymentType = "Wechat", amount = 0.3, newcomer = true, maxTimes = 1 },
            new WithdrawOption { id = "wx-1", paymentType = "Wechat", amount = 1, duration = 1800 },
            new WithdrawOption { id = "wx-5", paymentType = "Wechat", amount = 5, adTimes = 10 },
            new WithdrawOption { id = "wx-20", paymentType = "Wechat", amount = 20, needSignDay = 7, duration = 1800 },
            new WithdrawOption { id = "zfb-1", paymentType = "Zhifubao", amount = 1 },
            new WithdrawOption { id = "zfb-5", paymentType = "Zhifubao", amount = 5 },
            new WithdrawOption { id = "zfb-20", paymentType = "Zhifubao", amount = 20 },
        };

        /// <summary>Accounts by device (android) id.</summary>
        public Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        /// <summary>Activation events reported per device: event type to first report time.</summary>
        public Dictionary<string, Dictionary<string, string>> activations = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>WeChat authorization codes already spent (each code binds once).</summary>
        public HashSet<string> usedWxCodes = new HashSet<string>();

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Formatting = Formatting.Indented,
        };

        public static ServerState Load(string file)
        {
            if (!File.Exists(file)) return new ServerState();
            return JsonConvert.DeserializeObject<ServerState>(File.ReadAllText(file), Settings) ?? new ServerState();
        }

        public void Save(string file)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(file));
            Directory.CreateDirectory(dir);
            var tmp = file + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(this, Settings));
            File.Move(tmp, file, true);
        }

        public GameSetting Game(string code)
        {
            if (code != null && games.TryGetValue(code, out var g)) return g;
            if (code != null && code.StartsWith("GameBubble__") && games.TryGetValue("GameBubble__*", out g)) return g;
            return null;
        }
    }

    public class GameSetting
    {
        public bool enabled = true;
        public int dailyMax = 10;
        public long min = 100, max = 1000;
        public bool video, interstitial, doubled = true;
        /// <summary>Seconds between two envelopes of a countdown game (playCountdown).</summary>
        public int countdown;
        public int normalInterval, unclaimedInterval;
        public int interstitialBegin = 3, interstitialClose = 2, interstitialMax = 5;
    }

    public class TurntableSetting
    {
        public List<TurntableCell> cells = new List<TurntableCell>
        {
            new TurntableCell { id = "cell-gold-02", type = 1, mainTitle = "0.2元", count = 2000, weight = 30 },
            new TurntableCell { id = "cell-gold-05", type = 1, mainTitle = "0.5元", count = 5000, weight = 20 },
            new TurntableCell { id = "cell-gold-10", type = 1, mainTitle = "1元", count = 10000, weight = 5 },
            new TurntableCell { id = "cell-prop", type = 3, bizId = "prop_charge", mainTitle = "购买次数", scTitle = "猫咪购买次数+5", count = 5, weight = 15 },
            new TurntableCell { id = "cell-frag-phone", type = 2, bizId = "frag_phone", mainTitle = "手机碎片", scTitle = "集齐20片兑换手机", image = "frag-phone", count = 1, weight = 20, reachCount = 20 },
            new TurntableCell { id = "cell-none", type = 4, mainTitle = "谢谢参与", weight = 10 },
        };
        /// <summary>Local hours at which the spin count starts again.</summary>
        public List<int> resetTimes = new List<int> { 0, 12, 18 };
        public int playTimes = 10;
        /// <summary>Spins of a round that need no video.</summary>
        public int freePlays = 1;
        /// <summary>Days a fragment activity lasts; fragments start again with the next one.</summary>
        public int activityDays = 7;
        public string activityTitle = "集碎片 赢好礼";
        public string activitySubtitle = "集齐碎片即可兑换奖品";
        /// <summary>Coins given for a won fragment exchanged for cash.</summary>
        public long exchangeCoins = 1000;
        public bool claimVideo = true;
        /// <summary>Whether a won fragment may be exchanged for cash (the exchange after-event).</summary>
        public bool exchange = true;
    }

    public class TurntableCell
    {
        /// <summary>type: 1 gold, 2 fragment, 3 prop, 4 nothing (the client's TurntableItemType).</summary>
        public string id, bizId, mainTitle, scTitle, image;
        public int type, weight, reachCount;
        public long count;
    }

    public class TaskSetting
    {
        public string bizType, title;
        public int reachGoal;
        public long amount;
    }

    public class WithdrawOption
    {
        public string id, paymentType;
        public double amount;
        public bool newcomer;
        /// <summary>How often an account may take this option; 0 = no limit.</summary>
        public int maxTimes;
        public int needSignDay, adTimes, duration;
        [JsonIgnore] public long Coins => (long)Math.Round(amount * 10000);
    }

    public class Account
    {
        /// <summary>avatar: a path on this server ("/img/..."), sent as a full URL.</summary>
        public string deviceId, uk, token, nickname, avatar = "", country, timezone, createTime;
        /// <summary>0 guest, 1 WeChat-bound.</summary>
        public int thirdPartType;
        public string wxOpenId;
        /// <summary>GOLD balance in coins (10000 coins = 1 yuan).</summary>
        public long coins;
        public string activeDate;
        public int activeDay;
        /// <summary>The account's current local day and the counters that start again with each day.</summary>
        public string day;
        public Dictionary<string, int> daily = new Dictionary<string, int>();
        /// <summary>The last award of each game code, for doubling.</summary>
        public Dictionary<string, LastAward> lastAwards = new Dictionary<string, LastAward>();
        public bool registerTaken;
        public long redPending;
        public int signDay;
        public string signDate;
        public string turnPeriod;
        public int turnPlays;
        public string fragActivity;
        public Dictionary<string, int> fragments = new Dictionary<string, int>();
        public Dictionary<string, FragmentTicket> fragTickets = new Dictionary<string, FragmentTicket>();
        public Dictionary<string, int> props = new Dictionary<string, int>();
        /// <summary>Ads reported per game code: [videos, interstitials].</summary>
        public Dictionary<string, int[]> adStats = new Dictionary<string, int[]>();
        public Dictionary<string, int> optionUses = new Dictionary<string, int>();
        public List<Withdrawal> withdrawals = new List<Withdrawal>();
        /// <summary>Award sequence; also seeds this account's draws.</summary>
        public int seq;
    }

    public class LastAward
    {
        public string id;
        public long amount;
        public bool doubled;
    }

    public class FragmentTicket
    {
        public string cellId;
        public int granted;
    }

    public class Withdrawal
    {
        public string id, optionId, paymentType, paymentAccount, paymentName, createTime;
        public double amount;
        public long coinAmount;
        public int billStatus;
    }
}
