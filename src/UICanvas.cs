/*
 * Root of the UI hierarchy. It keeps one Transform per layer and a pool node for recycled views,
 * and it survives scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

//UI根节点
public class UICanvas : MonoBehaviour
{
    //回收池节点
    public Transform pool;
    //各层根节点
    public List<Transform> rootList = new List<Transform>();

    void Start()
    {
        // The canvas and everything under it, including pooled views, persist across scene
        // changes.
        DontDestroyOnLoad(this.gameObject);
    }

    public Transform getRoot(int index)
    {
        // A panel's layerIndex is used as the index here, so an index outside rootList throws.
        return rootList[index];
    }

    public Transform getReleasePool()
    {
        return pool;
    }
}
