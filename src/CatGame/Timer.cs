/*
 * Runs callbacks after a delay, once or repeatedly, using coroutines on a single persistent Timer
 * object. A callback is pending while it is in actionsList, and each coroutine checks the list
 * again after waiting, so removing a callback cancels its next run. Init must be called before
 * RegisterAction, because the list is created only there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CatGame
{
    public class Timer : MonoBehaviour
    {
        private static Timer _instance;

        public static Timer instance
        {
            get
            {
                // Created on first use if none exists; AddComponent runs Awake at once, which also
                // sets _instance.
                if (_instance == null)
                {
                    GameObject tempObj = new GameObject();
                    _instance = tempObj.AddComponent<Timer>();
                    tempObj.name = "Timer";
                    // Keeps the object and its coroutines alive across scene loads.
                    DontDestroyOnLoad(tempObj);
                }
                return _instance;
            }
        }
        private List<System.Action> actionsList;

        void Awake()
        {
            // A Timer placed in a scene takes over the static instance reference.
            _instance = this;
        }


        public void Init()
        {
            // Replacing the list also drops every pending callback, since running coroutines then
            // check the new list.
            actionsList = new List<System.Action>();
        }


       /// <param name="action">回调函数</param>
       /// <param name="delay">延迟</param>
       /// <param name="Repeat">重复</param>
        public void RegisterAction(System.Action action, float delay, bool Repeat = false)
        {
            // Delegates compare by target and method, so an equal callback registered while one is
            // pending is ignored, including one equal to a repeating callback that never leaves
            // the list.
            if (actionsList.Contains(action))
            {
                return;
            }
            actionsList.Add(action);

            if (Repeat)
            {
                StartCoroutine(ExecuteActionRepeat(action, delay));
            }
            else
            {
                StartCoroutine(ExecuteAction(action, delay));
            }
        }

        IEnumerator ExecuteActionRepeat(System.Action action, float delay)
        {
            // Each cycle waits first, so the first call comes after one delay; after RemoveAction
            // the loop ends at its next check without calling.
            while (actionsList.Contains(action))
            {
                yield return new WaitForSeconds(delay);
                if (actionsList.Contains(action))
                {
                    action?.Invoke();
                }
                
            }
        }

        IEnumerator ExecuteAction(System.Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            // Removal before the delay ends cancels a one-shot action; the action is removed from
            // the list before it runs, so it may register itself again.
            if (actionsList.Contains(action))
            {
                actionsList.Remove(action);
                action?.Invoke();
            }
           
        }
        public void RemoveAction(System.Action action)
        {
            if (actionsList.Contains(action))
                actionsList.Remove(action);
        }
    }
}
