/*
 * Game server client that builds GameServerRequest bodies and sends them through the inherited
 * TPRequestMgr coroutine to the start, finished, doubled, daily-task and stat endpoints. It
 * implements ITPRequest, giving the pipeline the base URL from TPConfig, default headers and the
 * AES transforms applied to bodies and replies. The host must set gameDelegate before any request,
 * because CreateRequest reads cache counts and device info from it. Start, finished and doubled
 * calls pass the response's ad flags to HandleAds before the typed callback runs. The daily task
 * and stat calls do not.
 */
using Solrifen.Unity;
using UnityEngine;

namespace ALRITRA
{
    /// <summary>
    /// TPRequestMgr.Awake stores this component as Instance and calls Init, so the component must
    /// wake on an active GameObject before Instance is used.
    /// </summary>
    public class GameNet : TPRequestMgr<GameNet>, ITPRequest
    {
        /// <summary>
        /// Set through gameDelegate; null until the host assigns it.
        /// </summary>
        private GameNetDelegate _gameDelegate;

        /// <summary>
        /// AES 密钥
        /// </summary>
        private const string AES_KEY = "AES_KEY_16_CHARS";

        /// <summary>
        /// AES 偏移量
        /// </summary>
        private const string AES_IV = "AES_IV_16_CHARS!";

        /// <summary>
        /// 获取【每日任务】
        /// </summary>
        private const string API_GAME_DAILY_TASK = "/api/v1/game/dailyTask";

        /// <summary>
        /// 获得游戏信息
        /// </summary>
        public const string API_GAME_INFO = "/api/v1/game/start";

        /// <summary>
        /// 获得游戏奖励
        /// </summary>
        public const string API_GAME_REWARD = "/api/v1/game/finished";

        /// <summary>
        /// 同玩法双倍
        /// </summary>
        private const string API_GAME_DOUBLE = "/api/v1/game/doubled";

        /// <summary>
        /// 广告统计
        /// </summary>
        private const string API_GAME_AD = "/api/v1/stat";
        
        /// <summary>
        /// 注册奖励游戏Code
        /// </summary>
        public const string GAME_CODE_REGISTER = "GameRegister";


        /// <summary>
        /// 开箱领取游戏Code
        /// </summary>
        public const string GAME_CODE_BOX = "GameOpenbox";

        /// <summary>
        /// 红包领取游戏Code
        /// </summary>
        public const string GAME_CODE_RED = "GameRedEnvelope";

        /// <summary>
        /// 红包轰炸游戏Code
        /// </summary>
        public const string GAME_CODE_RED_PASS = "GamePassEnvelope";
        
        
        /// <summary>
        /// 转盘单次开箱游戏Code
        /// </summary>
        public const string GAME_CODE_TURNTABLE_PLAY = "GameRoundTablePlay";

        /// <summary>
        /// 签到游戏Code
        /// </summary>
        public const string GAME_CODE_SIGNIN = "GameSignin";

        /// <summary>
        /// 大转盘游戏Code
        /// </summary>
        public const string GAME_CODE_TURNTABLE = "GameTurnTable";

        /// <summary>
        /// 刮刮卡游戏Code
        /// </summary>
        public const string GAME_CODE_SCRATCH = "GameLuckyScratch";

        /// <summary>
        /// 老虎机游戏Code
        /// </summary>
        public const string GAME_CODE_SLOT = "GameLuckySlot";

        /// <summary>
        /// 随机奖励游戏Code
        /// </summary>
        public const string GAME_CODE_RANDOM = "GameRandomAward";

        /// <summary>
        /// 自定义游戏Code
        /// </summary>
        public const string GAME_CODE_CUSTOM = "GameEvents";

        /// <summary>
        /// 气泡红包游戏Code
        /// </summary>
        public const string GAME_CODE_RED_BUBBLE = "GameBubble";

        /// <summary>
        /// 气泡红包CD
        /// </summary>
        public const string GAME_CODE_RED_CD = "GameBubble";

        /// <summary>
        /// A missing delegate only logs an error and returns null. The ?. call sites then skip
        /// HandleAds, but CreateRequest dereferences it directly and throws a
        /// NullReferenceException.
        /// </summary>
        public GameNetDelegate gameDelegate
        {
            get
            {
                if (_gameDelegate == null)
                    Debug.LogError("请先设置 GameNet.gameDelegate");
                return _gameDelegate;
            }
            set => _gameDelegate = value;
        }

