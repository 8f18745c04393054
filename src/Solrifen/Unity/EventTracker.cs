/*
 * On Android, sends a tracking event to Java when the handle exists; anywhere else the event is
 * dropped without notice.
 */
using System.Collections.Generic;
using Solrifen.Native;
using Newtonsoft.Json;
using UnityEngine;

namespace Solrifen.Unity
{
    /// <summary>
    /// 事件埋点
    /// </summary>
    public class EventTracker : MonoBehaviour
    {
        /// <summary>
        /// 埋点数据
        /// </summary>
        /// <param name="eventName">事件名称,例如  ad_free_trial</param>
        /// <param name="eventId">事件ID, 对应的businessEventId</param>
        /// <param name="configVersionId"> 版本埋点Demo对应的versionId</param>
        /// <param name="dic"> 扩展参数</param>
        public void TrackEvent(string eventName, string eventId, string configVersionId,
            Dictionary<string, string> dic = null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                if (ImpController.Instance.AndroidAdUtils != null)
                {
                    // Extra parameters are sent as one JSON object string; for example, a
                    // dictionary with key level and value "3" becomes {"level":"3"}. A null
                    // dictionary is sent as an empty string.
                    ImpController.Instance.AndroidAdUtils.CallStatic("trackEvent", eventName, eventId,
                        configVersionId, dic == null ? "" : JsonConvert.SerializeObject(dic));
                }
            }
        }
    }
}
