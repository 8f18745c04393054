// Stands in for the Bugly crash-report SDK's BuglyAgent: each call only prints what it would configure.
using UnityEngine;

public static class BuglyAgent
{
    public static void ConfigDebugMode(bool enable)
    {
        Debug.Log("BuglyAgent.ConfigDebugMode " + enable);
    }

    public static void ConfigDefault(string channel, string version, string user, long delay)
    {
        Debug.Log("BuglyAgent.ConfigDefault channel=" + channel + " version=" + version + " user=" + user + " delay=" + delay);
    }

    public static void InitWithAppId(string appId)
    {
        Debug.Log("BuglyAgent.InitWithAppId " + appId);
    }

    public static void EnableExceptionHandler()
    {
        Debug.Log("BuglyAgent.EnableExceptionHandler");
    }
}
