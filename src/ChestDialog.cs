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
    public Button additionButton;
    private ChestType _type;

    void Awake()
    {
        base.Awake();
        closeButton.onClick.AddListener(() =>
        {
            CloseDialog();
            ChestManager.inst.CheckUnlockNewTurret();
        });
        // One additional card a chest, after a video.
        additionButton.onClick.AddListener(() => AdManager.GetInstance().ShowVideo("Addition Card", () =>
        {
            contentText.text += Add(ChestManager.inst.GetAdditionCard(_type));
            additionButton.gameObject.SetActive(false);
        }));
    }

    string Add(ChestContentDetail detail)
    {
        var item = ItemManager.GetItem(detail.itemId);
        item.Amount += detail.count;
        return item.displayName + " x" + detail.count + "\n";
    }

    public void Open(ChestType type)
    {
        _type = type;
        var list = "";
        foreach (var detail in ChestManager.inst.CalculateChestContent(type))
            list += Add(detail);
        contentText.text = "";
        additionButton.gameObject.SetActive(true);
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
