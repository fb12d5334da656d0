// Stand-in for the TrackHelper tracking service: writes each event to the log.
using UnityEngine;

public static class TrackHelper
{
    public static void EventTrack(string json) => Debug.Log("TrackHelper.EventTrack " + json);
}
