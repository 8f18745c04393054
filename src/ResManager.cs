/*
 * Loads assets from Resources by relative path. LoadPrefab returns a fresh instantiated copy,
 * while the other loaders return the asset itself.
 */
using UnityEngine;

public class ResManager : Manager<ResManager>
{
    //通过resources相对路径加载资源
    public GameObject LoadPrefab(string path)
    {
        // The path is relative to a Resources folder and has no extension, for example
        // "Store/StorePanel".
        UnityEngine.Object newObj = Resources.Load(path);
        if (newObj)
        {
            // Each call makes a new instance. A loaded asset that is not a GameObject becomes null
            // through the as cast.
            return Object.Instantiate(newObj) as GameObject;
        }
        else
        {
            // On a miss the error is logged and null is returned, so callers chaining GetComponent
            // will throw.
            Debug.LogError("资源为空:" + path);
        }
        return null;
    }

    public Texture2D LoadTexture(string path)
    {
        return Resources.Load<Texture2D>(path);
    }

    public AudioClip LoadAudio(string path)
    {
        return Resources.Load<AudioClip>(path);
    }

    /// <summary>
    /// Returns null when no sprite exists at the path.
    /// </summary>
    public Sprite LoadSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}
