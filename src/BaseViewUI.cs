/*
 * Base behaviour for pooled UI views. A view is brought up with OnLoad followed by OnLoadData, and
 * it ticks OnUpdate each frame until Release takes it down. Widgets created through CreateWidget
 * are tracked in widgetList and released together with their owner. Handlers added through
 * AddNotification are remembered so that OnRelease can unsubscribe them. Release then either
 * destroys the GameObject or returns it to UIManager's pool under ABPath, which is the key the
 * next load looks up.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
//UI面板基类
public class BaseViewUI : MonoBehaviour
{
    //是否运行update
    private bool isUpdate = false;
    //界面预设路径
    [HideInInspector]
    public int Pid;
    /// <summary>
    /// This is the pool key. UIManager sets it to the prefab's Resources path, and Release hands
    /// the object back under it.
    /// </summary>
    [HideInInspector]
    public string ABPath;

    /// <summary>
    /// OnUpdate runs only while this inspector flag and isUpdate are both true. OnLoad sets
    /// isUpdate and OnRelease clears it.
    /// </summary>
    public bool NeedUpdate;
    //事件列表不是界面参数
    Dictionary<int, UnityAction> btnEvents;
    //消息列表,需要手动关闭
    Dictionary<int, DelMessageHandle> notifyDics;
    private List<UIWidget> widgetList = new List<UIWidget>();

    void Update()
    {
        if (NeedUpdate && isUpdate)
        {
            OnUpdate(Time.deltaTime);
        }
    }

    //界面回收到对象池,不是destroy,isDestroy界面在组建中使用
    public void Release(bool isdestroy = false)
    {
        // Child widgets are released before this view's own OnRelease, so their handlers are
        // removed and they are pooled or destroyed along with it.
        for (int i = 0; i < widgetList.Count; i++)
        {
            widgetList[i].Release(isdestroy);
        }
        widgetList.Clear();
        OnRelease();

        if (isdestroy)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Manager<UIManager>.Instance.ReleaseInpool(ABPath, this.gameObject);
        }



    }

    //---------------------------------------------生命周期---------------------------------------
    public virtual void OnLoad()
    {
        // Every reuse from the pool passes through here again, which restarts updating.
        isUpdate = true;

        btnEvents = new Dictionary<int, UnityAction>();
    }



    /// <summary>
    /// UIManager calls this on every OpenUI, including for a panel that is already open, so
    /// overrides must cope with being called repeatedly.
    /// </summary>
    public virtual void OnLoadData(object[] args)
    {

    }

    /// <summary>
    /// Overrides must call base. Otherwise isUpdate stays set and the message handlers stay
    /// subscribed after the view goes back to the pool.
    /// </summary>
    public virtual void OnRelease()
    {
        isUpdate = false;
        ClearNotification();
    }

    public virtual void OnUpdate(float deltaTime)
    {

    }

    //---------------------------------------------事件按钮---------------------------------------


    public void AddClick(GameObject btn, UIEvent.EventDelegate func, object param = null, string audio = null)
    {
        UIEvent button = UIEvent.GetButton(btn, param, audio);
        // The assignment replaces any earlier handler on the same object, so each button keeps a
        // single callback.
        button.OnClick = func;
    }
    //添加消息，关闭界面记得清除
    public void AddNotification(int eventid, DelMessageHandle handle)
    {
        if (notifyDics == null)
        {
            notifyDics = new Dictionary<int, DelMessageHandle>();
        }
        // Each view holds one handler per event id. A second handle for the same id is dropped
        // here and never reaches MessageDispacher.
        if (!notifyDics.ContainsKey(eventid))
        {
            notifyDics.Add(eventid, handle);
            MessageDispacher.Instance.AddNotification(eventid, handle);
        }

    }
    //清除消息
    protected void ClearNotification()
    {
        // Every remembered handler is removed from the dispatcher, and the dictionary is recreated
        // lazily by the next AddNotification.
        if (notifyDics != null)
        {
            foreach (var item in notifyDics)
            {
                MessageDispacher.Instance.RemoveNotification(item.Key, item.Value);
            }
            notifyDics.Clear();
            notifyDics = null;
        }


    }


    private void initWiget(UIWidget widget)
    {
        // The widget is moved to the end of its parent so it draws above its siblings, and its
        // local pose is reset to identity.
        widget.transform.SetAsLastSibling();
        widget.transform.localPosition = Vector3.zero;
        widget.transform.localEulerAngles = Vector3.zero;
        widget.transform.localScale = Vector3.one;
        if (!widgetList.Contains(widget))
        {
            widgetList.Add(widget);
        }
    }
    //创建界面组件
    public UIWidget CreateWidget(EnumWidget ew, Transform parent, params object[] args)
    {
        // This returns null when the widget id was never registered, and the null result is passed
        // straight back to the caller.
        UIWidget widget = Manager<UIManager>.Instance.CreateWidget(ew);

        if (widget)
        {
            // SetParent keeps the world pose, which is why initWiget resets the local transform
            // right after.
            widget.transform.SetParent(parent);

            initWiget(widget);

            // OnLoad runs before OnLoadData, the same order UIManager uses for panels.
            widget.OnLoad();
            widget.OnLoadData(args);
        }

        return widget;

    }
    /// <summary>
    /// 回收widget
    /// </summary>
    /// <param name="go"></param>
    public void ReleaseWidget(GameObject go, bool isDestroy = false)
    {
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null)
        {
            // Removing the widget from widgetList first keeps the owner's Release from releasing
            // it a second time.
            if (widgetList.Contains(widget))
            {
                widgetList.Remove(widget);
            }

            widget.Release(isDestroy);
        }

    }



}
