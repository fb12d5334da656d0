/// <summary>
/// One slot of a page; an empty id and level 0 mark an empty slot.
/// </summary>
[System.Serializable]
public class TechSlotData
{
    public bool isUnlocked;
    public string techId = "";
    public int techLv;
}
