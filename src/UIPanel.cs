/*
 * Full-screen panel managed by UIManager. layerIndex selects the parent root, and UiType decides
 * whether HideOthers may hide it. OnFocused and OnDisfocused mark the topmost open panel, and
 * Close hands the panel back to UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanel : BaseViewUI
{
    //挂载节点所属的层 
    public int layerIndex;
    /// <summary>
    /// This id is the key into UIManager's open-panel map, and CloseUI matches against it.
    /// </summary>
    [HideInInspector]
    public int panelId;
    //当前界面类型,处理层级
    public UIType UiType = UIType.Normal;


    //界面是不是处于焦点
    [HideInInspector]
    public bool IsFocused;
    //动画类型1为打开，2为关闭
    private int expressType;

    /// <summary>
    /// 当界面变成焦点的时候处理事件
    /// </summary>
    public virtual void OnFocused()
    {
        // UIManager calls this when the panel becomes the highest-ordered open panel.
        this.IsFocused = true;
    }

    /// <summary>
    /// 当界面失去焦点的时候处理事件
    /// </summary>
    public virtual void OnDisfocused()
    {
        this.IsFocused = false;
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    public void Close(bool isDestroy = false)
    {
        // CloseUI does the release and pooling, and resets focus only when the panel is in the
        // open map.
        Manager<UIManager>.Instance.CloseUI(this, isDestroy);
        this.IsFocused = false;
    }




}
