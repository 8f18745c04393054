/*
 * Owns the list of Timers and advances every running one once per frame from Update, passing both
 * scaled and unscaled frame time. Its single instance is created on demand on a GameObject kept
 * across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
namespace ALRITRA
{
    class TimerManager : MonoBehaviour
    {
        List<Timer> timers = new List<Timer>();
        static bool quit = false;
        static TimerManager instance;

        public static TimerManager Instance {
            get {
                // After the instance has been destroyed, Instance returns null from then on and no
                // new one is made.
                if (quit)
                {
                    return null;
                }
                if (instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "TimerManager";
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<TimerManager>();
                }
                return instance;
            }
        }

        public void AddTimer(Timer timer)
        {
            // Each timer is added only once.
            if (!timers.Contains(timer))
            {
                timers.Add(timer);
            }
        }

        public void RemoveTimer(Timer timer)
        {
            timers.Remove(timer);
        }

        private void Update()
        {
            if (timers.Count == 0)
            {
                return;
            }
            float dt = Time.deltaTime;
            float udt = Time.unscaledDeltaTime;

            for (int i = 0; i < timers.Count; i++)
            {
                Timer timer = timers[i];
                if (timer.IsRuning)
                {
                    timer.Run(dt, udt);
                }
            }
        }

        void OnDestroy()
        {
            quit = true;
        }
    }
}
