/*
 * Sets up the SDK networking on a single persistent GameObject and signs the player in. Init
 * creates that object, attaches the UmkNet, GameNet, StrategyNet and StepNet components, and hands
 * each the Net component as its delegate. It then gathers device data, starts the SDK bridges and
 * chains login, then balance fetch, before reporting through loginComplete. The other methods
 * answer the components' delegate queries, cache a remote strategy flag in PlayerPrefs and forward
 * SDK error logs as tracking events.
 */
using System;
using System.Collections.Generic;
using ALRITRA;
using Solrifen.Unity;
using static Solrifen.Unity.CommonDelegate;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One instance of this component serves as the delegate for all four network components.
/// </summary>
public class Net : MonoBehaviour, GameNet.GameNetDelegate, StepNet.StepNetDelegate, StrategyNet.StrategyNetDelegate, UmkNet.UmkNetDelegate
{
    /// <summary>
    /// GetSDKVersion returns this value.
    /// </summary>
    public const string vn = "2.3.0";
    /// <summary>
    /// GetSDKVersionCode returns this value.
    /// </summary>
    public const string vc = "7";
    /// <summary>
    /// Becomes true only when both login and the balance fetch succeed; after that, Init skips all
    /// setup and reports success with TPGlobalData.userInfo.
    /// </summary>
    private static bool _isInitialized;

    /// <summary>
    /// These component references stay null until Init creates the "Net" GameObject.
    /// </summary>
    public static UmkNet umk;
    public static GameNet game;
    public static StrategyNet strategy;
    public static StepNet step;

    /// <summary>
    /// Filled during Init; oaid is assigned inside the GetOaId callback rather than directly.
    /// </summary>
    private static DeviceInfo deviceInfo;

