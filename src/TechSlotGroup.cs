/*
 * One tech group's slot settings; TechBag creates a slot per entry and GetTechSlotSetting indexes
 * them.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TechSlotGroup
{
    public TechGroup group;

    [Sirenix.OdinInspector.ListDrawerSettings(ShowIndexLabels = true, OnBeginListElementGUI = "OnBeginListElementGUI")]
    public List<TechSlotSetting> slotSettings = new List<TechSlotSetting>();
}
