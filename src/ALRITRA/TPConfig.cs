/*
 * Defines the settings asset and its nested sections. The asset is loaded from Resources under the
 * name TPConfig and cached in a static field. BasicsConfig groups the platform and ad IDs with the
 * launch splash, front splash and side-bar sections. Every section is created inline, so a fresh
 * asset never holds a null section. The whole object can go to Newtonsoft JSON except the icon
 * Sprite.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Newtonsoft.Json;

namespace ALRITRA
{
    /// <summary>
    /// 基础配置文件
    /// </summary>
    public class TPConfig : ScriptableObject
    {
        [SerializeField] public string appToken;
        [SerializeField] public string mvAppKey;
        [SerializeField] public string mvAppId;
        [SerializeField] public string sigMobAppKey;
        [SerializeField] public string sigMobAppId;
        [SerializeField] public string splashAdId;
        [SerializeField] public string redAdId;
        [SerializeField] public string redProductName;
        [SerializeField] public string redTips;
        /// <summary>
        /// JsonIgnore keeps this Sprite out of Newtonsoft JSON, while Unity still stores it in the
        /// asset.
        /// </summary>
        [SerializeField] [JsonIgnore] public Sprite redIcon;
        [SerializeField] public string channel;
        [SerializeField] public bool debug;
        [SerializeField] public bool logDisable;
        [SerializeField] public bool weakNetwork;
        [SerializeField] public string umkUrl;
        [SerializeField] public string gameUrl;
        [SerializeField] public string strategyUrl;
        [SerializeField] public string stepUrl;
        [SerializeField] public bool byWeChat = false;
        [SerializeField] public bool byAliPay = false;
        [SerializeField] public string wxAppId;
        [SerializeField] public string buglyAppId;
        /// <summary>
        /// Created inline, so reading basicsConfig on a new asset yields empty fields instead of
        /// null.
        /// </summary>
        [SerializeField] public BasicsConfig basicsConfig=new BasicsConfig();
        private static TPConfig instance;
        /// <summary>
        /// Loads lazily on first access. If no Resources asset named TPConfig exists, Load returns
        /// null, instance stays null, and every later access tries the load again.
        /// </summary>
        public static TPConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<TPConfig>("TPConfig");
                }
                return instance;
            }
        }
    }


    /// <summary>
    /// Serializable, so Unity stores this section inline inside the TPConfig asset rather than as a
    /// separate object.
    /// </summary>
    [Serializable]
    public class BasicsConfig
    {
        /// <summary>
        /// 平台
        /// </summary>
        [SerializeField] public string model;
        /// <summary>
        /// 游戏ID
        /// </summary>
        [SerializeField] public string appKey;
        /// <summary>
        /// 聚合广告唯一ID
        /// </summary>
        [SerializeField] public string appID;
        /// <summary>
        /// GDT广告唯一ID
        /// </summary>
        [SerializeField] public string gdtAppId;
        /// <summary>
        /// 百度广告唯一ID
        /// </summary>
        [SerializeField] public string baiDuAppId;  
        /// <summary>
        /// 快手广告唯一ID
        /// </summary>
        [SerializeField] public string ksAppId;
        /// <summary>
        /// 加载广告宽
        /// </summary>
        [SerializeField] public int preloadNativeWidth;
        
        /// <summary>
        /// 启动广告配置
        /// </summary>
        [SerializeField] public LaunchSplashConfig launchSplashConfig=new LaunchSplashConfig();

        /// <summary>
        /// 前置广告配置
        /// </summary>
        [SerializeField] public FrontSplashConfig frontSplashConfig=new FrontSplashConfig();
        /// <summary>
        /// 侧滑栏配置
        /// </summary>
        [SerializeField] public Side side=new Side();
    }


    /// <summary>
    /// Needs no SerializeField attributes, because Unity stores public fields of a Serializable
    /// class anyway.
    /// </summary>
    [Serializable]
    public class LaunchSplashConfig  //启动广告
    {
        /// <summary>
        /// 场景ID
        /// </summary>
        public string subSceneId;
        /// <summary>
        /// appId广告ID
        /// </summary>
        public string adUnitId;
        /// <summary>
        /// 唯一启动广告ID
        /// </summary>
        public string placementId;
    }

    [Serializable]
    public class FrontSplashConfig //前置广告
    {
        /// <summary>
        /// 场景ID
        /// </summary>
        public string subSceneId;
        /// <summary>
        /// 前置广告超时时间
        /// </summary>
        public int frontSplashTime;
    }

    /// <summary>
    /// Each field is a separate string entry; nothing here validates or links them.
    /// </summary>
    [Serializable]
    public class Side //侧滑栏配置
    {
        /// <summary>
        /// 横幅浮动ICON
        /// </summary>
        public string native;
        /// <summary>
        /// 前置广告侧滑栏
        /// </summary>
        public string home_ins;
        /// <summary>
        /// 锁屏界面侧滑栏 
        /// </summary>
        public string unlock_ins;
        /// <summary>
        /// 安装应用侧滑栏
        /// </summary>
        public string installed_ins;
        /// <summary>
        /// 电池界面侧滑栏
        /// </summary>
        public string battery_ins;
        /// <summary>
        /// WIFI界面侧滑栏
        /// </summary>
        public string wifi_ins;
    }
}
