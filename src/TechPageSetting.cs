/*
 * Inspector setting for one tech page; unlockGems is shown only when locked.
 */
using Sirenix.OdinInspector;

[System.Serializable]
public class TechPageSetting
{
    public int index;
    public bool locked;
    [ShowIf("@this.locked", true)]
    public int unlockGems;
}
