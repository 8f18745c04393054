/*
 * Runs a countdown for one code that controls when a reward popup may open, and reports start,
 * ticks, finish, open, show, hide and failures to every registered CdRedDelegate. StartCd works
 * out the starting seconds, resuming from the remaining time and server timestamp saved in
 * PlayerPrefs where the type allows. Countdown then drives a one-second Timer that saves progress
 * on each tick. OpenRed refuses while the daily limit is reached or seconds remain; otherwise it
 * opens the view for its type. The view calls back through PassLifeImp, and OnOpen restarts the
 * countdown, while a pause listener subtracts background time from the running counters.
 */
using System;
using System.Collections.Generic;
using Solrifen.Unity;
using ALRITRA;
using UnityEngine;

namespace ALRITRA
{
    public class CdRed
    {
        /// <summary>
        /// Used as the key for both the PlayerPrefs entries and the gameData.extensions lookups.
        /// </summary>
        string gameCode;
        GameDataDynamic gameData;

        int totalTime;
        /// <summary>
        /// Seconds left on the running countdown; zero means the popup may open. StartTimer and
        /// OnApplicationPause both change it.
        /// </summary>
        int cacheTime;

        /// <summary>
        /// Set by Countdown and cleared only by Restart, so another Countdown call while this is
        /// true does nothing, even after the count has reached zero.
        /// </summary>
        bool runing;
        bool open;
        Timer timer;
        bool fromUser;
        private TPCDRedType cdRedtype;
        private List<CdRedDelegate> CdBoxDelegateList = new List<CdRedDelegate>();
        /// <summary>
        /// Far-off default used as the close-animation target until SetCloseAnim supplies a real
        /// position.
        /// </summary>
        private Vector3 animPosition = new Vector3(10000000000f, 10000000000f, 10000000000f);
        
        private bool blockTime;
        private Timer blockTimer;
        /// <summary>
        /// Seconds left before a user-triggered open with blockT is allowed again.
        /// </summary>
        private int blockCacheTime;

        private float prePauseTime;
        private bool isPause;

        public CdRed(string code, GameDataDynamic data, TPCDRedType type)
        {
            gameCode = code;
            gameData = data;
            cdRedtype = type;

        }

        public void SetCloseAnim(Vector3 position)
        {
            animPosition = position;
        }

        public void Addelegate(CdRedDelegate cdBoxDelegate)
        {
            CdBoxDelegateList.Add(cdBoxDelegate);
        }

        /// <summary>
        /// 开始倒计时
        /// </summary>
        public void StartCd()
        {
            // Registered on each call; the handler shortens the counters by the time spent paused.
            EventDispatcher.AddEventListener<bool>(TPEventConst.EVENT_ON_APPLICATION_PAUSE, OnApplicationPause);
            totalTime = GetCountdown();
            string lastDateTimeStr = PlayerPrefs.GetString($"{gameCode}_RealDateTime", "");
            // Auto types, a zero length or no saved timestamp start fresh from the computed
            // length.
            if (cdRedtype == TPCDRedType.Auto || totalTime == 0 || string.IsNullOrEmpty(lastDateTimeStr))
            {
                Countdown(totalTime);
            }
            else
            {
                // This local shadows the field and holds the remaining seconds saved by the last
                // tick.
                int cacheTime = PlayerPrefs.GetInt($"{gameCode}_CacheTime", 0);
                DateTime lastDateTime = Convert.ToDateTime(lastDateTimeStr);
                DateTime nowDateTime = TimeUtil.GetRealDateTime();

                TimeSpan ts1 = new TimeSpan(nowDateTime.Ticks);
                TimeSpan ts2 = new TimeSpan(lastDateTime.Ticks);
                // Duration makes the difference positive, so a clock that moved backwards still
                // counts as elapsed time.
                TimeSpan span = ts1.Subtract(ts2).Duration();
                int spanTime = (int)span.TotalSeconds;

                // Example: 300 saved seconds and 120 elapsed resume at 180; 400 elapsed resume at
                // 0, which finishes at once.
                if (spanTime > cacheTime)
                {
                    totalTime = 0;
                }
                else
                {
                    totalTime = cacheTime - spanTime;
                }
                Countdown(totalTime);
            }
        }

