/*
 * Makes a close button that only fires its close delegate once a countdown ends. StartTimer shows
 * the remaining count in contentText and lowers it on each timer tick, turning the text to X at
 * zero. Clicks, registered in Start, are ignored while the count is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
    public class CountdownCloseBtn : MonoBehaviour
    {
        public Text contentText;

        private Timer timer;
        /// <summary>
        /// Remaining ticks; it starts at 0, so a click closes at once if StartTimer was never
        /// called.
        /// </summary>
        private int times;

        public OnCloseClickedDelegate closeClickedDelegate;

        private void Start()
        {
            ButtonClickHelper.AddClickEvent(this.gameObject, OnCloseClicked);
        }

        public void StartTimer(float duration, int repeat)
        {
            // Any running countdown is destroyed first so two timers never lower the same count.
            if (timer != null)
            {
                timer.Destroy();
            }
            // A zero duration or repeat stops any running countdown and lets clicks close at once.
            if(duration == 0 || repeat == 0)
            {
                times = 0;
                contentText.text = "X";
                return;
            }
            times = repeat;
            contentText.text = times.ToString();
            // Example: StartTimer(1, 3) shows 3, then 2, 1 and X over three ticks, after which a
            // click closes.
            timer = new Timer(duration, repeat, () =>
            {
                times -= 1;
                if (times == 0)
                {
                    contentText.text = "X";
                }
                else
                {
                    contentText.text = times.ToString();
                }
            }, true);
            timer.Start();
        }

        public void OnCloseClicked(GameObject obj)
        {
            if (times == 0)
            {
                closeClickedDelegate?.Invoke();
            }
        }

        private void OnDestroy()
        {
            if (timer != null)
            {
                timer.Destroy();
            }
        }

        public delegate void OnCloseClickedDelegate();
    }

       
}
