/*
 * A typed message bag. Values are stored in four separate dictionaries for objects, ints, floats
 * and strings, and each dictionary is created only on its first Set. Send passes this object to
 * every MessageDispacher handler registered for the id given to the constructor. Keys live in
 * separate spaces, so SetInt("a") and SetString("a") do not collide.
 */
using System.Collections.Generic;
using UnityEngine;

public class Notification
{
    /// <summary>
    /// This id is fixed at construction and selects the handler list when Send runs.
    /// </summary>
    int notifyId;

    Dictionary<string, object> contentDict;

    Dictionary<string, int> intDict;

    Dictionary<string, float> floatDict;

    Dictionary<string, string> stringDict;

    public Notification(int id)
    {
        notifyId = id;
    }

    public void SetItem(string key, object ob)
    {
        if (contentDict == null)
        {
            contentDict = new Dictionary<string, object>();
        }
        // Setting an existing key overwrites its value instead of throwing.
        if (contentDict.ContainsKey(key))
        {
            contentDict[key] = ob;
        }
        else
        {
            contentDict.Add(key, ob);
        }
    }

    /// <summary>
    /// Returns null both when the key is missing and when null was stored, so callers cannot tell
    /// the two apart.
    /// </summary>
    public object GetItem(string key)
    {
        object ob = null;
        if (contentDict != null)
        {
            if (contentDict.TryGetValue(key, out ob))
            {
                return ob;
            }
            else
            {
                return null;
            }
        }
        return null;
    }

    public void SetInt(string key, int ob)
    {
        if (intDict == null)
        {
            intDict = new Dictionary<string, int>();
        }
        if (intDict.ContainsKey(key))
        {
            intDict[key] = ob;
        }
        else
        {
            intDict.Add(key, ob);
        }
    }
    /// <summary>
    /// A missing key or an empty bag yields 0, just as a stored 0 would.
    /// </summary>
    public int GetInt(string key)
    {
        int ob = 0;
        try
        {
            if (intDict != null && intDict.TryGetValue(key, out ob))
            {
                return ob;
            }
        }
        catch
        {
            throw;
        }
        return ob;
    }

    public void SetFloat(string key, float ob)
    {
        if (floatDict == null)
        {
            floatDict = new Dictionary<string, float>();
        }

        if (floatDict.ContainsKey(key))
        {
            floatDict[key] = ob;
        }
        else
        {
            floatDict.Add(key, ob);
        }
    }

    /// <summary>
    /// A missing key yields 0f.
    /// </summary>
    public float GetFloat(string key)
    {
        float ob = 0f;
        try
        {
            if (floatDict != null && floatDict.TryGetValue(key, out ob))
            {
                return ob;
            }
        }
        catch
        {
            throw;
        }
        return ob;
    }

    public void SetString(string key, string ob)
    {
        if (stringDict == null)
        {
            stringDict = new Dictionary<string, string>();
        }

        if (stringDict.ContainsKey(key))
        {
            stringDict[key] = ob;
        }
        else
        {
            stringDict.Add(key, ob);
        }
    }

    public string GetString(string key)
    {
        // When no string has ever been set this returns "". Once any string is stored, a missing
        // key returns null, because TryGetValue resets ob to null on a miss.
        string ob = "";
        try
        {
            if (stringDict != null && stringDict.TryGetValue(key, out ob))
            {
                return ob;
            }
        }
        catch
        {
            throw;
        }
        return ob;
    }

    /// <summary>
    /// Delivery is synchronous, so every handler has run by the time Send returns.
    /// </summary>
    public void Send()
    {
        MessageDispacher.Instance.SendNotification(notifyId, this);
    }

}
