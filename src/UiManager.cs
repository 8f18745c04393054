/*
 * Opens, closes, pools and focuses UI panels and widgets. Init registers prefab paths through
 * ViewMaps and then finds the scene's UICanvas, so it must run before any OpenUI. OpenUI reuses an
 * open panel, a pooled copy or a freshly instantiated prefab, parents it under its layer root,
 * runs OnLoad and OnLoadData, and updates focus. CloseUI reverses this: it releases the panel back
 * to the pool keyed by its prefab path and refocuses the panel that is now topmost. Focus order is
 * layerIndex × 1000 plus sibling index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
//UI界面管理类, （1 打开界面， 2 关闭界面）
public class UIManager : Manager<UIManager>
{
    //根节点管理类
    public UICanvas UiRoot;
    //界面相机
    public Camera UiCamera;
    /// <summary>
    /// Size2ViewPoint reads the CanvasScaler from UiRoot directly instead of using this field.
    /// </summary>
    public CanvasScaler canvasScaler;


    //缓存界面，预设路径
    private Dictionary<int, string> dicPanelPath = new Dictionary<int, string>();
    //缓存组件，组件路径
    private Dictionary<int, string> dicWedgetPath = new Dictionary<int, string>();
    //已打开界面
    private Dictionary<int, UIPanel> dicOpenPanels = new Dictionary<int, UIPanel>();
    //lua脚本缓存
    private Dictionary<int, string> dicLuaPath = new Dictionary<int, string>();

    /// <summary>
    /// Holds the panel that last received OnFocused, or null when no panel is open.
    /// </summary>
    private UIPanel focusedPanel;
    /// <summary>
    /// These panels were deactivated by HideOthers and are reactivated when the panel with
    /// hidePanelId closes.
    /// </summary>
    private List<UIPanel> hideList = new List<UIPanel>();
    /// <summary>
    /// Zero means no HideOthers is in effect.
    /// </summary>
    private int hidePanelId;
    /// <summary>
    /// Inactive views are kept per prefab path, and each list is consumed from the front by
    /// LoadInpool.
    /// </summary>
    private Dictionary<string, ArrayList> elementPools = new Dictionary<string, ArrayList>();


    /// <summary>
    /// 系统界面初始化
    /// </summary>
    public void Init()
    {
        // Registration must come before any OpenUI, since OpenUI reads dicPanelPath with the
        // indexer.
        ViewMaps.RegisterUI();
        ViewMaps.RegisterWidget();
        // A UICanvas with Canvas and CanvasScaler components must already exist in the scene, or
        // the following lines throw.
        UiRoot = GameObject.FindObjectOfType<UICanvas>();
        UiCamera = UiRoot.GetComponent<Canvas>().worldCamera;
        canvasScaler = UiRoot.GetComponent<CanvasScaler>();


    }
    /// <summary>
    /// 界面打开界面
    /// </summary>
    /// <returns></returns>
    public UIPanel OpenUI(EnumUI uienum, params object[] _params)
    {
        UIPanel panel = null;
        int _panelId = (int)uienum;
        // A panel that is already open only receives the new data. It is not reloaded, reparented
        // or refocused.
        if (dicOpenPanels.TryGetValue(_panelId, out panel))//界面已存在
        {
            panel.OnLoadData(_params);
            return panel;
        }
        else
        {
            //加载界面

            string panelPath = dicPanelPath[_panelId];
            GameObject go = LoadInpool(panelPath);
            if (go != null)
            {
                // A pooled panel keeps the ABPath and panelId set when it was first created, so
                // those are not assigned again.
                panel = go.GetComponent<UIPanel>();
                onLoad(panel, _panelId, _params);

                return panel;
            }
            else
            {
                // A new instance gets its pool key and id here, so Release can later return it
                // under the same path.
                panel = ResMgr.LoadPrefab(panelPath).GetComponent<UIPanel>();
                panel.ABPath = panelPath;
                panel.panelId = _panelId;

            }
            {

                // Both branches end in onLoad; the pooled branch returns straight after its own
                // call.
                onLoad(panel, _panelId, _params);
            }
        }
        return panel;


    }

    private void onLoad(UIPanel panel, int panelId, params object[] _params)
    {
        var root = UiRoot.getRoot(panel.layerIndex);
        RectTransform rect = panel.GetComponent<RectTransform>();
        // A pooled panel is moved from the pool node back under its layer root.
        rect.SetParent(root);
        // The panel is placed last among its siblings so it draws above the others in the layer
        // and gets the highest focus order within that layer.
        rect.SetAsLastSibling();
        rect.localPosition = Vector3.zero;
        rect.localEulerAngles = Vector3.zero;
        rect.localScale = Vector3.one;
        rect.offsetMin = new Vector2(0, 0);
        // Zero offsets put the panel's edges exactly on its anchors, which fills the layer root
        // when the prefab uses stretch anchors.
        rect.offsetMax = new Vector2(0, 0);
        if (!dicOpenPanels.ContainsKey(panelId))
        {
            dicOpenPanels.Add(panelId, panel);
        }

        // The panel is named after the last path segment, so "Store/StorePanel" becomes
        // "StorePanel".
        panel.name = Path.GetFileName(dicPanelPath[panelId]); ;

        // OnLoad runs before OnLoadData so the view's update flag and state are ready before data
        // arrives.
        panel.OnLoad();
        panel.OnLoadData(_params);
        checkFocusPanel(panel);
    }

    public void CloseUI(int panelId, bool destroy = false)
    {
        if (dicOpenPanels.ContainsKey(panelId))
        {
            // Unknown ids are ignored.
            CloseUI(dicOpenPanels[panelId], destroy);
        }

    }

    public void CloseUI(UIPanel panel, bool destroy = false)
    {
        // Closing the panel that called HideOthers brings back every panel it hid.
        if (this.hidePanelId == panel.panelId)
        {
            for (var i = 0; i < hideList.Count; ++i)
            {
                hideList[i].gameObject.SetActive(true);
            }

            hideList.Clear();
            this.hidePanelId = 0;
        }

        // A panel missing from the open map is neither released nor refocused, so closing it twice
        // is harmless.
        if (dicOpenPanels.ContainsKey(panel.panelId))
        {
            // The panel leaves the map before resetFocusPanel runs, which keeps the closing panel
            // out of the focus search.
            dicOpenPanels.Remove(panel.panelId);
            resetFocusPanel(panel);
            panel.Release(destroy);
        }

    }

    public void HideOthers(UIPanel panel, bool hideAll = false)
    {
        // hidePanelId remembers the caller, and CloseUI on that panel undoes the hiding. Repeated
        // calls keep adding to hideList.
        hidePanelId = panel.panelId;
        foreach (var v in dicOpenPanels)
        {
            if (v.Key != panel.panelId)
            {
                // hideAll also hides Persistent panels; otherwise those stay visible.
                if (hideAll)
                {
                    v.Value.gameObject.SetActive(false);
                    hideList.Add(v.Value);
                }
                else if (v.Value.UiType != UIType.Persistent)
                {
                    v.Value.gameObject.SetActive(false);
                    hideList.Add(v.Value);
                }
            }
        }
    }

    void setSinglePanel()
    {
        foreach (var v in dicOpenPanels)
        {
            if (v.Value.UiType == UIType.Single)
            {

            }
            else if (v.Value.UiType == UIType.Normal)
            {

            }
        }
    }

    /**
       * lua参数：不带lua 的自驱动不需要传lua文件路径
       * */
    public void RegisterUI(EnumUI panelenum, string prefabPath, string luaFilePath = null)
    {
        try
        {
            int panelId = (int)panelenum;
            // The first path registered for an id wins, and later registrations with a different
            // path are ignored without any message.
            if (!string.IsNullOrEmpty(prefabPath))
            {
                if (!dicPanelPath.ContainsKey(panelId))
                {
                    dicPanelPath.Add(panelId, prefabPath);
                }
            }
            else
            {
                // An empty path aborts registration, so any Lua path passed in the same call is
                // skipped too.
                Debug.LogError("***********注册ui预设不能为空:" + panelId);
                return;
            }

            //不需要可以不放
            if (!string.IsNullOrEmpty(luaFilePath))
            {
                // Unlike prefab paths, a duplicate Lua path is reported.
                if (dicLuaPath.ContainsKey(panelId))
                {
                    Debug.LogError("***********注册重复的panelId:" + panelId);
                }
                else
                {
                    dicLuaPath.Add(panelId, luaFilePath);
                }


            }

        }
        catch (Exception)
        {
            throw;
        }

    }

    public void RegisterWidget(EnumWidget widget, string path)
    {
        int wedgetId = (int)widget;
        if (!string.IsNullOrEmpty(path))
        {
            if (!dicWedgetPath.ContainsKey(wedgetId))
            {
                dicWedgetPath.Add(wedgetId, path);
            }
        }
        else
        {
            Debug.LogError("***********注册ui预设不能为空:" + wedgetId);
        }
    }

    public string GetWidgetPath(EnumWidget widget)
    {
        string tmp = "";
        // On a miss TryGetValue sets tmp to null, so this returns null rather than "".
        if (!dicWedgetPath.TryGetValue((int)widget, out tmp))
        {
            Debug.LogError("组建预制null");
        }
        return tmp;
    }

    /// <summary>
    /// 创建界面组件
    /// </summary>
    public UIWidget CreateWidget(EnumWidget wt)
    {
        string path;
        UIWidget widget = null;
        // An unregistered widget id returns null without any log message.
        if (dicWedgetPath.TryGetValue((int)wt, out path))
        {
            GameObject go = LoadInpool(path);
            if (go != null)
            {
                widget = go.GetComponent<UIWidget>();

            }
            else
            {
                // A fresh prefab is loaded only when the pool for this path is empty.
                go = ResMgr.LoadPrefab(path);
            }
            widget = go.GetComponent<UIWidget>();
            // Widgets are named with the full path, whereas panels use only the file name.
            widget.name = path;
            // The widget is given its pool key here, so BaseViewUI.Release returns it to the pool
            // under the same path.
            widget.ABPath = path;
        }

        return widget;
    }

    public GameObject LoadInpool(string panelPath)
    {
        ArrayList list;

        // The object taken is the oldest one released under this path. It is removed from the list
        // so it cannot be handed out twice.
        if (elementPools.TryGetValue(panelPath, out list) && list.Count > 0)
        {

            GameObject go = (GameObject)list[0];
            list.RemoveAt(0);

            return go;
        }

        return null;
    }
    /// <summary>
    /// UI回收到资源池
    /// </summary>
    public void ReleaseInpool(string name, GameObject go)
    {
        if (elementPools.ContainsKey(name))
        {
            // Pooled objects are only reparented, not deactivated, so they stay active under the
            // pool node.
            elementPools[name].Add(go);
        }
        else
        {
            ArrayList list = new ArrayList();
            list.Add(go);
            elementPools.Add(name, list);
        }
        go.transform.SetParent(UiRoot.getReleasePool());
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
    }

    //转世界坐标系到2D坐标系
    public Vector2 Pos2ViewPoint(Vector3 v3)
    {
        try
        {
            if (UiCamera == null)
            {
                // Without a UI camera every point maps to the origin.
                return Vector2.zero;
            }
            // The result is in viewport units from 0 to 1, and the z depth is dropped when the
            // Vector3 becomes a Vector2.
            return UiCamera.WorldToViewportPoint(v3);

        }
        catch
        {
            throw;
        }

    }


    public Vector2 Size2ViewPoint(Vector2 size)
    {
        CanvasScaler scaler = UiRoot.GetComponent<CanvasScaler>();
        // Scale uses width only. With a reference width of 750 on a 1500-pixel screen the scale is
        // 2, so a size of (100, 50) on a 1500×3000 screen gives (0.133, 0.033) as fractions of the
        // screen.
        float scale = Screen.width / scaler.referenceResolution.x;
        return new Vector2(size.x * scale / Screen.width, size.y * scale / Screen.height);

    }

    //检查焦点面板
    private void checkFocusPanel(UIPanel panel)
    {
        // With no focused panel the threshold is 0, so any new panel takes focus.
        var f_order = 0;
        if (focusedPanel != null)
        {
            // The sibling index is assumed to stay below 1000, so any higher layer outranks a
            // lower one. For example, layer 1 at sibling 3 gives 1003, which beats layer 0 at
            // sibling 5 with 5.
            f_order = focusedPanel.layerIndex * 1000 + focusedPanel.transform.GetSiblingIndex();
        }

        var order = panel.layerIndex * 1000 + panel.transform.GetSiblingIndex();
        // Using >= hands ties to the newly loaded panel.
        if (order >= f_order)
        {
            if (focusedPanel != null)
            {
                focusedPanel.OnDisfocused();
            }

            focusedPanel = panel;
            focusedPanel.OnFocused();
        }
    }
    //重新设定焦点面板
    private void resetFocusPanel(UIPanel panel)
    {
        if (panel == focusedPanel)
        {
            focusedPanel.OnDisfocused();
            focusedPanel = null;
        }

        // The search starts at 0 with >=, so any remaining panel qualifies. Ties go to whichever
        // panel the dictionary enumerates last.
        var order = 0;
        UIPanel maxPanel = null;
        foreach (var v in dicOpenPanels)
        {
            var o = v.Value.layerIndex * 1000 + v.Value.transform.GetSiblingIndex();
            if (o >= order)
            {
                order = o;
                maxPanel = v.Value;
            }
        }

        // When no panels remain open, focusedPanel stays null.
        if (maxPanel != null)
        {
            focusedPanel = maxPanel;
            focusedPanel.OnFocused();
        }
    }

}
