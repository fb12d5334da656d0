using Sirenix.OdinInspector;
using UnityEngine;

public class TurretMergePlate : TurretPlate
{
    public GameObject plate;

    public GameObject lockedPlate;
    /// <summary>
    /// Opens seven plates plus one per location level: at location level 2, plates with id 0 to 8
    /// are open.
    /// </summary>
    public override bool IsLocked => id >= ItemManager.Location.Lv + 7;

    // Start is called before the first frame update
    private void Start()
    {
        // The id follows sibling order, and IsLocked depends on it.
        id = transform.GetSiblingIndex();
        IsSlot = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (plate != null)
            plate.SetActive(!IsLocked);
        if (lockedPlate != null)
            lockedPlate.SetActive(IsLocked);
    }
}
