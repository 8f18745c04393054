/*
 * Request body types that GameNet sends. CreateRequest fills every GameServerRequest field except
 * stat, which only StatAd sets. The random value comes from BaseRequest. Because most members are
 * fields, only random would reach a GET query string.
 */
using Newtonsoft.Json;

namespace ALRITRA
{
    public class GameServerRequest : BaseRequest
    {
        /// <summary>
        /// Null for the daily task call, and the GameBubble__ prefixed code for the bubble calls.
        /// </summary>
        public string gameCode;
        
        public int cachedInterstitial;
        public int cachedVideo;
        public int cachedNative;
        public GameServerBiz bizAction;

        public GameServerRequestExtends extensions;

        public GameServerAdStat stat;
    }

    /// <summary>
    /// The member names are written as the JSON keys exactly as spelled, including the snake_case
    /// ones.
    /// </summary>
    public class GameServerBiz
    {
        public string productversionname;
        public string productversioncode;

        public string channel;

        public string country_code_client;

        public string white_list;

        //监控值
        public bool is_root;
        public bool is_agency;
        public bool is_debug;
        public bool is_vpn;
    }

    /// <summary>
    /// Optional values, each call setting only what it needs. For example, the daily task request
    /// sets bizCode and supportActivitys and leaves the rest null.
    /// </summary>
    public class GameServerRequestExtends
    {
        public string ticket;
        public string appName;

        public string rewardId;

        public string eventName;

        public string activityId;

        public string gameRoundTableToken;

        //dailyTask
        public string bizCode;
        public string supportActivitys;
        public string preAwardId;
    }


    /// <summary>
    /// StatAd sets video and interstitial to 0 or 1, and statType to its adAction argument.
    /// </summary>
    public class GameServerAdStat
    {
        public int video;
        public int interstitial;
        public int statType;
    }
}
