/*
 * Holds the JSON shapes used by the account service: the visitor login request and reply, gold
 * balances, withdrawal option and history lists, the withdrawal request and result, and the WeChat
 * binding reply. Request types extend BaseRequest, and each reply type extends BaseResponse with
 * its payload in a data field.
 */
using System.Collections.Generic;

namespace ALRITRA
{
	#region Login Model

	/// <summary>
	/// Filled by UmkNet.Login: aid is the Android ID or a stored random id, and gaid is set to an
	/// empty string.
	/// </summary>
	class LoginRequestModel : BaseRequest
	{
		public string country;
		public string appkey;
		public string gaid;
		public string aid;
		public string timezone;
	}

	class LoginResponse : BaseResponse
	{
		public LoginResponseData data;
	}

	/// <summary>
	/// Login copies uk, thirdPartType, activeDay and loginTimeStamp from here into userInfo before
	/// passing it on.
	/// </summary>
	public class LoginResponseData
	{
		public string token;
		public UserInfo userInfo;
		public string uk;
		public int thirdPartType;
		public int activeDay;
		public string loginTimeStamp;
	}

	#endregion

	#region Balance Model

	public class AccountResponse : BaseResponse
	{
		public List<CNAccountData> data;
	}

	//新货币体系-账户
	public class CNAccountData
	{
		/// <summary>
		/// FetchBalance reads only assetType and balance, keeping the first entry whose assetType
		/// equals "GOLD".
		/// </summary>
		public string symbol;
		// 币种名称 GOLD
		public float balance;
		// 余额
		public string assetType;
		// 资产类型 GOLD 金币  CG	现金
	}

	#endregion

	#region Withdraw

	public class WithdrawLimitResponseModel : BaseResponse
	{
		public List<WithdrawData> data;
	}

	public class WithdrawData
	{
		public float amount;

		public string paymentType;
		
		public string assetType;
		
		public int billStatus;

		public string createTime;
		public string symbol;
		
		public int type;
		public float coinAmount;
		public string id;
		public int fewFlag;
		public int times;
		
		// 提现领取gold减免情况：
		// needSignDay：达到这些天数后，当前已经签到的天数大于等于needSignDay，可以获取对应的减免金额
		// adTimes：需要观看广告的次数，观看这些广告之后，可以领取对应的减免金额，连续看这些次广告没有时间上的限制，一次看完可以立即领取
		// duration：观看时长，需要看广告不间断地观看这些秒数，一次看完可以立即领取
		public int needSignDay;
		public int adTimes;
		public int duration;
	}

	public class WithdrawHistoryResponseModel : BaseResponse
	{
		public WithdrawHistoryData data;
	}

	public class WithdrawHistoryData
	{
		public float withdrawTotal;
		public List<WithdrawData> list;
	}

	/// <summary>
	/// Uses properties where the other models use fields; JsonConvert serializes both the same way.
	/// </summary>
	public class WithdrawListRequest : BaseRequest
	{
		public string paymentType { get; set; }
		public int assetType { get; set; }
	}

	public class WithdrawRequestModel : BaseRequest
	{
		public string paymentAccount { get; set; }
		public string paymentName { get; set; }
		public string paymentTypeCode { get; set; }
		
		public float paymentAmount { get; set; }
		/// <summary>
		/// RequestWithdraw does not set this, so it goes out as 0.
		/// </summary>
		public int validateWa { get; set; }
	}

	public class WithdrawResponseModel : BaseResponse
	{
    	public WithdrawResultData data;
	}
	
	public class WithdrawResultData
	{
    	public string id;
    	public float amount;
    	public string paymentTypeCode;
    	public string assetType;
		public int billStatus;
    	public string createTime;
    	public string symbol;
    	public string paymentAccount;
    	public string paymentName;
    	public string costAssetType;
    	public int costAmount;
    	public int fee;
	}

	#endregion

	#region WECHAT
	
	class WXResponse : BaseResponse
	{
		public WXUserInfo data;
	}

	/// <summary>
	/// Passed to the BindWXCode callback as the reply's data.
	/// </summary>
	public class WXUserInfo
	{
		public string nickname;
		public string avatar;
	}
	
	#endregion
}
