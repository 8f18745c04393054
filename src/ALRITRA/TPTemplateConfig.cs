/*
 * Holds designer-set settings in a ScriptableObject asset: ad ids, texts and sprites grouped by
 * feature, plus lists of task, prop and countdown-entry settings. Instance loads the asset named
 * TPTemplateConfig from a Resources folder on first use and keeps it for later reads.
 */
using System;
using System.Collections.Generic;
using ALRITRA;
using UnityEngine;

namespace ALRITRA
{
    public class TPTemplateConfig : ScriptableObject
    {
        private static TPTemplateConfig instance;
        public static TPTemplateConfig Instance
        {
            get
            {
                // If no such asset exists, the field stays null and every access tries the load
                // again.
                if (instance == null)
                {
                    instance = Resources.Load<TPTemplateConfig>("TPTemplateConfig");
                }
                return instance;
            }
        }

        /// <summary>
        /// Normal reward popup settings: a preload switch, title and tips text, and one ad id per
        /// placement named below.
        /// </summary>
        [SerializeField]
        public bool normalRedPreload;
        [SerializeField]
        public string normalRedTitle;
        [SerializeField]
        public string normalRedTips;
        [SerializeField]
        public string normalRedVideoAdId;
        [SerializeField]
        public string normalRedDoubleVideoAdId;
        [SerializeField]
        public string normalRedNativeAdId;
        [SerializeField]
        public string normalRedNativeDoubleAdId;
        [SerializeField]
        public string normalRedInsAdId;

        /// <summary>
        /// The same preload switch and ad id set for the random reward popup, without texts.
        /// </summary>
        [SerializeField]
        public bool randomRedPreload;
        [SerializeField]
        public string randomRedVideoAdId;
        [SerializeField]
        public string randomRedDoubleVideoAdId;
        [SerializeField]
        public string randomRedNativeAdId;
        [SerializeField]
        public string randomRedNativeDoubleAdId;
        [SerializeField]
        public string randomRedInsAdId;

        /// <summary>
        /// Ad ids for the daily task feature.
        /// </summary>
        [SerializeField]
        public string daliyTaskDoubleVideoAdId;
        [SerializeField]
        public string daliyTaskNativeAdId;
        [SerializeField]
        public string daliyTaskNativeDoubleAdId;
        [SerializeField]
        public string daliyTaskInsAdId;

        /// <summary>
        /// Video ids for the turntable, plus the sprite shown for its prop.
        /// </summary>
        [SerializeField]
        public string turntableVideoId;
        [SerializeField]
        public string turntableDoubleVideoId;
        [SerializeField]
        public string turntableExchangeVideoId;
        [SerializeField]
        public Sprite turntablePropSprite;

        /// <summary>
        /// Withdraw screen settings: a native ad id, share text, and the default name and avatar,
        /// plus a QQ value.
        /// </summary>
        [SerializeField]
        public string withdrawNativeAdId;
        [SerializeField]
        public string withdrawShareText;
        [SerializeField]
        public string withdrawDefaultName;
        [SerializeField]
        public Sprite withdrawDefaultAvatar;
        [SerializeField]
        public string withdrawQQ;

        /// <summary>
        /// Register award settings: two switches, ad ids, and the title and content text.
        /// </summary>
        [SerializeField]
        public bool registerAwardEnable;
        [SerializeField]
        public bool registerAwardAuto;
        [SerializeField]
        public string registerNativeAdId;
        [SerializeField]
        public string registerNativeDoubleAdId;
        [SerializeField]
        public string registerTitle;
        [SerializeField]
        public string registerContent;

        /// <summary>
        /// Lists edited in the inspector; each entry's class is defined below.
        /// </summary>
        [SerializeField]
        public List<TaskInfo> taskInfos = new List<TaskInfo>();

        [SerializeField]
        public List<PropInfo> propInfos = new List<PropInfo>();

        [SerializeField]
        public List<CdRedInfo> cdRedInfos = new List<CdRedInfo>();

    }

    /// <summary>
    /// Pairs a prop id with the sprite shown for it.
    /// </summary>
    [Serializable]
    public class PropInfo
    {
        public string Id;
        public Sprite propSprite;
    }

    /// <summary>
    /// Settings for one countdown entry: its id, its TPCDRedType, an autoStartCd switch, its texts
    /// and its ad ids.
    /// </summary>
    [Serializable]
    public class CdRedInfo
    {
        public string Id;
        public TPCDRedType type;
        public bool autoStartCd;
        public string title;
        public string content;
        public string tips;
        public string cdRedVideoAdId;
        public string cdRedDoubleVideoAdId;
        public string cdRedNativeAdId;
        public string cdRedNativeDoubleAdId;
        public string cdRedInsAdId;
    }

    [Serializable]
    public class TaskInfo
    {
        public string taskType;
    }
}
