/*
 * Wraps an account service with visitor login, gold balance, withdrawal options and history, a
 * withdrawal request, and WeChat binding. Each operation is a request through the inherited
 * request manager whose result goes to the caller's callback. Init must run first to fill the
 * shared headers, and Encrypt and Decrypt return their input unchanged. Login stores the returned
 * token statically. Off Android, it keeps a random id in PlayerPrefs so the same visitor is reused
 * across runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ALRITRA
{
	/// <summary>
	/// UMK登录注册请求类
	/// </summary>
	public class UmkNet : TPRequestMgr<UmkNet>,ITPRequest
	{
		/// <summary>
		/// PlayerPrefs key for the id generated on platforms other than Android.
		/// </summary>
		public static string RANDOM_USER	= "UMK_RANDOM_USER";

		/// <summary>
		/// Set by each successful Login and empty until then.
		/// </summary>
		public static string token = string.Empty;

		public interface UmkNetDelegate
		{
			DeviceInfo GetDeviceInfo();
		}

		/// <summary>
		/// Login reads this with ?., so a null delegate leaves aid (on Android) and country null
		/// instead of throwing.
		/// </summary>
		public UmkNetDelegate umkDelegate;

		private const string API_LOGIN 				= "/api/v1/login/visitor";
		private const string API_ACCOUNT 			= "/api/v1/account/balances?";
		private const string API_WITHDRAW_LIST 		= "/api/v1/withdrawals/amountType?";
		private const string API_WITHDRAW_HISTORY 	= "/api/v1/withdrawals?";
		private const string API_WITHDRAW 			= "/api/v1/withdrawal";
		private const string API_BIND_WX 			= "/api/v1/userWxAppLogin?";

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
			return TPConfig.Instance.umkUrl;
		}

		public void Login(NetDelegate.LoginComplete loginComplete)
		{
			LoginRequestModel request = new LoginRequestModel();
			request.appkey	=	TPConfig.Instance.basicsConfig.appKey;
			if (Application.platform == RuntimePlatform.Android)
			{
				request.aid		= umkDelegate?.GetDeviceInfo().androidId;
			}
			else 
			{
				if (!PlayerPrefs.HasKey(RANDOM_USER))
				{
					// Format "N" gives 32 hex digits without hyphens. The id is created once and
					// reused afterwards.
					PlayerPrefs.SetString(RANDOM_USER,Guid.NewGuid().ToString("N"));
				}
				
				request.aid	= PlayerPrefs.GetString(RANDOM_USER);
			}
			// "zzz" gives the local UTC offset, such as +08:00, so the value reads like
			// "GMT+08:00".
			request.timezone= "GMT"+DateTime.Now.ToString("zzz");
			request.gaid	= string.Empty;
			request.country = umkDelegate?.GetDeviceInfo().country;

			StartRequest<LoginResponse>(request, API_LOGIN,
				(bool success, LoginResponse response) =>
				{
					if (success)
					{
						token = response.data.token;
						// Copies the login-level fields into userInfo so the callback receives
						// them in one object.
						response.data.userInfo.uk = response.data.uk;
						response.data.userInfo.thirdPartType = response.data.thirdPartType;
						response.data.userInfo.activeDay = response.data.activeDay;
						response.data.userInfo.loginTimeStamp = response.data.loginTimeStamp;
					}

					// The callback also runs on failure; in that case userInfo is null whenever
					// the response or its data is missing.
					loginComplete?.Invoke(success, response?.data?.userInfo);
				}, METHOD_POST);
		}

		public void FetchBalance(NetDelegate.FetchBalanceComplete fetchBalanceComplete)
		{
			BaseRequest request = new BaseRequest();
			StartRequest<AccountResponse>(request, API_ACCOUNT,
				(bool success, AccountResponse response) =>
				{
					List<BalanceInfo> balanceInfos = null;
					if (success)
					{
						balanceInfos = new List<BalanceInfo>();
						// Keeps only the first entry whose assetType is "GOLD", mapped to
						// assetType 0. With no such entry the list is empty, and on failure it is
						// null.
						foreach (var item in response.data)
						{
							if (item.assetType.Equals("GOLD"))
							{
								BalanceInfo one = new BalanceInfo();
								one.amount = item.balance;
								one.assetType = 0;
								one.currencyCode = "GOLD";
								balanceInfos.Add(one);
								break;
							}
						}
					}

					fetchBalanceComplete?.Invoke(success, balanceInfos);
				}, METHOD_GET);
		}

		public void FetchWithdrawList(string paymentType, NetDelegate.FetchWithdrawListComplete fetchWithdrawListComplete)
		{
			WithdrawListRequest request = new WithdrawListRequest();
			request.paymentType = paymentType;
			request.assetType = 0;
			StartRequest<WithdrawLimitResponseModel>(request, API_WITHDRAW_LIST,
				(bool success, WithdrawLimitResponseModel response) =>
				{
					fetchWithdrawListComplete?.Invoke(success, response?.data);
				}, METHOD_GET);
		}

		/// <summary>
		/// The reply is parsed as WithdrawLimitResponseModel, so the caller receives a list of
		/// WithdrawData through the same callback type as the options list.
		/// </summary>
		public void FetchWithdrawHistory(NetDelegate.FetchWithdrawListComplete fetchWithdrawListComplete)
		{
			BaseRequest request = new BaseRequest();
			StartRequest<WithdrawLimitResponseModel>(request, API_WITHDRAW_HISTORY,
				(bool success, WithdrawLimitResponseModel response) =>
				{
					fetchWithdrawListComplete?.Invoke(success, response?.data);
				}, METHOD_GET);
		}

		public void RequestWithdraw(string account, string name, float amount, string paymentType, NetDelegate.FetchWithdrawCallback fetchWithdrawCallback)
		{
			WithdrawRequestModel request = new WithdrawRequestModel();
			request.paymentAccount = account;
			request.paymentName = name;
			request.paymentAmount = amount;
			request.paymentTypeCode = paymentType;
			StartRequest<WithdrawResponseModel>(request, API_WITHDRAW, (bool success, WithdrawResponseModel response) =>
			{
				fetchWithdrawCallback?.Invoke(success, response.data);
			},METHOD_POST);
		}
		
		public void BindWXCode(string code, NetDelegate.BindWXComplete bindWXComplete)
		{
			Debug.Log("BindWXCode");		
			
			// No body is sent. The code goes into the query string as "code=" followed by the
			// value, appended directly after the path's trailing '?'.
			StartRequest<WXResponse>(null, API_BIND_WX+"code="+code, (bool success, WXResponse response) =>
			{
				bindWXComplete?.Invoke(success, response.data);
			},METHOD_POST);
		}
	}
}
