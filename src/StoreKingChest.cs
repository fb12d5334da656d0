/*
 * Shop slot for the King chest. Each frame it shows the lock, video, cooldown and price markers
 * from the chest item and the best level. The button either opens the chest after a video or buys
 * it with gems.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreKingChest : MonoBehaviour
{
    public Button getButton;
    public GameObject videoTag;
    public GameObject unlockLevelTag;
    public Text priceText;
    public Text cdText;

    private ChestItem _item;

    void Start()
    {
        _item = ItemManager.inst.Chests[ChestType.King];

        getButton.onClick.AddListener(GetButtonClick);
    }

    void Update()
    {
        // Example: freeUnlockLevel 5 and BestLevel 3 show the lock tag and price and hide the
        // video and cooldown markers.
        unlockLevelTag.SetActive(Level.BestLevel < _item.freeUnlockLevel);
        videoTag.SetActive(Level.BestLevel >= _item.freeUnlockLevel && _item.FreeForVideoNow);
        cdText.transform.parent.gameObject.SetActive(_item.InCd && Level.BestLevel >= _item.freeUnlockLevel);
        cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        priceText.transform.parent.gameObject.SetActive(Level.BestLevel < _item.freeUnlockLevel || _item.InCd);
        priceText.text = _item.price.ToString();
    }

    public void GetButtonClick()
    {
        if(_item.FreeForVideoNow && Level.BestLevel >= _item.freeUnlockLevel)
        {
            AdManager.GetInstance().ShowVideo("Open Chest:" + ChestType.King, () =>
            {
                // The free count only rises inside the video callback, so no claim is recorded
                // unless the callback runs.
                _item.FreeTimesToday += 1;
                DialogManager.share.OpenChest(ChestType.King);
            });
            return;
        }

        if(ItemManager.Gems < _item.price)
        {
            print("buy chest \"" + _item.type + "\" not enough gems!");
            return;
        }

        ItemManager.Gems -= _item.price;
        TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Gem.ToString(), "Buy Chest "+ChestType.King, _item.price);
        DialogManager.share.OpenChest(ChestType.King);

        print("buy chest:" + _item.type + " success!");
    }
}
