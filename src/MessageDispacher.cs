/*
 * Publish–subscribe hub keyed by integer ids. Handlers register with AddNotification and
 * unregister with RemoveNotification. SendNotification synchronously invokes every handler
 * currently listed for an id. The single instance is created on first access.
 */
using System.Collections.Generic;

public class MessageDispacher
{
    private static MessageDispacher dispacher;

    public static MessageDispacher Instance
    {
        get
        {
            if (dispacher == null)
            {
                dispacher = new MessageDispacher();
            }
            return dispacher;
        }
    }

    /// <summary>
    /// Maps each id to its handler list. Ids with no handlers are removed, so a present key always
    /// has at least one handler.
    /// </summary>
    public Dictionary<int, List<DelMessageHandle>> msgDict;

    private MessageDispacher()
    {
        dispacher = this;
        msgDict = new Dictionary<int, List<DelMessageHandle>>();
    }
    /// <summary>
    /// 如果要取消需要使用指定的变量 paramFunction    不能使用私有的
    /// </summary>
    /// <param name="notifyId"></param>
    /// <param name="handle"></param>
    public void AddNotification(int notifyId, DelMessageHandle handle)
    {
        List<DelMessageHandle> _handler_list = null;
        if (msgDict.TryGetValue(notifyId, out _handler_list))
        {
            // A handle already listed for this id is not added again, so it runs once per send.
            if (!_handler_list.Contains(handle))
            {
                msgDict[notifyId].Add(handle);
            }
        }
        else
        {
            _handler_list = new List<DelMessageHandle>();
            _handler_list.Add(handle);
            msgDict.Add(notifyId, _handler_list);
        }
    }

    public void RemoveNotification(int notifyId, DelMessageHandle handle)
    {
        List<DelMessageHandle> _handler_list = null;
        if (msgDict.TryGetValue(notifyId, out _handler_list))
        {
            if (_handler_list.Contains(handle))
            {
                _handler_list.Remove(handle);
            }
            // The id is dropped once its last handler goes, which keeps lookups and sends from
            // touching empty lists.
            if (_handler_list.Count == 0)
            {
                msgDict.Remove(notifyId);
            }
        }

    }

    public void SendNotification(int notifyId, Notification notify)
    {
        List<DelMessageHandle> _handler_list = null;
        if (msgDict.TryGetValue(notifyId, out _handler_list))
        {
            // Dispatch runs over a copy, so handlers may add or remove subscriptions during a send
            // without disturbing the loop. Handlers added during a send do not run until the next
            // send.
            _handler_list = new List<DelMessageHandle>(_handler_list);
            for (int i = 0; i < _handler_list.Count; i++)
            {
                // Null entries are skipped.
                _handler_list[i]?.Invoke(notify);
            }

        }
    }
}
