/*
 * Singleton holding the tech page and slot settings and the current page data. The current page id
 * is saved under one key, and its data is loaded lazily or in Start. Page switches and page data
 * updates go out through two static events that slots and bags subscribe to while enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;

public class TechManager : SerializedMonoBehaviour
{
    public static TechManager inst;

    public List<TechPageSetting> pageSettings = new List<TechPageSetting>();
    public List<TechSlotGroup> slotGroups = new List<TechSlotGroup>();

    private TechPageData _currentPageData;

    public TechPageData CurrentPageData
    {
        get
        {
            // Falls back to the first page setting's index when nothing is saved, so pageSettings
            // must not be empty.
            return _currentPageData ?? (_currentPageData = GetPageData(SaveData.Load("CurrentPage", pageSettings[0].index)));
        }
        set
        {
            if(_currentPageData != null && _currentPageData.pageId == value.pageId)
            {
                return;
            }
            _currentPageData = value;
            SaveData.Save("CurrentPage", value.pageId);

            CurrentPageChangedEvent?.Invoke();
        }
    }

    public static Action CurrentPageChangedEvent = () =>
    {
        //空函数省去了每次调用的null判断
    };

    public static Action<TechPageData> PageDataUpdateEvent = (TechPageData a) =>
    {

    };

    void Awake()
    {
        inst = this;
    }

    void Start()
    {
        _currentPageData = GetPageData(SaveData.Load("CurrentPage", pageSettings[0].index));
    }

    public TechPageData GetPageData(int pageId)
    {
        // Returning the cached current page keeps one shared object for it; e.g. if
        // CurrentPageData was read before Start, Start gets the same object back.
        if(_currentPageData != null && pageId == _currentPageData.pageId)
        {
            return _currentPageData;
        }

        // Example: page 2 is stored under tech_page_2; a page never saved starts as a new
        // TechPageData.
        string key = "tech_page_" + pageId;
        if(SaveData.KeyExists(key))
        {
            return SaveData.Load<TechPageData>(key, null);
        }
        else
        {
            return new TechPageData(pageId);
        }
    }

   public TechSlotSetting GetTechSlotSetting(TechGroup group, int idx)
    {
        return slotGroups.Find(x => x.group == group).slotSettings[idx];
    }

    public void PageDataUpdate(TechPageData data)
    {
        PageDataUpdateEvent?.Invoke(data);
    }
}
