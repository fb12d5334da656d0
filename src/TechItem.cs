/*
 * Defines a technology item with a group, a property and a maximum level. The indexer stores a
 * per-level count in PlayerPrefs under id plus "_" plus the level, defaulting to defaultAmount at
 * level 1 and 0 above it. lvDatas holds each level's property value and fragment costs.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TechLvData
{
    [LabelText("等级")]
    public int lv;

    [LabelText("属性值")]
    public float propertyValue;

    [LabelText("升级所需碎片")]
    public int upgradeFrag;

    [LabelText("分解获得碎片")]
    public int breakFrag;
}

public class TechItem : GameItem
{
    [BoxGroup("Split/Left/Expand Setting"), LabelText("分组")]
    public TechGroup group;

    [BoxGroup("Split/Left/Expand Setting"), LabelText("属性")]
    public TechPropertyType property;

    [BoxGroup("Split/Left/Expand Setting"), LabelText("最高等级")]
    public int maxLv;

    public int this[int lv]
    {
        get { return PlayerPrefs.GetInt(id + "_" + lv, lv == 1 ? defaultAmount : 0); }
        set { PlayerPrefs.SetInt(id + "_" + lv, value); }
    }

    [BoxGroup("Split/Right/Upgrade Settings"), ListDrawerSettings(ShowIndexLabels = false), LabelText("等级信息")]
    public List<TechLvData> lvDatas = new List<TechLvData>();

    /// <summary>
    /// Matches on the lv field rather than the list index, and returns null when no entry has that
    /// level.
    /// </summary>
    public TechLvData GetLvData(int lv)
    {
        return lvDatas.Find(x => x.lv == lv);
    }
}
