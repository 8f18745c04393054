/*
 * Lets code log a named event with optional string parameters. As an extension method it may be
 * called on a null tracker, in which case SdkMgr is initialized and its tracker is used.
 */
using System.Collections.Generic;
using Solrifen.Unity;
using UnityEngine;

namespace ALRITRA
{
    public static class EventTrackCategory
    {
        public static void Track(this EventTracker eventTracker, string eventName, Dictionary<string, string> dict = null)
        {
            if(eventTracker == null)
            {
                SdkMgr.Init();
                eventTracker = SdkMgr.EventTracker;
            }
            eventTracker.TrackEvent(eventName, "", "", dict);
        }
    } 
}
