/*
 * Start builds a GameObject named after T under the given parent, adds T and stores it as
 * Instance. Instance stays null until Start runs, and each later call replaces it.
 */
using UnityEngine;

public class BaseController<T> : MonoBehaviour where T : Component
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            return _instance;
        }
    }
    public static  T Start(Transform lfTransform)
    {
        GameObject objControl = new GameObject(typeof(T).Name);
        objControl.transform.SetParent(lfTransform);
        _instance = objControl.AddComponent<T>();
        return _instance;
    }
}
