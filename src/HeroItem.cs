/*
 * Defines a hero item with a type, a level cap, one active and one passive skill, and an upgrade
 * cost table. Each table entry pairs a units cost with a cards cost.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using System;
using Random=UnityEngine.Random;

[Serializable]
public class UpgradeConsume
{
    public int units;

    public int cards;
}

public class HeroItem : GameItem
{
    [BoxGroup("Split/Left/Expand Setting"), LabelText("英雄类型")]
    public HeroType type;

    /// <summary>
    /// MinValue(1) only limits what the inspector accepts for the level cap.
    /// </summary>
    [BoxGroup("Split/Left/Expand Setting"), MinValue(1), LabelText("最高等级")]
    public int lvMax;

    [BoxGroup("Split/Left/Skill Description"), TabGroup("Split/Left/Skill Description/Tab", "主动技能"), HideLabel] public HeroSkill activeSkill = new HeroSkill();

    [TabGroup("Split/Left/Skill Description/Tab", "被动技能"), HideLabel] public PassiveSkill passiveSkill = new PassiveSkill();

    [BoxGroup("Split/Right/Upgrade Settings"), TableList(AlwaysExpanded = true, ShowIndexLabels = true, ShowPaging = true),
        ListDrawerSettings(ShowIndexLabels = true), LabelText("升级消耗")]
    public List<UpgradeConsume> upgradeConsumes = new List<UpgradeConsume>();
}
