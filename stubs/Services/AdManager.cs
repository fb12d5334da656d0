// Stand-in for the ad service: there is no video, so showing one logs the placement and reports it watched at once.
using System;
using UnityEngine;

public class AdManager
{
    static AdManager instance;

    public static AdManager GetInstance() => instance ??= new AdManager();

    public void LoadVideo() => Debug.Log("AdManager.LoadVideo");

    public void ShowVideo(string placement, Action onWatched)
    {
        Debug.Log("AdManager.ShowVideo " + placement);
        onWatched();
    }
}
