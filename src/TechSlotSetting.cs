/*
 * Unlock data for one slot; TechBagSlot compares unlockStage with the best level and charges
 * unlockGems.
 */
using Sirenix.OdinInspector;
using System;

[Serializable]
public class TechSlotSetting
{
    public int index;

    [LabelText("是否锁定")]
    public bool locked;

    [LabelText("解锁关卡"), ShowIf("@this.locked", true)]
    public int unlockStage;

    [LabelText("钻石解锁"), ShowIf("@this.locked", true)]
    public int unlockGems;
}