        void Restart()
        {
            // Takes fresh data from the global dictionary before recomputing the length; a missing
            // key makes the indexer throw.
            gameData = TPGlobalData.cdRedDataDict[gameCode];
            totalTime = GetCountdown();
            open = true;
            runing = false;
            Countdown(totalTime);
        }

        int GetCountdown()
        {
            // The configured playCountdown is returned when neither branch below overrides it.
            int countDown = gameData.playCountdown;
            int dailyEnvelopeMax = (int)gameData.extensions[gameCode]["dailyEnvelopeMax"];
            int dailyEnelope = (int)gameData.extensions[gameCode]["dailyEnvelope"];
            // For General, no envelopes taken today gives a zero length, so the first opening is
            // available at once.
            if (cdRedtype == TPCDRedType.General && dailyEnelope == 0)
            {
                countDown = 0;
            }
            else
            {
                // Once the daily maximum is reached, the wait runs to the next midnight of the
                // server clock; at 22:30:00 that is 5400 seconds.
                if (dailyEnelope >= dailyEnvelopeMax)
                {
                    DateTime nowDateTime = TimeUtil.GetRealDateTime();
                    DateTime tmrDateTime = nowDateTime.AddDays(1).Date;
                    TimeSpan ts1 = new TimeSpan(nowDateTime.Ticks);
                    TimeSpan ts2 = new TimeSpan(tmrDateTime.Ticks);
                    TimeSpan span = ts1.Subtract(ts2).Duration();
                    countDown = (int)span.TotalSeconds;
                }
            }

            return countDown;
        }

        void Countdown(int time)
        {
            if (runing)
            {
                return;
            }
            // OnStartCd goes out before the length is checked, even when it turns out to be zero.
            for (int i = 0; i < CdBoxDelegateList.Count; i++)
            {
                CdBoxDelegateList[i]?.OnStartCd();
            }
            this.open = false;
            this.runing = true;
            this.cacheTime = time;
            // A zero length finishes straight away without creating a Timer.
            if (cacheTime == 0)
            {
                for (int i = 0; i < CdBoxDelegateList.Count; i++)
                {
                    CdBoxDelegateList[i]?.OnFinishCd();
                }
            }

            else
            {
                StartTimer();
            }

        }


        void StartTimer()
        {
            // Fires once a second, cacheTime times, and each tick saves the time and the remaining
            // seconds so StartCd can resume later. With 3 seconds the delegates get OnCd(2),
            // OnCd(1), then OnFinishCd.
            timer = new Timer(1, cacheTime, () => {
                cacheTime--;
                string dateTime = TimeUtil.GetRealDateTime().ToString();
                PlayerPrefs.SetString($"{gameCode}_RealDateTime", dateTime);
                PlayerPrefs.SetInt($"{gameCode}_CacheTime", cacheTime);

                if (cacheTime == 0)
                {
                    timer.Destroy();
                    for (int i = 0; i < CdBoxDelegateList.Count; i++)
                    {
                        CdBoxDelegateList[i]?.OnFinishCd();
                    }
                }
                else
                {
                    for (int i = 0; i < CdBoxDelegateList.Count; i++)
                    {
                        CdBoxDelegateList[i]?.OnCd(cacheTime);
                    }
                }
            });
            timer.Start();
        }

        /// <summary>
        /// Checks in order: daily limit, remaining countdown, then the optional block timer,
        /// reporting the first failure to the delegates; then opens the view of its type.
        /// </summary>
        public void OpenRed(bool useCloseAnim = false, bool fromuser = false, bool blockT = false)
        {
            // Stored before the checks so that OnShow can read it later.
            blockTime = blockT;
            int dailyEnvelopeMax = (int)gameData.extensions[gameCode]["dailyEnvelopeMax"];
            int dailyEnelope = (int)gameData.extensions[gameCode]["dailyEnvelope"];
            if (dailyEnelope >= dailyEnvelopeMax)
            {
                OnFailed(TPRedDismissReason.MaxLimit);
                return;
            }
            // A nonzero count means the countdown has not finished yet.
            if (cacheTime != 0)
            {
                this.OnFailed(TPRedDismissReason.TimeNoYet);
                return;
            }
            if (blockTime && blockCacheTime != 0)
            {
                this.OnFailed(TPRedDismissReason.TimeNoYet);
                return;
            }
            // Recorded only after every check has passed; OnShow and PassLifeImp read it.
            fromUser = fromuser;
            // Each type opens its own view; the view reports back through PassLifeImp.
            switch (cdRedtype)
            {
                case TPCDRedType.General:
                    TPCdRedView.Triggered(gameCode, gameData, new PassLifeImp(this), useCloseAnim);
                    break;
                case TPCDRedType.Auto:
                    TPCdRedAutoView.Triggered(gameCode, gameData, animPosition, new PassLifeImp(this));
                    break;
                case TPCDRedType.Fix:
                    TPCdRedFixView.Triggered(gameCode, gameData, animPosition, new PassLifeImp(this));
                    break;
                default:
                    this.OnFailed(TPRedDismissReason.NoInitialized);
                    break;
            }
        }