        /// <summary>
        /// Runs once from Awake. Dictionary.Add throws on a duplicate key, so calling it again on
        /// the same instance throws ArgumentException. These headers go on every request before
        /// Authorization, sign and User-Agent are applied.
        /// </summary>
        public void Init()
        {
            HeaderDict.Add("Content-Type", "application/json");
            HeaderDict.Add("productversionname", Application.version);
            HeaderDict.Add("productversioncode", DeviceUtil.GetVersionCode().ToString());
        }

        /// <summary>
        /// The pipeline appends the api path, such as /api/v1/game/start, directly to this string
        /// with no separator.
        /// </summary>
        public string GetUrl()
        {
            return TPConfig.Instance.gameUrl;
        }

        /// <summary>
        /// Applied to the serialized JSON body before upload; the sign header is the MD5 of the
        /// plaintext JSON, not of this output.
        /// </summary>
        public string Encrypt(string input)
        {
            return AESUtil.Encrypt(input, AES_KEY, AES_IV);
        }

        /// <summary>
        /// Decrypts only strings that pass IsBase64String and returns anything else unchanged. A
        /// plain JSON reply starts with '{', which is not in the Base64 alphabet, so it passes
        /// through as is.
        /// </summary>
        public string Decrypt(string input)
        {
            if (input.IsBase64String())
            {
                return AESUtil.Decrypt(input, AES_KEY, AES_IV);
            }

            return input;
        }

        /// <summary>
        /// Calls the same start endpoint as FetchGameInfo but parses into GameDataDynamic, so
        /// extensions remain a JObject that callers can index by key.
        /// </summary>
        public void FetchGameInfoDynamic(string gameCode, NetDelegate.FetchGameDynamicComplete fetchGameComplete)
        {
            StartRequest<GameServerDynamicResponse>(CreateRequest(gameCode, null), API_GAME_INFO,
                (success, response) =>
                {
                    // When data is missing, ads becomes null through ?. and HandleAds receives
                    // null.
                    gameDelegate?.HandleAds(response?.data?.ads, gameCode);
                    // The code arrives as a string. For example, the offline short-circuit yields
                    // "-1" with msg NotReachable and null data.
                    fetchGameComplete?.Invoke(success, response?.code.ToString(), response?.msg, response?.data);
                });
        }

        /// <summary>
        /// Posts to the start endpoint with no extensions and parses extensions into the typed
        /// GameExtends.
        /// </summary>
        public void FetchGameInfo(string gameCode, NetDelegate.FetchGameComplete fetchGameComplete)
        {
            StartRequest<GameServerResponse>(CreateRequest(gameCode, null), API_GAME_INFO,
                (success, response) =>
                {
                    gameDelegate?.HandleAds(response?.data?.ads, gameCode);
                    fetchGameComplete?.Invoke(success, response?.code.ToString(), response?.msg, response?.data);
                });
        }


        /// <summary>
        /// Posts to the finished endpoint. When extends is given, it is sent as the request's
        /// extensions, for example a ticket or rewardId.
        /// </summary>
        public void FetchGameAward(string gameCode, NetDelegate.FetchGameComplete fetchGameComplete,
            GameServerRequestExtends extends = null)
        {
            StartRequest<GameServerResponse>(CreateRequest(gameCode, extends), API_GAME_REWARD,
                (success, response) =>
                {
                    gameDelegate?.HandleAds(response?.data?.ads, gameCode);
                    fetchGameComplete?.Invoke(success, response?.code.ToString(), response?.msg, response?.data);
                });
        }

        /// <summary>
        /// Finished-endpoint variant that keeps extensions as a JObject.
        /// </summary>
        public void FetchGameAwardDynamic(string gameCode, NetDelegate.FetchGameDynamicComplete fetchGameComplete,
            GameServerRequestExtends extends = null)
        {
            StartRequest<GameServerDynamicResponse>(CreateRequest(gameCode, extends), API_GAME_REWARD,
                (success, response) =>
                {
                    gameDelegate?.HandleAds(response?.data?.ads, gameCode);
                    fetchGameComplete?.Invoke(success, response?.code.ToString(), response?.msg, response?.data);
                });
        }

