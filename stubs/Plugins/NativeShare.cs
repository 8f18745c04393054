// Stands in for the NativeShare plugin (Android share sheet): Share only prints what it would share and to which app.
using UnityEngine;

public class NativeShare
{
    string text = "";
    string targetPackage, targetClass;

    public NativeShare SetText(string text)
    {
        this.text = text ?? "";
        return this;
    }

    public NativeShare SetTarget(string androidPackageName, string androidClassName = null)
    {
        targetPackage = androidPackageName;
        targetClass = androidClassName;
        return this;
    }

    public void Share()
    {
        Debug.Log("NativeShare.Share text=\"" + text + "\" target=" + (targetPackage ?? "(chooser)") + (string.IsNullOrEmpty(targetClass) ? "" : "/" + targetClass));
    }
}