    public static void Init(NetDelegate.LoginComplete loginComplete)
    {
        // Without an appKey, Init returns without calling loginComplete.
        if (string.IsNullOrEmpty(TPConfig.Instance?.basicsConfig.appKey))
        {
            Debug.LogError("请先完善配置 (TPSDK/基础配置 和 TPSDK/模块配置)");
            return;
        }

        // The type name "Net" also names the GameObject, so Find can detect an object that already
        // exists.
        var gameObjectName = typeof(Net).Name;

        if (!_isInitialized)
        {
            // Components and delegates are wired only when no object with that name exists yet.
            if (!GameObject.Find(gameObjectName))
            {
                // A single report instance is shared by umk, game and strategy; step gets no
                // report delegate.
                var netQulityReportImp = new NetQulityReportImp();

                var gameObject = new GameObject(gameObjectName);
                var net = gameObject.AddComponent<Net>();

                umk = gameObject.AddComponent<UmkNet>();
                umk.reportDelegate = netQulityReportImp;
                umk.umkDelegate = net;

                game = gameObject.AddComponent<GameNet>();
                game.gameDelegate = net;
                game.reportDelegate = netQulityReportImp;

                strategy = gameObject.AddComponent<StrategyNet>();
                strategy.strategyDelegate = net;
                strategy.reportDelegate = netQulityReportImp;

                step = gameObject.AddComponent<StepNet>();
                step.stepDelegate = net;

                // Keeps the components and their delegates alive across scene loads.
                DontDestroyOnLoad(gameObject);
                // Routes every Unity log message to HandlerException for error reporting.
                Application.logMessageReceived += net.HandlerException;

                TPSDK.Instance.isLogged = true;
            }

            // When logDisable is set, the filter rises to Error so ordinary Log messages are
            // dropped.
            Debug.unityLogger.filterLogType = TPConfig.Instance.logDisable ? LogType.Error : LogType.Log;

            // SdkMgr must be initialised before its Utils and ads are used below.
            SdkMgr.Init();

            deviceInfo = new DeviceInfo();
            deviceInfo.isAgency = SdkMgr.Utils.IsAgency();
            deviceInfo.isDebug = SdkMgr.Utils.IsDebug();
            deviceInfo.isRoot = SdkMgr.Utils.IsRoot();
            deviceInfo.isVpn = SdkMgr.Utils.IsVpn();
            deviceInfo.androidId = SdkMgr.Utils.GetAndroidId();
            deviceInfo.imei = SdkMgr.Utils.GetIMEI();
            // Colons are stripped from the MAC, so "aa:bb:cc" becomes "aabbcc".
            deviceInfo.mac = SOLRIFENCategory.GetMac(SdkMgr.Utils).Replace(":", "");
            deviceInfo.country = SdkMgr.Utils.GetCountry();

            SdkMgr.Utils.GetOaId(new DidResult((string result) =>
            {
                deviceInfo.oaid = result;
            }));

            SOLRIFENCategory.PreloadAd(SdkMgr.MixtureAd, 0);

            TPSDKBridge.Init();
            TPSDKBridge.RegisterNetworkChange();

            // On success, loginComplete is called from the balance callback, not directly here.
            umk.Login((success, userInfo) =>
            {
                if (success)
                {
                    Debug.Log(UmkNet.token);
                    Debug.Log(userInfo.thirdPartType);
                    // For thirdPartType values other than 1 and 2, "USER" in the nickname becomes
                    // "用户", so "USER123" turns into "用户123".
                    if (userInfo.thirdPartType != 1
                    && userInfo.thirdPartType != 2
                    && userInfo.nickname.Contains("USER"))
                    {
                        // 渠道id前缀替换成用户
                        userInfo.nickname = userInfo.nickname.Replace("USER", "用户");
                    }

                    SdkMgr.SetUk(userInfo.uk);

                    // A failed balance fetch reports failure even though login succeeded, and
                    // _isInitialized stays false.
                    umk.FetchBalance((balanceSuccess, balanceInfos) =>
                    {
                        if (balanceSuccess)
                        {
                            userInfo.balanceInfos = balanceInfos;
                            _isInitialized = true;
                            loginComplete?.Invoke(true, userInfo);
                        }
                        else
                        {
                            loginComplete?.Invoke(false, null);
                        }
                    });

                    Debug.Log("......激活归因");
                    // This runs right after the balance request starts, whatever that request's
                    // outcome.
                    step.TrackActivated(-1);

                    Debug.Log("......初始化Bugly");
                    InitBugly(userInfo.uk);

                    // An extra activation event with 6 is sent only when activeDay equals 2.
                    if (userInfo.activeDay == 2)
                    {
                        step.TrackActivated(6);
                    }
                }
                else
                {
                    Debug.Log("<color=red>登录失败</color>");
                    loginComplete?.Invoke(false, null);
                }
            });

            // The WeChat init does not wait for the login result and is skipped when wxAppId is
            // empty.
            if (!string.IsNullOrEmpty(TPConfig.Instance.wxAppId))
            {
                TPWx.Init(TPConfig.Instance.wxAppId, TPConfig.Instance.debug);
            }
        }
        else
        {
            loginComplete?.Invoke(true, TPGlobalData.userInfo);
        }
    }

    /// <summary>
    /// Debug mode and defaults are configured before InitWithAppId, and the exception handler is
    /// enabled last; a missing buglyAppId skips all of it.
    /// </summary>
    public static void InitBugly(string userId)
    {
        if (string.IsNullOrEmpty(TPConfig.Instance.buglyAppId))
        {
            Debug.Log("InitBugly: buglyAppId Is Null Or Empty");
            return;
        }

        Debug.Log("InitBugly:" + TPConfig.Instance.buglyAppId + "  " + Utils.GetChannelName() + "  " + Application.version + "  " + userId + "  " + TPConfig.Instance.debug);

        BuglyAgent.ConfigDebugMode(TPConfig.Instance.debug);
        BuglyAgent.ConfigDefault(Utils.GetChannelName(), Application.version, userId, 0);BuglyAgent.InitWithAppId(TPConfig.Instance.buglyAppId);

        BuglyAgent.EnableExceptionHandler();
    }

