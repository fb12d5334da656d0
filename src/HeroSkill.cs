/*
 * Serializable skill configuration edited in the Odin inspector. HeroSkill carries an icon, a
 * description, durations and a list of clips, each clip giving an enemy scope, a type and a list
 * of values. PassiveSkill adds trigger intervals and buffs, where each buff targets a scope and
 * lists property values per TurretPropertyType.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class HeroSkillClips
{
    [LabelText("范围"), LabelWidth(55)]
    public HeroSkillClipsEnemyScope scope;

    [LabelText("类型"), LabelWidth(55)]
    public HeroSkillClipsType type;

    [LabelText("值"), LabelWidth(55)]
    public List<float> values;
}

[System.Serializable]
public class SkillBuffValue
{
    public SkillBuffValue( TurretPropertyType type)
    {
        this.type = type;
    }
    [LabelText("类型"), LabelWidth(55)]
    public TurretPropertyType type;
    [LabelText("值"), LabelWidth(55)]
    public List<float> values = new List<float>();
}

[System.Serializable]
public class HeroSkillBuff
{
    [LabelText("范围"), LabelWidth(55),EnumToggleButtons()]
    public HeroSkillBuffScope scope;

    /// <summary>
    /// The random-number list is shown only while scope is HeroSkillBuffScope.Random.
    /// </summary>
    [ShowIf("@this.scope == HeroSkillBuffScope.Random", true), LabelText("随机数"), LabelWidth(55)]
    public List<int> randomNumbers = new List<int>();

    [ValueDropdown("CustomAddStatsButton", IsUniqueList = true, DrawDropdownForListElements = false,
        DropdownTitle = "Modify Properties"), LabelText("Buff列表"), LabelWidth(55)]
    public List<SkillBuffValue> buffs = new List<SkillBuffValue>();
}
[System.Serializable]
public class HeroSkill
{
    [HorizontalGroup("Split",55, LabelWidth = 67),PreviewField(55),HideLabel]
    public Sprite icon;
    [HorizontalGroup("Split",0)]
    [HideLabel, TextArea(3, 3)]
    public string description;

    [LabelText("持续时间"), LabelWidth(55)]
    public List<float> durations;

    [LabelText("技能片段"), LabelWidth(55)]
    public List<HeroSkillClips> clipsList = new List<HeroSkillClips>();
}

[System.Serializable]
public class PassiveSkill : HeroSkill
{
    [LabelText("时间间隔"), LabelWidth(55)]
    public List<float> triggerIntervals;

    [LabelText("技能buff"), LabelWidth(55)]
    public List<HeroSkillBuff> skillBuffs = new List<HeroSkillBuff>();
}

/// <summary>
/// Adds no members, and HeroItem's activeSkill field is typed HeroSkill, not ActiveSkill.
/// </summary>
public class ActiveSkill : HeroSkill
{
}
