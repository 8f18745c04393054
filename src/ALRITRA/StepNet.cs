/*
 * Sends a one-time activation event per event type to the step service, using the request manager
 * it inherits from. Init must run first to fill the shared headers with the content type, app
 * version name and code, and channel. Encrypt and Decrypt return their input unchanged.
 * TrackActivated collects device and SDK details from stepDelegate, which must be set before the
 * call. After a successful request it records a PlayerPrefs flag so that event type is never sent
 * again.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace ALRITRA
{
	public class StepNet : TPRequestMgr<StepNet>,ITPRequest
	{
        public interface StepNetDelegate
        {
	        DeviceInfo GetDeviceInfo();

	        string GetSDKVersion();

	        string GetSDKVersionCode();
        }

        private StepNetDelegate _netDelegate;

        /// <summary>
        /// With no delegate set, the getter logs an error and still returns null, so TrackActivated
        /// then throws NullReferenceException at its first GetDeviceInfo call.
        /// </summary>
        public StepNetDelegate stepDelegate
        {
	        get
	        {
		        if (_netDelegate == null)
		        {
			        UnityEngine.Debug.LogError("请先设置 StepNet.stepDelegate");
		        }

		        return _netDelegate;
	        }
	        set => _netDelegate = value;
        }
        private const string API_ACTIVATED = "/api/v1/cb/activated?";

        public void Init()
        {
	        HeaderDict.Add("Content-Type", "application/json");
	        HeaderDict.Add("productversionname",Application.version);
	        HeaderDict.Add("productversioncode", DeviceUtil.GetVersionCode().ToString());
	        HeaderDict.Add("channel", Solrifen.Unity.Utils.GetChannelName());
        }
        
        public string Encrypt(string input)
        {
	         return input;
        }
        
        public string Decrypt(string input)
        {
	         return input;
        }

        public string GetUrl()
        {
	        return TPConfig.Instance.stepUrl;
        }

        public void TrackActivated(int eventType)
        {
	        // The key is the app key with the event type appended; for example, app key "abc" and
	        // type 2 give "abc2".
	        if (PlayerPrefs.HasKey(TPConfig.Instance.basicsConfig.appKey+eventType.ToString()))
	        {
		        return;
	        }
	         
	        var request = new ActivatedRequest();
	        request.eventType = eventType.ToString();
	        request.appkey = TPConfig.Instance.basicsConfig.appKey;
	        request.source = Solrifen.Unity.Utils.GetChannelName();
	        request.androidid = stepDelegate.GetDeviceInfo().androidId;
	        request.sdkVersionCode = stepDelegate.GetSDKVersionCode();
	        request.sdkVersionName = stepDelegate.GetSDKVersion();
	        request.productVersionCode = DeviceUtil.GetVersionCode().ToString();
	        request.productVersionName = Application.version;
	        StringBuilder s = new StringBuilder();
	        string strMac = stepDelegate.GetDeviceInfo().mac;
	        // Puts a colon before every even index after index 0, grouping the raw characters in
	        // pairs. For example, "A1B2C3" becomes "A1:B2:C3".
	        for (int i = 0; i < strMac.Length; i++)
	        {
		        if (i != 0 && i!=strMac.Length && i%2==0)
		        {
			        s.Append(":");
		        }
		        s.Append(strMac[i]);
	        }
	        request.mac = s.ToString() ?? ""; 
	        UnityEngine.Debug.Log("...MAC:" + s.ToString());
	        request.oaId = stepDelegate.GetDeviceInfo().oaid;
	        request.imei = stepDelegate.GetDeviceInfo().imei;
	        // The flag is written only on success, so a failed attempt is sent again on the next
	        // call.
	        StartRequest(request, API_ACTIVATED,
		        (bool success, BaseResponse response) =>
		        {
			        if (success)
			        {
				        PlayerPrefs.SetInt(TPConfig.Instance.basicsConfig.appKey+eventType.ToString(), 1);
			        }
		        }, METHOD_GET);
	        
        }
    }
}
