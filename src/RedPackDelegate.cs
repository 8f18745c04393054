/*
 * Bridges CdRedDelegate events to up to four stored actions, each invoked only when it is set; the
 * remaining interface methods are empty.
 */
using ALRITRA;
using UnityEngine;
using UnityEngine.UI;

public class RedPackDelegate : CdRedDelegate
{
    private System.Action<int> countDownCb;
    private System.Action countDownfinishCb;
    private System.Action getRewardSuccessCb;
    private System.Action faild;

    /// <summary>
    /// Sets only the reward and countdown-finish actions, so OnCd and OnShowFailed do nothing for
    /// objects built with this constructor.
    /// </summary>
    public RedPackDelegate(System.Action getRewardSuccessCb, System.Action countDownfinishCb)
    {
        this.getRewardSuccessCb = getRewardSuccessCb;
        this.countDownfinishCb = countDownfinishCb;
    }

    /// <summary>
    /// Takes the finish action first, unlike the two-argument constructor, so arguments of the same
    /// Action type must be passed in exactly this order.
    /// </summary>
    public RedPackDelegate(System.Action countDownfinishCb, System.Action<int> countDownCb, System.Action getRewardSuccessCb, System.Action faild)
    {
        this.countDownfinishCb = countDownfinishCb;
        this.countDownCb = countDownCb;
        this.getRewardSuccessCb = getRewardSuccessCb;
        this.faild = faild;
    }

    public void OnAddelegateError()
    {

    }

    public void OnCd(int countdown)
    {
        if (countDownCb != null)
        {
            countDownCb(countdown);
        }
    }
    public void OnFinishCd()
    {
        if (countDownfinishCb != null)
        {
            countDownfinishCb();
        }
    }
    public void OnHide()
    {

    }
    public void OnInsFinish()
    {

    }
    public void OnOpen()
    {
        if (getRewardSuccessCb != null)
        {
            getRewardSuccessCb();
        }
    }
    public void OnShow()
    {

    }
    /// <summary>
    /// The dismiss reason is dropped because the failure action takes no arguments.
    /// </summary>
    public void OnShowFailed(TPRedDismissReason dismissReason)
    {

        if (faild != null)
        {
            faild();
        }
    }
    public void OnStartCd()
    {

    }
}
