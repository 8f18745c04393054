/*
 * Adapts TPRedLifeDelegate to optional delegates passed in at construction. Each interface method
 * forwards to one stored callback and does nothing when that callback is null. Only the first
 * constructor argument is required, and callers choose which lifecycle events they handle by
 * argument position.
 */
using ALRITRA;

public class ADLifeDelegate : TPRedLifeDelegate
{
    private AdOpenCallback openSuccessCallback;
    private AdOpenCallback openFailCallback;
    private AdShowCallback adShowCallback;
    private AdShowCallback adOpenCallback;
    private AdShowCallback adInsFinishCallback;
    public ADLifeDelegate(AdOpenCallback openSuccessCallback, AdOpenCallback openFailCallback = null, AdShowCallback adShowCallback = null, AdShowCallback adOpenCallback = null, AdShowCallback adInsFinishCallback = null)
    {
        this.openSuccessCallback = openSuccessCallback;
        this.openFailCallback = openFailCallback;
        this.adShowCallback = adShowCallback;
        this.adOpenCallback = adOpenCallback;
        this.adInsFinishCallback = adInsFinishCallback;
    }

    /// <summary>
    /// Ends the view's life through openSuccessCallback and passes the dismiss reason on, so that
    /// callback receives every reason, not only successful ones.
    /// </summary>
    public void OnDestory(TPRedDismissReason dismissReason)
    {
        if (openSuccessCallback != null)
        {
            openSuccessCallback(dismissReason);
        }
    }

    public void OnFailed(TPRedDismissReason dismissReason)
    {
        if (openFailCallback != null)
        {
            openFailCallback(dismissReason);
        }
    }

    public void OnInsFinish()
    {
        if (adInsFinishCallback != null)
        {
            adInsFinishCallback();
        }
    }

    public void OnOpen()
    {
        if (adOpenCallback != null)
        {
            adOpenCallback();
        }
    }

    public void OnShow()
    {
        if (adShowCallback != null)
        {
            adShowCallback();
        }
    }
}
