using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop: store items and chests. StoreItem and StoreChest buttons are wired here.
/// </summary>
public class ShopPanel : DialogBase
{
    public static ShopPanel inst;
    public StoreItem freeGemItem;
    public StoreFreeChest freeChest;
    public StoreItem[] storeItems;
    public StoreChest[] storeChests;
    public Button closeButton;

    void Awake()
    {
        base.Awake();
        inst = this;
        foreach (var item in storeItems)
            item.getButton.onClick.AddListener(item.GetButtonClick);
        foreach (var chest in storeChests)
            chest.getButton.onClick.AddListener(chest.GetButtonClick);
        closeButton.onClick.AddListener(Close);
    }
}