        private void OnOpen()
        {
            open = true;
            for (int i = 0; i < CdBoxDelegateList.Count; i++)
            {
                CdBoxDelegateList[i]?.OnOpen();
            }
            // Opening starts the next countdown straight away through Countdown.
            Restart();
        }

        private void OnShow()
        {
            for (int i = 0; i < CdBoxDelegateList.Count; i++)
            {
                CdBoxDelegateList[i]?.OnShow();
            }
            // The block wait starts only when a user-triggered open asked for it.
            if (fromUser && blockTime)
            {
                StartBlockTimer();
            }
        }

        private void OnHide()
        {
            for (int i = 0; i < CdBoxDelegateList.Count; i++)
            {
                CdBoxDelegateList[i]?.OnHide();
            }
        }

        private void OnFailed(TPRedDismissReason dismissReason)
        {
            for (int i = 0; i < CdBoxDelegateList.Count; i++)
            {
                CdBoxDelegateList[i]?.OnShowFailed(dismissReason);
            }

        }

        private void OnInsFinish()
        {
            for (int i = 0; i < CdBoxDelegateList.Count; i++)
            {
                CdBoxDelegateList[i]?.OnInsFinish();
            }
        }

        private void Log(string msg)
        {
            Debug.Log(gameCode + " msg:" + msg);
        }

        private void StartBlockTimer()
        {
            // Uses the same length rule as the main countdown; while it is above zero, OpenRed
            // with blockT fails with TimeNoYet.
            blockCacheTime = GetCountdown();
            blockTimer = new Timer(1, blockCacheTime, () => {
                blockCacheTime--;
                if (blockCacheTime == 0)
                {
                    blockTimer.Destroy();
                }
            });
            blockTimer.Start();
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                // Remembers when the pause began.
                prePauseTime = Time.realtimeSinceStartup;
            }
            else
            {
                // isPause still holds the previous state here, so only a resume that follows a
                // recorded pause is counted.
                if (isPause)
                {
                    float pausedTime = Time.realtimeSinceStartup - prePauseTime;
                    if (cacheTime > 0)
                    {
                        // Example: 100 seconds left and 30.7 seconds paused leave 70. A pause as
                        // long as the remainder leaves 1, so the next tick finishes through the
                        // normal path.
                        if (cacheTime > pausedTime)
                        {
                            cacheTime -= (int)pausedTime;
                        }
                        else
                        {
                            cacheTime = 1;
                        }
                    }
                    if (blockCacheTime > 0)
                    {
                        if (blockCacheTime > pausedTime)
                        {
                            blockCacheTime -= (int)pausedTime;
                        }
                        else
                        {
                            blockCacheTime = 1;
                        }
                    }
                }
            }
            isPause = pause;
        }

        /// <summary>
        /// Handed to the view on each opening; it forwards the view's lifecycle calls into this
        /// CdRed.
        /// </summary>
        sealed class PassLifeImp : TPRedLifeDelegate
        {
            public CdRed cdRed;

            public PassLifeImp(CdRed red){
                cdRed = red;
            }

            public void OnFailed(TPRedDismissReason reason)
            {
                cdRed.OnFailed(reason);
            }

            public void OnShow()
            {
                if (cdRed.fromUser)
                {
                    // Only user-triggered openings are tracked as a successful show.
                    EventTrackCategory.Track(SdkMgr.EventTracker, "autogame_show_success", null);
                }
                cdRed.OnShow();
            }

            public void OnDestory(TPRedDismissReason reason)
            {
                // Every dismissal, whatever its reason, reaches the delegates as OnHide.
                cdRed.OnHide();
            }

            public void OnOpen()
            {
                cdRed.OnOpen();
            }

            public void OnInsFinish()
            {
                cdRed.OnInsFinish();
            }
        }

    }
}
