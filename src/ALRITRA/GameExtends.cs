/*
 * Typed per-game blocks read from the extensions of a GameData. Newtonsoft leaves a field null
 * when the response omits that game's block, so readers must check for null before use.
 */
namespace ALRITRA
{
    public class GameExtends
    {
        /// <summary>
        /// Unlike the other entries, this one is a plain string rather than a block.
        /// </summary>
        public string gameOpenbox;
        public GameRegister gameRegister;
        public GameRedEnvelope gameRedEnvelope;
        /// <summary>
        /// The GameRedPass block is read from the member named gamePassEnvelope, and
        /// GAME_CODE_RED_PASS uses that same name.
        /// </summary>
        public GameRedPass gamePassEnvelope;
        public GameRoundTablePlay gameRoundTablePlay;
        public GameRedBubble gameBubble;
        public GameSingin gameSingin;
        public GameTurntable gameTurnTable;
        public GameLuckySlot gameLuckySlot;
        public GameLuckyScratch gameLuckyScratch;
        public GameRandomAward gameRandomAward;
        public GameCustom gameCustom;
        /// <summary>
        /// Reuses the GameRoundTablePlay type, the same type as gameRoundTablePlay.
        /// </summary>
        public GameRoundTablePlay gameRoundTableGetFragment;
    }

    public class GameCustom
    {
        public GameAward award;
    }

    /// <summary>
    /// Pass-envelope settings: flags plus integer begin, close and max values, and a daily count
    /// with its cap.
    /// </summary>
    public class GameRedPass
    {
        public bool envelope;

        public bool interstitial;

        public int interstitialBegin;

        /// <summary>
        /// 关闭红包出现时间
        /// </summary>
        public int interstitialClose;

        public int interstitialMax;
        
        
        public int dailyEnvelope;
        public int dailyEnvelopeMax;
    }


    /// <summary>
    /// GameNetCategory.FetchCustomGameInfo also builds this type by re-serializing a JObject entry.
    /// </summary>
    public class GameRedBubble
    {
        public bool envelope;
        public int dailyEnvelope;
        public int dailyEnvelopeMax;
    }
}
