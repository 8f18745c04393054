/*
 * Single scene component that bridges a native sign-in result to C# delegates. Start builds a
 * GameObject named after the type under the given parent and stores it as the static instance;
 * each call replaces the earlier instance. StartInit must then run so that the Java class exists,
 * and it is only created on Android. WAuthSuccess and WAuthFailure hand the result to whichever
 * delegate the caller has assigned.
 */
using System;
using UnityEngine;

public class TPWxController : MonoBehaviour
{
    static TPWxController _instance;


    public TPWxDelegate.WAuthSuccess wAuthSuccessDelegate;
    public TPWxDelegate.WAuthFailure wAuthFailureDelegate;
    public static TPWxController Instance { get { return _instance; } }


    public static TPWxController Start(Transform lfTransform)
    {
        var go = new GameObject(typeof(TPWxController).Name);
        go.transform.SetParent(lfTransform);
        _instance = go.AddComponent<TPWxController>();
        return _instance;
    }
    public void StartInit()
    {
        if (Application.platform.Equals(RuntimePlatform.Android))
        {
            // On other platforms AndroidUtils stays null.
            AndroidUtils = new AndroidJavaClass(AD_CONTROLLER_PATH);
        }
    }
    public const string AD_CONTROLLER_PATH = "com.unity3d.player.wutils";
    public AndroidJavaClass AndroidUtils;
    /// <summary>
    /// Without an assigned delegate the code is only logged and then dropped.
    /// </summary>
    public void WAuthSuccess(string code)
    {
        if (wAuthSuccessDelegate != null)
        {
            Debug.Log("wAuthSuccessDelegate:");
            wAuthSuccessDelegate(code);
        }
        else
        {
            Debug.Log("rrrrrrrrrrrrr:");
        }

        Debug.Log("WAuthSuccess");
    }

    /// <summary>
    /// With no delegate set, a failure is only logged.
    /// </summary>
    public void WAuthFailure(string message)
    {
        if (wAuthFailureDelegate != null)
        {
            wAuthFailureDelegate(message);
        }

        Debug.Log("WAuthFailure");
    }
}
public class TPWxDelegate
{
    public delegate void WAuthSuccess(string code);

    public delegate void WAuthFailure(string message);
}
