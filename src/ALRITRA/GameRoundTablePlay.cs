/*
 * Round table game data: the item cells, reset and play counters, a token, the awarded cell,
 * follow-up game codes and fragment activity progress. GameExtends uses this type both for the
 * play block and for the fragment block.
 */
using System.Collections.Generic;

namespace ALRITRA
{
    public class GameRoundTablePlay
    {
        public List<GameRoundTableItemInfo> roundTableItemList;
        public List<int> resetTimes;
        public string discountItemId;
        public int playTimes;
        public int currentPlayTimes;

        /// <summary>
        /// GameServerRequestExtends has a gameRoundTableToken field for sending a token with a
        /// later request.
        /// </summary>
        public string token;

        public GameRoundTableItemInfo awardCell;

        /// <summary>
        /// Plain game-code strings, unlike GameData.afterEvents, which carry full event entries.
        /// </summary>
        public List<string> afterEventGameCodes;

        public GameRoundTableFragmentInfo fragmentActivityInfo;

        public bool fragmentDouble;
    }

    /// <summary>
    /// Uses properties rather than fields; Newtonsoft reads both the same way.
    /// </summary>
    public class GameRoundTableItemInfo
    {
        public string id { get; set; }
        public int type { get; set; }
        public string bizId { get; set; }
        public string mainTitle { get; set; }
        public string scTitle { get; set; }
        public string imageUrl { get; set; }
        public int seq { get; set; }
        public float awardCount { get; set; }
        public float count { get; set; }

    }

    /// <summary>
    /// Fragment activity with its titles and fragment entries; each entry pairs an item with
    /// currentCount and reachCount.
    /// </summary>
    public class GameRoundTableFragmentInfo
    {
        public string id;
        public string mainTitle;
        public string secondTitle;
        public List<GameRoundTableFragmentItemInfo> fragmentItemList;
    }

    public class GameRoundTableFragmentItemInfo
    {
        public string id;
        public int currentCount;
        public int reachCount;
        public GameRoundTableItemInfo itemInfo;
    }
}
