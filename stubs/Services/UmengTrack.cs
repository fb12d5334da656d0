// Stand-in for the Umeng tracking service: writes each event to the log.
using UnityEngine;

public static class UmengTrack
{
    public static void EventTrack(string json) => Debug.Log("UmengTrack.EventTrack " + json);

    public static void EventValueTrack(string json) => Debug.Log("UmengTrack.EventValueTrack " + json);

    public static void PlayLevelTrack(int phase, string levelId) => Debug.Log("UmengTrack.PlayLevelTrack " + phase + " " + levelId);

    public static void LevelUpTrack(int level) => Debug.Log("UmengTrack.LevelUpTrack " + level);
}