    public static bool IsInitialized()
    {
        return _isInitialized;
    }

    /// <summary>
    /// Caches the strategy answer in PlayerPrefs under "TPSDK_IsMotivate": 0 means not fetched, 1
    /// means true, -1 means false. Only case 0 makes a network call.
    /// </summary>
    public static void IsMotivate(Action<bool> action)
    {
        int isMotivate = PlayerPrefs.GetInt("TPSDK_IsMotivate", 0);
        switch (isMotivate)
        {
            case 0: // 未缓存: 远程获取
                strategy.FetchStrategy("4", null, (bool success, List<StrategyItem> strategyItems) =>
                {
                    if (success && null != strategyItems && strategyItems.Count > 0)
                    {
                        foreach (var strategyItem in strategyItems)
                        {
                            // The first item whose business_code is "4" decides the result, and
                            // the loop stops there.
                            if (strategyItem.business_code.Equals("4"))
                            {
                                // Only the first variable is read; a value of "1" gives true and
                                // caches 1, and any other value caches -1.
                                if (strategyItem.variables[0].var_value.Equals("1"))
                                {
                                    PlayerPrefs.SetInt("TPSDK_IsMotivate", 1);
                                    action.Invoke(true);
                                }
                                else
                                {
                                    PlayerPrefs.SetInt("TPSDK_IsMotivate", -1);
                                    action.Invoke(false);
                                }
                                return;
                            }
                        }
                    }
                });
                break;
            case -1:
                action.Invoke(false);
                break;
            case 1:
                action.Invoke(true);
                break;
        }
    }

    #region UmkNetDelegate

    /// <summary>
    /// Login state is judged only by a non-empty UmkNet.token.
    /// </summary>
    public bool hasLogin()
    {
        return !string.IsNullOrEmpty(UmkNet.token);
    }

    #endregion
    
    #region GameNetDelegate

    /// <summary>
    /// Each cache-count query answers with a fixed 2.
    /// </summary>
    public int GetVideoCacheNum()
    {
        return 2;
    }

    public int GetInsCacheNum()
    {
        return 2;
    }

    public int GetNativeCacheNum() {
        return 2;
    }

    public void HandleAds(GameServerAds data, string gameCode)
    {
    }

    #endregion

    #region StepNetDelegate

    public DeviceInfo GetDeviceInfo()
    {
        return deviceInfo;
    }

    public string GetSDKVersion()
    {
        return vn;
    }

    public string GetSDKVersionCode()
    {
        return vc;
    }

    /// <summary>
    /// Forwards every request quality report as a "request_response" event with code "404".
    /// </summary>
    private sealed class NetQulityReportImp : TPRequestMgr<UmkNet>.QualityReportDelegate, TPRequestMgr<GameNet>.QualityReportDelegate, TPRequestMgr<StrategyNet>.QualityReportDelegate
    {
        public void OnReportCreated(Dictionary<string, string> reportDict)
        {
            SdkMgr.EventTracker.TrackEvent("request_response", "404", "", reportDict);
        }
    }

    #endregion

    #region 监听异常日志

    /// <summary>
    /// Reports only in non-debug builds, and only errors or exceptions whose stack trace contains
    /// "TPSDK", as a "fail_execute" event with code "403".
    /// </summary>
    public void HandlerException(string logString, string stackTrace, LogType type)
    {
        if (!TPConfig.Instance.debug)
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                if (stackTrace.Contains("TPSDK"))
                {
                    Dictionary<string, string> reportParam = new Dictionary<string, string>();
                    reportParam.Add("strategy_error", logString);
                    reportParam.Add("stack_errors", stackTrace);
                    SdkMgr.EventTracker.TrackEvent("fail_execute", "403", "", reportParam);
                }
            }
        }
    }

    #endregion
}
