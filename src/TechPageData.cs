using System.Collections.Generic;

/// <summary>
/// Saved equipment of one tech page: per group, one slot data per slot setting, in index order.
/// </summary>
[System.Serializable]
public class TechPageData
{
    public int pageId;
    public Dictionary<TechGroup, List<TechSlotData>> techSlotsDic = new Dictionary<TechGroup, List<TechSlotData>>();

    public TechPageData()
    {
    }

    /// <summary>
    /// A fresh page; slots not locked in their setting start unlocked.
    /// </summary>
    public TechPageData(int id)
    {
        pageId = id;
        foreach(TechSlotGroup slotGroup in TechManager.inst.slotGroups)
        {
            var slots = new List<TechSlotData>();
            foreach(TechSlotSetting setting in slotGroup.slotSettings)
            {
                slots.Add(new TechSlotData { isUnlocked = !setting.locked });
            }
            techSlotsDic[slotGroup.group] = slots;
        }
    }

    public void Flush()
    {
        SaveData.Save("tech_page_" + pageId, this);
        TechManager.inst.PageDataUpdate(this);
    }
}
