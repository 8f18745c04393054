/*
 * A repeating tick driven by TimerManager. Each timer registers itself on construction and is
 * advanced every frame while running. It fires its action each time the accumulated time reaches
 * the duration.
 */
using System;
using ALRITRA;

namespace ALRITRA
{
    public class Timer
    {
        bool isRuning;
        public bool IsRuning { get { return isRuning; } }
        Action action;
        float duration;
        int repeatCount;
        int repeat;
        float deltaTime;
        bool unscale;

        public Timer(float _duration, int _repeat, Action _action, bool _unscale=true)
        {
            duration = _duration;
            repeat = _repeat;
            action = _action;
            unscale = _unscale;

            // The timer stays registered until Destroy, even while stopped.
            TimerManager.Instance.AddTimer(this);
        }

        public void Reset(float _duration, int _repeat, Action _action, bool _unscale=true)
        {
            Stop();
            duration = _duration;
            repeat = _repeat;
            action = _action;
            unscale = _unscale;
        }

        public void Start()
        {
            // Counters reset only when starting from stopped; Resume keeps them.
            if (!isRuning)
            {
                isRuning = true;
                deltaTime = 0;
                repeatCount = 0;
            }
        }

        public void Stop()
        {
            isRuning = false;

        }

        public void Pause()
        {
            isRuning = false;
        }

        public void Resume()
        {
            isRuning = true;
        }

        /// <summary>
        /// destroy from timer manager
        /// </summary>
        public void Destroy()
        {
            Stop();
            TimerManager.Instance?.RemoveTimer(this);
        }

        public void Run(float _detalTime, float _unscaleDeltaTime)
        {
            if (unscale)
            {
                deltaTime += _unscaleDeltaTime;
            }
            else
            {
                deltaTime += _detalTime;
            }
            // The overshoot carries over, and at most one firing happens per frame. With duration
            // 1 and repeat 3, the action runs three times and the fourth due tick stops the timer;
            // a negative repeat never stops.
            if (deltaTime >= duration)
            {
                repeatCount++;
                if (repeatCount <= repeat || repeat < 0)
                {
                    lock (action)
                    {
                        action();
                    }
                    deltaTime -= duration;
                }
                else
                {
                    Stop();
                }
            }
        }

    }
}
