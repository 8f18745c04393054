/*
 * Serves as both the turntable and the red-life delegate. Prop grants, with their id and count,
 * and failures are forwarded to optional actions, and every other callback is empty.
 */
using ALRITRA;

public class TurntableLifeDelegate : TPTurntableDelegate, TPRedLifeDelegate
{

    private System.Action<string, int> getPropCallback;
    private System.Action failCallback;

    public TurntableLifeDelegate(System.Action<string, int> getPropCallback, System.Action failCallback = null)
    {
        this.getPropCallback = getPropCallback;
        this.failCallback = failCallback;
    }

    public void OnDestory(TPRedDismissReason dismissReason)
    {

    }

    /// <summary>
    /// The dismiss reason is not passed on, and without a failCallback a failure is silently
    /// ignored.
    /// </summary>
    public void OnFailed(TPRedDismissReason dismissReason)
    {
        if (failCallback != null)
        {
            failCallback();
        }
    }

    public void OnGetProp(string id, int count)
    {
        if (getPropCallback != null)
        {
            getPropCallback(id, count);
        }
    }

    public void OnInsFinish()
    {

    }

    public void OnOpen()
    {

    }

    public void OnShow()
    {

    }
}
