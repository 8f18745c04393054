/*
 * Request body of app and device identifiers plus SDK and product version strings, all as string
 * properties. It also inherits the random value that BaseRequest's constructor sets. Because these
 * are properties, the GET path in TPRequestMgr would put every one of them into the query string.
 */
using System;
using Newtonsoft.Json;
using Object = UnityEngine.Object;

namespace ALRITRA
{
    public class ActivatedRequest : BaseRequest
    {
        public string appkey { get; set; }
        public string source { get; set; }
        public string androidid { get; set; }
        public string mac { get; set; }
        public string eventType { get; set; }
        public string imei { get; set; }
        public string oaId { get; set; }
        public string sdkVersionCode { get; set; }
        public string sdkVersionName { get; set; }
        public string productVersionCode { get; set; }
        public string productVersionName { get; set; }
    }
}
