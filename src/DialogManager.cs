/*
 * Holds a scene-wide reference, set in Awake through the static share, and forwards open requests
 * to dialogs assigned in the Inspector. The chest and offline dialogs set themselves up and show.
 * The two unlock panels are initialised here and then activated.
 */
using UnityEngine;

/// <summary>
/// Opens the dialogs that game code asks for; every dialog closing plays the close sound.
/// </summary>
public class DialogManager : MonoBehaviour
{
    public static DialogManager share;
    public Camera dialogCamera;
    public ChestDialog chestDialog;
    public OfflineDialog offlineDialog;
    public UnlockNewTurretPanel unlockNewTurretPanel;
    public UnlockNewSlotPanel unlockNewSlotPanel;

    void Awake()
    {
        share = this;
    }

    public void OpenChest(ChestType type)
    {
        chestDialog.Open(type);
    }

    public void ShowOfflineDialog(int coins)
    {
        offlineDialog.Show(coins);
    }

    /// <summary>
    /// Init runs before SetActive, so the panel is filled before it becomes visible.
    /// </summary>
    public void ShowUnlockNewTurretPanel(string turretId)
    {
        unlockNewTurretPanel.Init(turretId);
        unlockNewTurretPanel.gameObject.SetActive(true);
    }

    public void ShowUnlockNewSlotPanel(TurretSlot slot)
    {
        unlockNewSlotPanel.Init(slot);
        unlockNewSlotPanel.gameObject.SetActive(true);
    }

    public void CloseDialog()
    {
        SoundManager.PlayButtonClose();
    }
}
