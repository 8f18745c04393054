/*
 * Extension methods on GameNet for bubble games whose code is GameBubble__ followed by a
 * caller-given suffix. They use the same start and finished endpoints as GameNet but do not
 * forward ads to HandleAds. The info call pulls that code's block out of the dynamic extensions.
 * The award call tracks request, success and fail events and converts coin awards before its
 * callback sees them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Solrifen.Unity;

namespace ALRITRA
{
    public static class GameNetCategory
    {
        public static void FetchCustomGameInfo(this GameNet gameNet, string gameCode,
            FetchCustomGameInfoComplete fetchGameComplete)
        {
            Debug.Log("GameBubble__" + gameCode);
            // The prefixed code is used both as the request's gameCode and as the key looked up in
            // the reply's extensions.
            gameNet.StartRequest<GameServerDynamicResponse>(gameNet.CreateRequest("GameBubble__" + gameCode),
                GameNet.API_GAME_INFO,
                (success, response) =>
                {
                    GameRedBubble gameRedBubble = null;
                    if (success)
                    {
                        // Indexing a JObject with an absent key returns null, which leaves
                        // gameRedBubble null.
                        if (response?.data?.extensions["GameBubble__" + gameCode] != null)
                        {
                            // Round-trips the JToken through a JSON string so that Newtonsoft maps
                            // it onto GameRedBubble.
                            gameRedBubble =
                                JsonConvert.DeserializeObject<GameRedBubble>(
                                    JsonConvert.SerializeObject(response?.data.extensions["GameBubble__" + gameCode]));
                        }
                    }

                    // gameRedBubble is null on failure or when the block is absent.
                    fetchGameComplete?.Invoke(success, response?.code.ToString(), response?.msg, gameRedBubble);
                });
        }

        public delegate void FetchCustomGameInfoComplete(bool success, string code, string errMsg,
            GameRedBubble gameRed);


        public static void FetchCustomGameAward(this GameNet gameNet, string gameCode,
            FetchCustomGameAwardComplete fetchGameComplete, GameServerRequestExtends extends = null)
        {
            // The same dictionary is sent with the request, success and fail events; only the fail
            // path adds a reason key.
            var dict = new Dictionary<string, string>();
            dict.Add("gamecode", "GameBubble__" + gameCode);
            EventTrackCategory.Track(SdkMgr.EventTracker, "addcoin_request", dict);
            gameNet.StartRequest<GameServerDynamicResponse>(gameNet.CreateRequest("GameBubble__" + gameCode, extends),
                GameNet.API_GAME_REWARD,
                (success, response) =>
                {
                    // A successful call whose data has no awards list falls into the fail branch
                    // and is tracked as addcoin_fail.
                    if (success && response?.data?.awards != null)
                    {
                        foreach (var gameAward in response?.data.awards)
                        {
                            // Coin awards are changed in place before the callback: the raw amount
                            // is added to TPGlobalData.coinAmount, the type becomes CoinText, and
                            // the amount is divided by 10000. For example, 25000 adds 25000 to the
                            // total and shows as 2.5.
                            if (gameAward.awardType == (int) TPRewardType.Coin)
                            {
                                TPGlobalData.coinAmount += gameAward.amount;
                                gameAward.awardType = (int) TPRewardType.CoinText;
                                gameAward.amount /= 10000;
                            }
                        }

                        EventTrackCategory.Track(SdkMgr.EventTracker, "addcoin_success", dict);
                    }
                    else
                    {
                        // The reason is null when the response has no msg.
                        dict.Add("reason", response?.msg);
                        EventTrackCategory.Track(SdkMgr.EventTracker, "addcoin_fail", dict);
                    }

                    fetchGameComplete?.Invoke(success, response?.code.ToString(), response?.msg,
                        response?.data?.awards);
                });
        }

        public delegate void FetchCustomGameAwardComplete(bool success, string code, string errMsg,
            List<GameAward> awards);
    }
}
