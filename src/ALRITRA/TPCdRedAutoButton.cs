/*
 * Binds an entrance button to the countdown entry with this id. A click is tracked and asks
 * TPCdRedManager to show the entry, and a delegate adapter switches the button's visibility from
 * the lifecycle calls. The object hides itself at start and on each new countdown. It shows again
 * only when a popup is hidden without having been opened; an open sets a flag that keeps it hidden
 * once, and the flag is then cleared.
 */
using Solrifen.Unity;
using ALRITRA;
using UnityEngine;

namespace ALRITRA
{
    public class TPCdRedAutoButton : MonoBehaviour
    {
        public string id = "0";
        public GameObject btnGameObject;
        bool open = false;

        void Start()
        {
            ButtonClickHelper.AddClickEvent(btnGameObject, (go) => {
                EventTrackCategory.Track(SdkMgr.EventTracker, $"autogame_entrance_click", null);
                TPCdRedManager.ShowRed(id, true, false, false);
            });
            TPCdRedManager.AddDelegate(id, new CdRedImp(this));
            // The button's world position becomes the close-animation target.
            TPCdRedManager.SetCloseAnim(id, btnGameObject.transform.position);
            gameObject.SetActive(false);
        }

        private sealed class CdRedImp : CdRedDelegate
        {
            TPCdRedAutoButton tPCdRed;

            public CdRedImp(TPCdRedAutoButton cdRed)
            {
                tPCdRed = cdRed;
            }

            public void OnStartCd()
            {
                tPCdRed.gameObject.SetActive(false);
                Debug.Log("TPCdRedView OnStartCd : " + tPCdRed.id);
            }

            public void OnCd(int countdown)
            {

            }

            /// <summary>
            /// Finishing the countdown only logs; the button is not shown here.
            /// </summary>
            public void OnFinishCd()
            {
                Debug.Log("TPCdRedView OnFinishCd : " + tPCdRed.id);
            }

            public void OnAddelegateError()
            {
                Debug.Log("TPCdRedView OnAddelegateError : " + tPCdRed.id);
            }

            public void OnShow()
            {
                Debug.Log("TPCdRedView OnShow : " + tPCdRed.id);
            }

            public void OnShowFailed(TPRedDismissReason dismissReason)
            {
                Debug.Log("TPCdRedView OnShowFailed : " + tPCdRed.id + "  Reason:" + dismissReason.ToString());
            }

            public void OnHide()
            {
                // Shows the button only if no open happened since the last hide.
                tPCdRed.gameObject.SetActive(!tPCdRed.open);
                if(tPCdRed.open)
                {
                    tPCdRed.open = false;
                }
                Debug.Log("TPCdRedView OnHide : " + tPCdRed.id);
            }

            public void OnOpen()
            {
                tPCdRed.open = true;
                Debug.Log("TPCdRedView OnOpen : " + tPCdRed.id);
            }

            public void OnInsFinish()
            {
                Debug.Log("TPCdRedView OnInsFinish : " + tPCdRed.id);
            }
        }

    }
}