        /// <summary>
        /// Posts to the doubled endpoint with no extensions and parses into GameData.
        /// </summary>
        public void FetchGameDouble(string gameCode, NetDelegate.FetchGameComplete fetchGameComplete)
        {
            StartRequest<GameServerResponse>(CreateRequest(gameCode, null), API_GAME_DOUBLE,
                (success, response) =>
                {
                    gameDelegate?.HandleAds(response?.data?.ads, gameCode);
                    fetchGameComplete?.Invoke(success, response?.code.ToString(), response?.msg, response?.data);
                });
        }

        /// <summary>
        /// Sends no gameCode; the request is marked by bizCode dailyTask, with supportActivitys
        /// passed through unchanged. No ads are forwarded here.
        /// </summary>
        public void FetchGameDailyTask(string supportActivitys,
            NetDelegate.FetchGameDailyTaskComplete fetchGameDailyTaskComplete)
        {
            var extends = new GameServerRequestExtends();
            extends.bizCode = "dailyTask";
            extends.supportActivitys = supportActivitys;
            // gameCode is null here, and Newtonsoft's default settings write it into the body as a
            // JSON null.
            StartRequest<GameDailyTask>(CreateRequest(null, extends), API_GAME_DAILY_TASK,
                (success, response) =>
                {
                    fetchGameDailyTaskComplete?.Invoke(success, response?.code.ToString(), response?.msg,
                        response?.data);
                });
        }

        /// <summary>
        /// Reports one ad event and ignores the result. adType 0 sets video to 1, adType 1 sets
        /// interstitial to 1, and any other value leaves both at 0. adAction is copied to statType,
        /// so StatAd(code, 1) sends video 0, interstitial 1, statType 1.
        /// </summary>
        public void StatAd(string gameCode, int adType = 0, int adAction = 1)
        {
            GameServerRequest gameServerRequest = CreateRequest(gameCode, null);
            GameServerAdStat adStat = new GameServerAdStat();
            adStat.video = 0;
            adStat.interstitial = 0;
            switch (adType)
            {
                case 0:
                    adStat.video = 1;
                    break;
                case 1:
                    adStat.interstitial = 1;
                    break;
            }

            adStat.statType = adAction;
            gameServerRequest.stat = adStat;
            // The empty callback drops the result; the quality report is still produced by the
            // pipeline.
            StartRequest<BaseResponse>(gameServerRequest, API_GAME_AD,
                (success, response) => { });
        }

        /// <summary>
        /// Builds the body shared by every GameNet call and by GameNetCategory: ad cache counts,
        /// version and channel, and device data. GetDeviceInfo is called once per copied field, six
        /// times per request, so the delegate should return consistent values across these calls.
        /// </summary>
        public GameServerRequest CreateRequest(string gameCode, GameServerRequestExtends extends = null)
        {
            GameServerRequest gameServerRequest = new GameServerRequest
            {
                gameCode = gameCode,
                cachedVideo = gameDelegate.GetVideoCacheNum(),
                cachedNative = gameDelegate.GetNativeCacheNum(),
                cachedInterstitial = gameDelegate.GetInsCacheNum()
            };
            // These repeat the productversionname and productversioncode values that Init also
            // sends as headers.
            GameServerBiz srBiz = new GameServerBiz();
            srBiz.productversionname = Application.version;
            srBiz.productversioncode = DeviceUtil.GetVersionCode().ToString();
            srBiz.channel = Utils.GetChannelName();
            srBiz.is_vpn = gameDelegate.GetDeviceInfo().isVpn;
            srBiz.is_root = gameDelegate.GetDeviceInfo().isRoot;
            srBiz.is_debug = gameDelegate.GetDeviceInfo().isDebug;
            srBiz.is_agency = gameDelegate.GetDeviceInfo().isAgency;
            srBiz.white_list = gameDelegate.GetDeviceInfo().androidId;
            srBiz.country_code_client = gameDelegate.GetDeviceInfo().country;
            gameServerRequest.bizAction = srBiz;
            // Stays null when no extends is given and is then serialized as a JSON null.
            gameServerRequest.extensions = extends;
            return gameServerRequest;
        }

        /// <summary>
        /// Host callbacks GameNet relies on: ad cache counts for each request, ad flags after game
        /// responses, and device data for bizAction.
        /// </summary>
        public interface GameNetDelegate
        {

            int GetVideoCacheNum();

            int GetInsCacheNum();

            int GetNativeCacheNum();

            /// <summary>
            /// Can receive null ads when the call failed or the response had no ads block.
            /// </summary>
            void HandleAds(GameServerAds data, string gameCode);

            DeviceInfo GetDeviceInfo();
        }
    }
}
