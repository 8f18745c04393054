/*
 * Built-in task type identifiers, always placed ahead of configured types in the list sent to the
 * server.
 */
using UnityEngine;

namespace ALRITRA
{
    public class TaskType
    {
        public static string WatchRewardedVideo = "default_seevideo";
        public static string BubbleRed = "default_bubblereward";
        public static string DoubleAward = "default_doublevideo";
        public static string PassRed = "default_passreward";
        public static string Turntable = "default_wheelreward";
        public static string BindingWX = "default_wechatbinding";
    }
}
