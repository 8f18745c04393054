/*
 * Lazily created per-type singleton base for managers. Instance builds T with its public
 * parameterless constructor on first access, and StartCoroutine borrows the MonoBehaviour supplied
 * through Init(mono).
 */
using System.Collections;
using UnityEngine;

public class Manager<T>
{
    /// <summary>
    /// 实例
    /// </summary>
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // If T has no public parameterless constructor, CreateInstance throws.
                instance = (T)System.Activator.CreateInstance(typeof(T));
            }
            return instance;
        }
    }

    //基本属性

    protected MonoBehaviour monoBehaviour;

    protected ResManager ResMgr
    {
        get
        {
            // This is a shortcut to the shared ResManager instance.
            return Manager<ResManager>.Instance;
        }
    }

    /**
     * 初始化Manager
     * */
    public virtual void Init(MonoBehaviour mono)
    {
        this.monoBehaviour = mono;
    }

    public virtual void Init()
    {

    }

    public virtual Coroutine StartCoroutine(IEnumerator coroutine)
    {
        // Coroutines can only run after Init(mono) has supplied a host; until then this returns
        // null and the enumerator never starts.
        if (this.monoBehaviour != null)
        {
            return this.monoBehaviour.StartCoroutine(coroutine);
        }
        return null;
    }
}
