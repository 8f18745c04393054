/*
 * Registers every panel prefab path with UIManager, and UIManager.Init calls it at startup. Paths
 * are relative to a Resources folder because LoadPrefab loads them with Resources.Load.
 */
using UnityEngine.UI;
using UnityEngine;
public class ViewMaps
{
    public static void RegisterUI()
    {

        // An id registered twice keeps its first path, so the order of these lines matters only
        // when ids repeat.
        Manager<UIManager>.Instance.RegisterUI(EnumUI.test, "test");
        Manager<UIManager>.Instance.RegisterUI(EnumUI.MainPanel, "MainPanel");//主界面
        Manager<UIManager>.Instance.RegisterUI(EnumUI.StorePanel, "Store/StorePanel");//商店界面
        Manager<UIManager>.Instance.RegisterUI(EnumUI.GuidePanel, "Guide/GuidePanel");//指引界面
        Manager<UIManager>.Instance.RegisterUI(EnumUI.MapPanel, "Map/MapPanel");//地图界面
        Manager<UIManager>.Instance.RegisterUI(EnumUI.ShowTips, "Common/TipsPanel");//弹窗
        Manager<UIManager>.Instance.RegisterUI(EnumUI.UnlockPanel, "Common/UnlockPanel");//解锁弹窗
        Manager<UIManager>.Instance.RegisterUI(EnumUI.StrategyPanel, "Common/StrategyPanel");
        Manager<UIManager>.Instance.RegisterUI(EnumUI.SignInPanel, "Common/SignInPanel");

        Manager<UIManager>.Instance.RegisterUI(EnumUI.WeChatLogInPanel, "LogIn/WeChatLogInPanel");
        Manager<UIManager>.Instance.RegisterUI(EnumUI.CAISPanel, "LogIn/CAISPanel");
        Manager<UIManager>.Instance.RegisterUI(EnumUI.LoadingPanel, "LogIn/LoadingPanel");
        Manager<UIManager>.Instance.RegisterUI(EnumUI.HeadPortraitsPanel, "Common/HeadPortraitsPanel");
    }

    /// <summary>
    /// No widgets are registered, so CreateWidget returns null for every id until entries are added
    /// here.
    /// </summary>
    public static void RegisterWidget()
    {

    }


}
