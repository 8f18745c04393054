using System;
using ALRITRA;

/// <summary>
/// How a panel is shown with respect to the others.
/// </summary>
public enum UIType
{
    Persistent,  //固定界面
    Single, //页面独占界面
    Normal, //普通窗口界面
}

/// <summary>
/// Names of the panels that UIManager.OpenUI takes.
/// </summary>
public enum EnumUI
{
    test,
    MainPanel,//主界面

    StorePanel,//猫猫选择面板
    GuidePanel,//图鉴面板

    MapPanel,//地图面板

    ShowTips,//弹出猫猫面板

    FirstTimeCompound,//首次合成高难度猫的面板

    UnlockPanel,//解锁猫猫面板

    StrategyPanel,//新手面板
    SignInPanel,//任务面板
    WeChatLogInPanel,//登录面板
    CAISPanel,//实名认证
    LoadingPanel,//加载面板
    HeadPortraitsPanel,//头像面板

}

public enum LogSeverity
{
    Log,
    LogDebug,
    LogInfo,
    LogWarning,
    LogAssert,
    LogError,
    LogException,
}
public delegate void AdShowCallback();

/// <summary>
/// Called with the reason the ad closed.
/// </summary>
public delegate void AdOpenCallback(TPRedDismissReason destoryReason);
