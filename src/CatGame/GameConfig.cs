/*
 * Holds the game's static configuration, which is embedded as a compressed string. Init
 * decompresses it and reads the top-level sections into JsonConfig with Newtonsoft. It then turns
 * the Store, strategy and map sections back into JSON text and parses each with Unity's
 * JsonUtility into Store, Strategy and Map, storing one instance per type in a dictionary.
 * GetConfig looks a section up by its type, so other code can read configuration only after the
 * constructor has run. MaxLevel is reset to the number of store entries.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
namespace CatGame
{
    public class GameConfig
    {
        /// <summary>
        /// Raw top-level sections as read by Newtonsoft; each member holds an intermediate JSON
        /// node, not the typed section.
        /// </summary>
        private JsonConfig GamejsonConfig { get; set; }

        /// <summary>
        /// Default that holds only until Init replaces it with the count of store entries.
        /// </summary>
        public int MaxLevel = 7;
        public int maxCount = 15;
        public int Margin = 1;

        public int MaxFrequency = 20;

        public float BuyInterval = 10f;

        /// <summary>
        /// Packed configuration text; it is read only through Decompress.
        /// </summary>
        private string comfig = "H4sIAAAAAAAAC82ba2wU1xXHB8gDyJKENoI0osJxKiWBUHbu7O7MQqRItFUbKRmz3o3Ndv3AxvtwvF4/1izYEDsQB2LAD6RgAh/qvkTakMpBlVo1XyqloqBGJW2lqI5oI6QqFaWC0Cpqmkhoe+8dj3fWc86du9sPRIixvXPunN+cc+d/7mN2n1KrRJUBpUfpV5L09y3KPnpkfw8obUqWf6IqT9CfPUovtcg5PskvtPsG/ZlTUkqnkqafMosEv06n0uGwz1LLAv3vvGqnsou3ZZ9oil8JzX/eQe3y9Fw/tWifJ6tVJkZuNVzfc7lrY16lf1kMjCq54OcF+qnTMwE8E8QzkfJMEM9fB7xrgHcN8a5JeddQ78TlPQB4DyDeA1LeA6h3zeU9CHgPIt6DUt6DqPeAy3sI8B5CvIekvIdQ70GXdx3wriPedSnvOuo95PJuAN4NxLsh5d1Avesu72HAexjxHpbyHka9Gy7vKr0upDV+kECf/9xbbfwoQxhggPUOVjxdWvFgzXM/9yqoeiqie7qk7rH2sH9I+VRQ+1RE/XRJ9WPtMQYoDpACqogG6pIayNpjDG4VVEEdVBEl1CWVkLXHGNxaqIJqqCJ6qEvqIWuPMbgVUQU1UUVUUZdURdYeY3Drogoqo4pooy6pjaw9xuBWRxXURxVRSF1SIVl7jMGtkQTUSIJopCGpkQTRSAJqJAE1kiAaaUhqJEE00v1cEmRkCGukIT02hDVSAzWSgBpJEI00JDWSIBqpgRpJQI0kiEYakhpJEI3UQI0koEYSRCMNSY0kiEZqoEYSUCMJopGGpEYSRCM1UCMJqJEE0UhDUiMJopEaqJEE1EiCaKQhqZEE0UgN1EgCaiRBNNKQ1EiCaKQGaqQGaqSGaGRYUiM1RCO1eY1s5hzWjLyfzr8HqEVaGeQ2lc3LF7f2no9bCtdLW/ZQdnaue34uX6uMtHzYHNsRTN0cvBj9Z/S729cXrbvYxef/bAVgF/Vm2d7XdONQ7wHrfDf1mOfEXQvRCGQv8PPyM3URk5KeO313Zu70Q/HVTfn9Iq4Qjb1fye/HyYLcwrKRmcmL6O4x209ei20wN6csztHC+aSRG3ztRkHEeCC9fuq4ecdJnPHCZF9TatLNB6u4Z/TMvgiL3LYmnEpdmDm4eVQ+OpCZ+Xuz/G3oo+YJE+cgPDdhhISdJUCNhVX99vZ0WOW/KD0d1v8vTk+Ha8Pt6enwasPt6uvwuoMmoNmWOZnuawpk7VEzlCnbZldXbq9tB+XLtvvKiY+PMju5VQkZOiJJRyTpCEiHr9WK6TRJOk2STgPp8LVcmG4sf2rm2nRfkyizto1XZm07PLOQ4svQiTLrpBNl1kkHZxaqATJ0osw66USZddLBmYWqQVBA12xeTcwIn1jLwiurlhWeU6gOeHOJMlriEuWzxAVnE9J/by5RLktcokyWuKA8wmsq3lwBKa6AFFcA5IJqQkjAtc78VfLe1JW8qIfZNl59zLbDehm8CiNDJ+pnTjpRT3PSQX0NXp+RoRP1NiedqL856eAeB9UEXUD33sEPm683nEyLMmvbeGXWtsMzC9UEGTpRZp10osw66eDMQjVBhk6UWSedKLNOOjizUE0wBHRro2+a30qeTYgya9t4Zda2wzOL7y+K6USZddKJMuukgzML1QcZOlFmnXSizDrpoMzCq0phAd1bkWvTj8bXmM/sFuW2ZOWV3ZIlll8NrBhyjKIMlzOKclzOCGVZA+uGHKMoz+WMokyXM1q5tlfvuqllL7eTX7MrtbFW6qB3ZXrpX22U1mb4RaJ2Pgpt9Fod/Br9lNG659JsFZ6dll/LmpeKrlfLKVhrVhVZ7Qk6MgPPm8p92LMcsRemzEz/2DPLMmrtvcN+AqAfe8ztdTcqvzrhR40fA/yI31cQ9GeNwLy8hfi1dX40+DHM44nfXQj0Zo8LxP7IfLYIP2qoDx30YVcoLx8BfvUgP4b4UedHA/VngP5s3fTyF+a9z8+PKj9a/RG/vzDor/T0ij1q/A41focav0ON36E2f4fNYOvSU+y93u7cSahV0soQ1yJ2Bt5LePDw5UPfr1ueiU4tL16M3hx8qDg0tMnc2JPsWuK3fztuzmZWFH1F65lW+Vs++f1frtH4/bDdr/x+Jf3b4TvivqLK15lCyuvDoenZzCcN7w/HdpydMDK/aS1k3j78bnJ1bKX51OEvHfYVM5GRE2eG1YWVQ1/x6viR8a07506faVH5W1TWlX3F3vFjiUzknqEzwwEauWG+HnlX/cyrvuJ/C9HWCZNlbVvT/s65077ip/QeNqcykWUDbH1TSY+cWOqvXZQzk/7sBiJgx8lW59xChm3K6t4GlMmDHVv2FtO2Jn/jJnNP97UDP61/N5mdvP/Uy9FdL/3ypRWxJ5tmk28MP9d6c/DT6AM1n7dE9nX2bzLZnY4WbEtf8cG689OjhfOv3Ki79NqTGV9RMS+OXUnG60YLGo/dmZYjI5caJ0Z6Ur7iX4c/S1grrU/sU8x18Z7U32NLijW0FrxtLvGf3/kj2ira3hZ9pNHf6BXJwwPH8zYFHksDjCS+H1JpJD+YbEvfKDxbb/WB0aHRwps7h4aSXdEpX/HZugnTinQNf9aDtH/NnR6iNrP59lbLhh237mR9MzzfL2+9uD5uRe4t5UpyX9efxh7pqhs/d9CK4ZKiOCqZyH1T96bYs9Q7/rsWPC5hSuPeu8T3YarrYetq2Cp5gO+0frVGb18T/2ZHX+s7Yz2pfMtN2ndWmefNzalN5q0Gq1e5LXyx/yR9xbnJl+nTesi8NvmX9ouxx+vfz8Z2BCgtoRH7cWJNvGR/f/sWc1Wsp74Q+V5itMA0kl3ZPu8Vvc6Ox+O5STxqhNdd+R2jSqNm+bf3IpT0n6O1XZcmRwtGbrvJ9iSW+i2LvsiKNFOtDeayAfWgr7hs4OzEheOP7bayvz392Liv+F6Xdfbj6A5ze2NIWRUzcj9M+IrWFf4wmZ1UzEzszLBykswrnNcT5xxlwdEJgk8bNFt1vyXC4pOl18wLI/TtqVMzP89+NrS0R8y62A7W2RCwdw7NXqulPTWz8sBsxr9bzFpuBZGyN+vcb79AM9lqSbXpB9IjY42viEnLrWDSEB9ryOx7VcvadmzrjD0+xkidNhCnhtRYeE+sWtKvma3Zyw0NOVbpxLxuy0pGBvDemfstqFplkJ7b60G9zvykWT8m5nXawFqAkUKjmGpJx/L/Sl+ieiZmLbeCe0OQMkDvO0Ijhf8nrnebLYN3NXrH1mmHEUOaINprqya+gezVhFd0SzbwCAwaaYh23aqL7NH8rQbvuJassAoGqRe8C+d+w69WeZ7W+LSQ9VXz3ME93WJSpw3EGUCfLnw/rlLOphNelCWLyhQA35urlPH3+Sv5f+TElE4bfIYAceJ7dZVyHunbmPeKptMGrqzYrBDfu6uU8/OjHyXXplf3LmsRsy62q6TCivb0ynk7lBT1OSQktka874w9HQnuns3IzI3KbUVVFmLHd/wqZ19JZ92Hov+Ofmd6bf2hU2J2yLaS3izaDaycnM0vy+feGLfbEp6NYtT4LmE5dZ4SD/LzOPXr2ee7f2aKeZ02WIVQwTfR8R3Dyklv9G9P2OuXGKnTBiJl30/TpN8Vr5b0g/anktc96q7TBlY2g8dPbiexWtLIyPIWL1KnDUQa5D1Sbk+xWs6Hd3pRlixgRp0/7ZXsLZZTttNKkfaoFBvix2K/7hJzOm2wkSEUT3ifsVrSTaY3qdMGG23rIClUy6olHTbvzJ31GG07bbA1Deiph/ccqyXtaDyQ8CJ12sAxDfFvgbhJoUpVLekPWs8d9HqenDb47NCt+RpYndzf82Cke2mbPOUVsa7fo/Y/vEPM6rSBtTTM5zBuVqg+Vc/K9qCO5u98cYtH/V9sBzMHAPXXwDpVPTF7Z/vR+B9zXqPExXZYj3DPEjWwXlVP/JP69W3LBp5r6WttnxYzuy1hbSBIpKH6VT03mzmxf2vMN4afjsQ8ejRsjY0T7O8ZvaD8D/EHFov8QwAA";

        public GameConfig()
        {
            JObject json = JObject.Parse(CyteRel.Engine.GGCatogery.Decompress(comfig));
            foreach (var item in json.Properties())
            {

            }
            // All typed sections are registered here, so GetConfig returns data only once the
            // constructor has finished.
            Init();
        }


        /// <summary>
        /// Keyed by section type, so each type maps to at most one config instance.
        /// </summary>
        private Dictionary<Type, object> dictionary = new Dictionary<Type, object>();
        private void Init()
        {
            string jsonString = CyteRel.Engine.GGCatogery.Decompress(comfig);
            // Members typed object receive JSON nodes from Newtonsoft, and their ToString gives
            // JSON text that JsonUtility can parse again below.
            GamejsonConfig = JsonConvert.DeserializeObject<JsonConfig>(jsonString);
            //测试
            Debug.Log(GamejsonConfig.Scenery);
            Debug.Log(GamejsonConfig.Store);

            //自动注册
            foreach (var field in typeof(JsonConfig).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Field names are compared case-sensitively with JsonConfig's public fields, so
                // renaming a field there means its branch here no longer matches.
                if (field.Name== "Store")
                {
                    
                    Register<Store>(field.GetValue(GamejsonConfig).ToString());
                    // Must follow Register<Store>, since GetConfig returns null before it; with
                    // seven store entries MaxLevel becomes 7.
                    MaxLevel = GetConfig<Store>().storeConfigs.Count;
                }
                else if (field.Name== "Scenery")
                {
                }
                else if (field.Name== "strategy")
                {
                    Debug.Log(field.GetValue(GamejsonConfig).ToString());
                    Register<Strategy>(field.GetValue(GamejsonConfig).ToString());
                }
                else if (field.Name== "map")
                {
                    Debug.Log(field.GetValue(GamejsonConfig).ToString());
                    Register<Map>(field.GetValue(GamejsonConfig).ToString());
                }
            }
        }
        /// <summary>
        /// JsonUtility fills the public fields of a [Serializable] T. Dictionary.Add throws
        /// ArgumentException if T is added twice, so each section type can be registered only once.
        /// </summary>
        private void Register<T>(string s)
        {
            var config = JsonUtility.FromJson<T>(s);
            dictionary.Add(typeof(T), config);
        }



        /// <summary>
        /// Returns the instance registered for T, or default(T), which is null for these class
        /// types, when T was never registered.
        /// </summary>
        public T GetConfig<T>()
        {
            Type key = typeof(T);
            if (dictionary.TryGetValue(key, out var config))
            {
                return (T)config;
            }
            return default(T);
        }

    }

    /// <summary>
    /// Intermediate shape of the top-level JSON; its member names must match both the JSON keys and
    /// the names tested in Init.
    /// </summary>
    [Serializable]
    public class JsonConfig
    {
        public object Store;
        public object Scenery;
        public object strategy;
        public object map;
    }
    /// <summary>
    /// Store section: storeConfigs supplies the entities StoreService hands out and, through its
    /// count, MaxLevel.
    /// </summary>
    [Serializable] //商店
    internal class Store
    {
        public int total;
        public int open;
        public List<Entity> storeConfigs;
    }
    [Serializable]
    public class Strategy
    {
        public int total;
        public int open;

        public List<StrategyItem> strategy;
    }
    /// <summary>
    /// One quiz question. StrategyPanel shows problems, puts correct and mistake on the two
    /// buttons, and sets isComplete once the question is answered, right or wrong.
    /// </summary>
    [Serializable]
    public class StrategyItem
    {
        public int id;
        public int level;
        public string problems;
        public string correct;

        public string mistake;
        public bool isComplete;

    }

    /// <summary>
    /// Map section; SignInPanel resolves a map's landmark ids against the landmark list held here.
    /// </summary>
    [Serializable] //地图
    public class Map
    {
        public int total;
        public int open;
        public List<Scenic> map;
        public List<Landmark> landmark;
    }
    [Serializable] //场景
    public class Scenic
    {
        public int id;
        public int level;
        public string place;
        public string landmarks;


    }
    /// <summary>
    /// SignInPanel shows placeName and describe, and loads the sprite at Texture/ followed by icon.
    /// </summary>
    [Serializable]//地标
    public class Landmark
    {
        public int id;
        public string icon;
        public string describe;
        public string placeName;
        public string distance;
    }

    /// <summary>
    /// Player-side map record held as playerData.currentMap. Its strategyList carries the
    /// completion flags that StrategyPanel updates and saves, and its landmark list gives the order
    /// of the sign-in points.
    /// </summary>
    [Serializable] //实体
    public class EntityMap
    {
        public int id;
        public string name;
        public int level;
        public List<Landmark> landmark;
        public List<StrategyItem> strategyList;
    }
}
