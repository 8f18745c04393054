/*
 * Shows a fixed red-envelope entry button. A click tracks an event and asks TPCdRedManager to open
 * the envelope for this button's id. Start registers a CdRedImp under the same id, so the
 * manager's countdown drives cdText.
 */
using Solrifen.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace ALRITRA
{
public class TPCdRedFixButton : MonoBehaviour
{
    public string id = "0";
    public Text cdText;

    /// <summary>
    /// Receives the manager's callbacks. Apart from writing the countdown text and the claimable
    /// label at the end, each callback only logs with the button's id.
    /// </summary>
    private sealed class CdRedImp : CdRedDelegate
    {
        private TPCdRedFixButton tPCdRed;

        public CdRedImp(TPCdRedFixButton tPCdRedBtn)
        {
            tPCdRed = tPCdRedBtn;
        }

        public void OnStartCd()
        {
            Debug.Log("TPCdRedButton OnStartCd : "+tPCdRed.id);
        }

        public void OnCd(int countdown)
        {
            // countdown is split as seconds; e.g. 3725 gives 1 hour, 2 minutes and 5 seconds,
            // shown as "01:02:05". D2 pads to two digits but does not cut, so 100 hours or more
            // shows three hour digits.
            int hour = countdown / 60 / 60;
            int minute = (countdown - hour * 3600) / 60;
            int second = countdown - hour * 3600 - minute * 60;
            tPCdRed.cdText.text = $"{hour:D2}:{minute:D2}:{second:D2}";
        }

        public void OnFinishCd()
        {
            Debug.Log("TPCdRedButton OnFinishCd : " + tPCdRed.id);
            tPCdRed.cdText.text = "可领取";
        }

        public void OnAddelegateError()
        {
            Debug.Log("TPCdRedButton OnAddelegateError : " + tPCdRed.id);
        }

        public void OnShow()
        {
            Debug.Log("TPCdRedButton OnShow : " + tPCdRed.id);
        }

        public void OnShowFailed(TPRedDismissReason dismissReason)
        {
            Debug.Log("TPCdRedButton OnShowFailed : " + tPCdRed.id + "  Reason:"+ dismissReason.ToString());
        }

        public void OnHide()
        {
            Debug.Log("TPCdRedButton OnHide : " + tPCdRed.id);
        }

        public void OnOpen()
        {
            Debug.Log("TPCdRedButton OnOpen : " + tPCdRed.id);
        }

        public void OnInsFinish()
        {
            Debug.Log("TPCdRedButton OnInsFinish : " + tPCdRed.id);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        ButtonClickHelper.AddClickEvent(gameObject, (GameObject go) => {
            EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, "fixgame_entrance_click", null);
            TPCdRedManager.ShowFixRed(id);
        });
        // Registration happens in Start, so this button only gets countdown updates after it has
        // started.
        TPCdRedManager.AddDelegate(id, new CdRedImp(this));

		EventTrackCategory.Track(Solrifen.Unity.SdkMgr.EventTracker, "fixgame_entrance_show", null);
    }
}
}
