using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// An upgradable tool (Builder, Location); its level lives in PlayerPrefs under "ToolLv_" plus id.
/// </summary>
public class ToolItem : GameItem
{
    [BoxGroup("Split/Left/Expand Setting"), MinValue(1), LabelText("最高等级")]
    public int lvMax;

    [BoxGroup("Split/Left/Expand Setting"), LabelText("升级所需卡片")]
    public int upgradeCards;

    [BoxGroup("Split/Left/Expand Setting"), LabelText("升级消耗")]
    public int upgradeCosts;

    public int Lv
    {
        get => PlayerPrefs.GetInt("ToolLv_" + id, 1);
        set => PlayerPrefs.SetInt("ToolLv_" + id, value);
    }

    public bool IsMax => Lv >= lvMax;

    public bool CanUpgrade => !IsMax && Amount >= upgradeCards && ItemManager.Units >= upgradeCosts;
}
