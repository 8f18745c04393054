/*
 * Two parses of the same game reply. GameData maps extensions onto GameExtends fields.
 * GameDataDynamic keeps them as a JObject, which GameNetCategory indexes by its prefixed bubble
 * code.
 */
using Newtonsoft.Json.Linq;

namespace ALRITRA
{
    public class GameServerResponse : BaseResponse
    {
        public GameData data;
    }

    public class GameData : GameDataBase
    {
        public GameExtends extensions;
    }

    public class GameServerDynamicResponse : BaseResponse
    {
        public GameDataDynamic data;
    }

    public class GameDataDynamic : GameDataBase
    {
        public JObject extensions;
    }
}
