/*
 * Creates one component under a given transform and keeps it as the static Instance. On Android,
 * StartInit binds a Java class for native calls. WAuthSuccess and WAuthFailure forward auth
 * results to delegates that callers assign.
 */
using UnityEngine;

namespace ALRITRA
{
	public class TPWxController : MonoBehaviour
	{
		/// <summary>
		/// 广告Android  Jar包路径
		/// </summary>
		public const string AD_CONTROLLER_PATH = "com.unity3d.player.wutils";
		public AndroidJavaClass AndroidUtils;

		private static TPWxController _instance;
		public static TPWxController Instance => _instance;

		/// <summary>
		/// 创建适配器管理器.
		/// </summary>
		/// <param name="lfTransform">挂载到gameobject</param>
		public static TPWxController Start(Transform lfTransform)
		{
			var go = new GameObject(nameof(TPWxController));
			go.transform.SetParent(lfTransform);

			// Each call to Start replaces the stored instance, so Instance refers to the most
			// recently created component.
			_instance = go.AddComponent<TPWxController>();

			return _instance;
		}

		public void StartInit()
		{
			if (Application.platform.Equals(RuntimePlatform.Android))
			{
				// On every other platform AndroidUtils stays null.
				AndroidUtils = new AndroidJavaClass(AD_CONTROLLER_PATH);
			}
		}

		public TPWxDelegate.WAuthSuccess wAuthSuccessDelegate;
		public TPWxDelegate.WAuthFailure wAuthFailureDelegate;

		public void WAuthSuccess(string code)
		{
			// If no handler is assigned, the result is dropped.
			wAuthSuccessDelegate?.Invoke(code);
		}

		public void WAuthFailure(string message)
		{
			wAuthFailureDelegate?.Invoke(message);
		}

	}

}
