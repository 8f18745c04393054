/*
 * Reads device details. It gets the running app's Android versionCode through JNI calls to the
 * package manager, returning 1 on other platforms. It also gets the hardware address of the
 * network interface whose description is "wlan0", or an empty string if no interface matches.
 */
using System.Net.NetworkInformation;
using UnityEngine;

namespace ALRITRA
{
public class DeviceUtil 
{
	public static int GetVersionCode()
	{
		// The using declarations dispose each Java wrapper when the method returns.
		if (Application.platform == RuntimePlatform.Android)
		{
			using AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			using AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			using AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
			var packgeName = currentActivity.Call<string>("getPackageName");
			using AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packgeName, 0);
			return packageInfo.Get<int>("versionCode");
		}
		else
		{
			return 1;
		}
	}
	public string GetMacAddress()
	{
		string physicalAddress = "";
		NetworkInterface[] nice = NetworkInterface.GetAllNetworkInterfaces();
		
		foreach(NetworkInterface adaper in nice)
		{
			if(adaper.Description== "wlan0")
			{
				// PhysicalAddress.ToString gives uppercase hex digits with no separators, so a
				// 6-byte address becomes 12 characters.
				physicalAddress = adaper.GetPhysicalAddress().ToString();
				break;
			}
		}
		return physicalAddress;
	}


}
}
