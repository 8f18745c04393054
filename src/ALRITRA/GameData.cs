/*
 * Game payload fields shared by the typed GameData and the JObject-based GameDataDynamic, plus the
 * ad flag types. After a game call, GameNet hands ads to its delegate's HandleAds. Each
 * after-event carries its own game code, ad flags and typed extensions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ALRITRA
{
    public class GameDataBase
    {
        public string versionId;
        /// <summary>
        /// Null when the response has no ads block; HandleAds then receives null.
        /// </summary>
        public GameServerAds ads;

        /// <summary>
        /// 连胜（过关）游戏当前关卡数，其他游戏类型为0
        /// </summary>
        public int totalLevel;

        /// <summary>
        /// 连胜（闯关）游戏，标记=totalLevel-1
        /// </summary>
        public int currentLevel;

        /// <summary>
        /// 倒计时，单位为秒（周期类游戏）
        /// </summary>
        public int countdown;

        public int startCd;
        public int playCountdown;

        public string actionJson;

        /// <summary>
        /// 是否可双倍
        /// </summary>
        public bool doubled;

        public List<GameAward> awards;
        public List<GameAward> balances;
        
        /// <summary>
        /// Each entry names a further game by gameCode, with that game's own ads and GameExtends
        /// block.
        /// </summary>
        public List<GameAfterEvent> afterEvents;
    }

    /// <summary>
    /// Three separate sets of video, interstitial and native flags, named cache, expect and actual.
    /// </summary>
    public class GameServerAds
    {
        public GameAdData cache;
        public GameAdData expect;
        public GameAdData actual;
    }

    public class GameAdData
    {
        public bool video;
        public bool interstitial;
        public bool natives;
    }

    public class GameAfterEvent
    {
        public string gameCode;
        public GameServerAds ads;

        public GameExtends extensions;
    }
}
