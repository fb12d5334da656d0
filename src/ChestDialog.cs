using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rolls a chest, adds the contents to their items and lists them once the chest has popped up.
/// </summary>
public class ChestDialog : DialogBase
{
    public Chest chest;
    public Text contentText;
    public Button closeButton;

    void Awake()
    {
        base.Awake();
        closeButton.onClick.AddListener(() =>
        {
            CloseDialog();
            ChestManager.inst.CheckUnlockNewTurret();
        });
    }

    public void Open(ChestType type)
    {
        var list = "";
        foreach (var detail in ChestManager.inst.CalculateChestContent(type))
        {
            var item = ItemManager.GetItem(detail.itemId);
            item.Amount += detail.count;
            list += item.displayName + " x" + detail.count + "\n";
        }
        contentText.text = "";
        gameObject.SetActive(true);
        chest.PopupEvent = () => contentText.text = list;
        StartCoroutine(DoPopupRoutine());
    }

    // Waits one frame so the chest's Start has set up its skeleton.
    IEnumerator DoPopupRoutine()
    {
        yield return null;
        chest.Popup();
    }
}
