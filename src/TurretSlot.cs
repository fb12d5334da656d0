using UnityEngine;

/// <summary>
/// A battle slot. Its lock is saved; the first slot is open from the start. A slot unlocked for
/// the first time shows the new-slot panel, which opens it through CheckStatus.
/// </summary>
public class TurretSlot : TurretPlate
{
    public GameObject plate;
    public GameObject lockedPlate;

    private static TurretSlotSaved _saved = new TurretSlotSaved();

    public override bool IsLocked
    {
        get => id != 0 && _saved[id].IsLocked;
        set
        {
            _saved[id].IsLocked = value;
            if (!value && _saved[id].IsNew)
                DialogManager.share.ShowUnlockNewSlotPanel(this);
            else
                CheckStatus();
        }
    }

    private void Awake()
    {
        // The id follows sibling order, as on the merge plates.
        id = transform.GetSiblingIndex();
        IsSlot = true;
    }

    private void Start()
    {
        CheckStatus();
    }

    public void CheckStatus()
    {
        if (!IsLocked)
            _saved[id].IsNew = false;
        plate.SetActive(!IsLocked);
        lockedPlate.SetActive(IsLocked);
    }
}
