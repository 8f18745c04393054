/*
 * Loads prefabs from Resources once per path and keeps them in a static cache that all callers
 * share. New instantiates a copy from under the TPViews folder.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ALRITRA
{
    public class PrefabManager : MonoBehaviour 
    {
        public const string FileName = "PrefabList";
        public const string Filter = "prefab";

        static Dictionary<string, GameObject> Prefabs=new Dictionary<string, GameObject>();

        static public GameObject Load(string path)
        {
            // A null load result is cached too, so a missing path is not retried.
            if (!Prefabs.ContainsKey(path))
            {
                Prefabs[path] = Resources.Load<GameObject>(path);
            }
            return Prefabs[path];
        }

        static public GameObject New(string name)
        {
            return Instantiate(Load("TPViews/"+name));
        }

    }
}
