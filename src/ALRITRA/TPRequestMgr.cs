/*
 * Generic MonoBehaviour request pipeline. A subclass T registers itself as the static Instance in
 * Awake and supplies URL, headers and encryption through ITPRequest. StartRequest runs a coroutine
 * that builds a GET query or an encrypted JSON POST, signs it with an MD5 of the plaintext, sends
 * it with a 10 second timeout, then decrypts and parses the reply into L. The callback reports
 * success only when HTTP succeeded and code is 0. After a send, a quality report dictionary goes
 * to reportDelegate; the offline short-circuit returns before any send or report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Solrifen.Unity;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace ALRITRA
{
    /// <summary>
    /// 基础请求类
    /// </summary>
    public class TPRequestMgr<T> : MonoBehaviour where T : class, ITPRequest
    {
        /// <summary>
        /// Static fields in a generic class are kept per closed type, so each T has its own
        /// instance; a second component of the same T replaces it when it wakes.
        /// </summary>
        private static T _instance;

        /// <summary>
        /// Optional; receives one dictionary per send that reaches the end of the coroutine.
        /// </summary>
        public QualityReportDelegate reportDelegate;

        /// <summary>
        /// Header name. The pipeline fills it from UmkNet.token only when HeaderDict did not
        /// already supply a value.
        /// </summary>
        private const string Authorization = "Authorization";

        /// <summary>
        /// 请求头：签名参数
        /// </summary>
        private const string HEARDER_SIGN = "sign";

        /// <summary>
        /// 用户的UA（USER-AGENT）
        /// </summary>
        private const string HEARDER_USER_AGENT = "User-Agent";

        /// <summary>
        /// Method:GET
        /// </summary>
        protected const string METHOD_GET = "GET";

        /// <summary>
        /// Method:POST
        /// </summary>
        protected const string METHOD_POST = "POST";

        /// <summary>
        /// 等号 '='
        /// </summary>
        private const string SYMBOL_EQUAL = "=";

        /// <summary>
        /// 连接符 '&'
        /// </summary>
        private const string SYMBOL_AND = "&";

        /// <summary>
        /// 上报给质量平台的参数 URL
        /// </summary>
        private const string REPORT_URL = "url_adress";

        /// <summary>
        /// 上报给质量平台的参数 响应码
        /// </summary>
        private const string REPORT_CODE = "response_code";

        /// <summary>
        /// 上报给质量平台的参数 响应时间
        /// </summary>
        private const string REPORT_TIME = "response_time";

        /// <summary>
        /// 上报给质量平台的参数 响应结果
        /// </summary>
        private const string REPORT_RESULT = "status_result";

        /// <summary>
        /// 上报给质量平台 当响应码为200时的收到服务器的错误信息
        /// </summary>
        private const string REPORT_MSG = "status_msg";

        /// <summary>
        /// Null until some component of this type has run Awake.
        /// </summary>
        public static T Instance => _instance;

        /// <summary>
        /// 请求头
        /// </summary>
        protected Dictionary<string, string> HeaderDict = new Dictionary<string, string>();

        /// <summary>
        /// 从1970.1.1 开始到现在的毫秒数
        /// </summary>
        private DateTime since = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        List<UnityWebRequest> webRequestPool = new List<UnityWebRequest>();
        
        void Awake()
        {
            // The subclass must be T itself, as GameNet is TPRequestMgr<GameNet>; otherwise the
            // cast yields null and Init throws.
            _instance = this as T;
            _instance.Init();
        }

        /// <summary>
        /// Returns at once, and the callback runs later from the coroutine on Unity's main thread.
        /// Deactivating or destroying the GameObject stops the coroutine, so the callback never
        /// runs. The method defaults to POST.
        /// </summary>
        public void StartRequest<L>(object data, string api, RequestComplete<L> requestDelegate, string method = METHOD_POST) where L : BaseResponse
        {
            StartCoroutine(Request(data, api, requestDelegate, method));
        }

        private const string NotReachable = "NotReachable";

        IEnumerator Request<L>(object data, string api, RequestComplete<L> requestDelegate, string method)
            where L : BaseResponse
        {
            // With no network, the callback gets code -1 and msg NotReachable at once; no request
            // is sent and no report is made.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // Activator.CreateInstance needs a public parameterless constructor on L; without
                // one it throws MissingMethodException.
                var nativeResponse = Activator.CreateInstance<L>();
                nativeResponse.code = -1;
                nativeResponse.msg = NotReachable;
                requestDelegate?.Invoke(false, nativeResponse);
                yield break;
            }

            Dictionary<string, string> qualityReportDict = new Dictionary<string, string>();
            // The reported url is base plus api only, without the GET query.
            qualityReportDict.Add(REPORT_URL, _instance.GetUrl() + api);
            StringBuilder sb = new StringBuilder();
            string sign = string.Empty;
            UnityWebRequest unityWeb;
            // With null data no body is attached and sign stays empty.
            if (null != data)
            {
                //get拼成地址,post拼成body
                if (method.Equals(METHOD_GET))
                {
                    // Only public properties are read; fields are skipped. A GameServerRequest
                    // therefore contributes only its inherited random property, giving a query
                    // such as random=42&.
                    foreach (var propertyInfo in data.GetType().GetProperties())
                    {
                        // Each pair ends with &, so the last one does too; a null value gives an
                        // empty value, as in appkey=&.
                        sb.Append(propertyInfo.Name).Append(SYMBOL_EQUAL).Append(propertyInfo.GetValue(data))
                            .Append(SYMBOL_AND);
                    }

                    // The sign is the MD5 of the query text alone, taken before the base and api
                    // are inserted.
                    sign = StringCategory.MD5(sb.ToString());
                    // Inserting at 0 twice puts api and then the base in front, giving base + api
                    // + query.
                    unityWeb = SpawWebRequest(sb.Insert(0, api).Insert(0, _instance.GetUrl()).ToString(), method);
                    Debug.Log("TPSDK请求:" + unityWeb.url);
                }
                else
                {
                    // sb is still empty here and is used only to join the base and api.
                    unityWeb = SpawWebRequest(sb.Append(_instance.GetUrl()).Append(api).ToString(), method);
                    string bodyJson = JsonConvert.SerializeObject(data);
                    // The sign and the log both use the plaintext JSON; only the uploaded bytes
                    // are encrypted.
                    sign = StringCategory.MD5(bodyJson);
                    Debug.Log($"TPSDK请求:{unityWeb.url}  body:{bodyJson}");
                    bodyJson = _instance.Encrypt(bodyJson);

                    // The encrypted string, or the plain JSON if Encrypt returns it unchanged, is
                    // uploaded as UTF-8 bytes.
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(bodyJson);
                    unityWeb.uploadHandler = new UploadHandlerRaw(bytes);
                }
            }
            else
            {
                unityWeb = SpawWebRequest(sb.Append(_instance.GetUrl()).Append(api).ToString(), method);
            }

            // HeaderDict goes first; sign and User-Agent are set afterwards, and Authorization is
            // added only if still empty.
            foreach (KeyValuePair<string, string> pair in HeaderDict)
            {
                unityWeb.SetRequestHeader(pair.Key, pair.Value);
            }

            if (string.IsNullOrEmpty(unityWeb.GetRequestHeader(Authorization)))
            {
                unityWeb.SetRequestHeader(Authorization, UmkNet.token);
            }

            unityWeb.SetRequestHeader(HEARDER_SIGN, sign);
            Debug.Log("...User-Agent:" + Utils.GetUserAgent());
            unityWeb.SetRequestHeader(HEARDER_USER_AGENT, Utils.GetUserAgent());
            // Timeout in seconds; a request that runs past it ends in the error branch.
            unityWeb.timeout = 10;
            unityWeb.downloadHandler = new DownloadHandlerBuffer();
            // The start time is taken before the optional weak-network delay, so that delay adds
            // about 3000 ms to the reported response_time.
            long startTime = GetTimeStamp();
            if (TPConfig.Instance.weakNetwork) yield return new UnityEngine.WaitForSeconds(3);
            // 发送Http请求
            yield return unityWeb.SendWebRequest();
            long endTime = GetTimeStamp();
            long costTime = endTime - startTime;
            // Elapsed milliseconds between the two GetTimeStamp calls.
            qualityReportDict.Add(REPORT_TIME, costTime.ToString());
            //返回数据json格式
            if (unityWeb.isHttpError || unityWeb.isNetworkError)
            {
                // An error body may also be encrypted. Decryption is attempted, and any exception
                // is swallowed, leaving the raw text.
                var responseText = unityWeb.downloadHandler.text;
                if (!string.IsNullOrEmpty(responseText) && responseText.IsBase64String())
                {
                    try
                    {
                        responseText = _instance.Decrypt(responseText);
                    }
                    catch (Exception)
                    {
                    }
                }

                Debug.Log("<color=red>TPSDK服务器报错=>" + api + ":" + unityWeb.error + "</color>" +
                          "----------" + JsonConvert.SerializeObject(data));
                Debug.Log("<color=red>TPSDK报错详情:" + responseText + "</color>");
                var nativeResponse = Activator.CreateInstance<L>();
                nativeResponse.code = (int)unityWeb.responseCode;
                // Uses the body text when there is one, otherwise Unity's error string.
                nativeResponse.msg = string.IsNullOrEmpty(responseText) ? unityWeb.error : responseText;
                qualityReportDict.Add(REPORT_CODE, nativeResponse.code.ToString());
                qualityReportDict.Add(REPORT_RESULT, "0");
                qualityReportDict.Add(REPORT_MSG, nativeResponse.msg);

                // An exception thrown from the callback ends the coroutine here, so no report is
                // sent and unityWeb is not disposed.
                requestDelegate?.Invoke(false, nativeResponse);
            }
            else
            {
                // Without a callback the reply is not parsed, and the report carries only url and
                // time.
                if (null != requestDelegate)
                {
                    // Ignoring JSON nulls keeps defaults. A reply with code null or missing keeps
                    // code 0 and is treated as success.
                    JsonSerializerSettings setting = new JsonSerializerSettings
                        {NullValueHandling = NullValueHandling.Ignore};
                    var responseText = unityWeb.downloadHandler.text;
                    L baseResponse = null;
                    try
                    {
                        // Decrypt passes non-Base64 text through unchanged. A parse or decryption
                        // exception leaves baseResponse null.
                        responseText = _instance.Decrypt(responseText);
                        baseResponse = JsonConvert.DeserializeObject<L>(responseText, setting);
                    }
                    catch (Exception)
                    {
                    }
                    // An unparseable body becomes a synthetic response carrying the HTTP status
                    // and the raw text. For example, status 200 gives code 200, which is nonzero
                    // and so reported as failure.
                    if (baseResponse == null)
                    {
                        baseResponse = Activator.CreateInstance<L>();
                        baseResponse.code = (int)unityWeb.responseCode;
                        baseResponse.msg = responseText;
                    }
                    // HTTP succeeded but the server's code is nonzero, so this is a business
                    // failure.
                    if (baseResponse.code != 0)
                    {
                        Debug.Log("<color=red>TPSDK服务器报错=>:" + responseText + "</color>");
                        Debug.Log("<color=red>请求接口=>" + unityWeb.url + "</color>");
                        // The callback runs before the report entries are added.
                        requestDelegate(false, baseResponse);
                        qualityReportDict.Add(REPORT_RESULT, "0");
                        qualityReportDict.Add(REPORT_MSG, baseResponse.msg);
                    }
                    else
                    {
                        Debug.Log("TPSDK服务器返回:" + responseText);
                        requestDelegate(true, baseResponse);
                        qualityReportDict.Add(REPORT_RESULT, "1");
                    }

                    // Here the reported code is the body's code; in the error branch it is the
                    // HTTP status.
                    qualityReportDict.Add(REPORT_CODE, baseResponse.code.ToString());
                }
            }

            // The report holds url, time, code and result, plus msg on failure.
            reportDelegate?.OnReportCreated(qualityReportDict);
            // Releases the request and its handlers once the reply has been used.
            unityWeb.Dispose();
        }

        /// <summary>
        /// Builds a new request for each call.
        /// </summary>
        UnityWebRequest SpawWebRequest(string url, string method)
        {
            return new UnityWebRequest(url, method);
        }

        /// <summary>
        /// Counts milliseconds from since using the local clock; only differences between two calls
        /// are used here.
        /// </summary>
        public long GetTimeStamp()
        {
            return Convert.ToInt64((DateTime.Now - since).TotalMilliseconds);
        }

        /// <summary>
        /// Receives the report dictionary built for each request.
        /// </summary>
        public interface QualityReportDelegate
        {
            void OnReportCreated(Dictionary<string, string> reportDict);
        }

        /// <summary>
        /// Callback signature; response is non-null on every path in Request.
        /// </summary>
        public delegate void RequestComplete<U>(bool success, U response);
    }
}
