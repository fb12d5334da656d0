/*
 * Drives one chest card in the store for the chest type chosen in the inspector. Start fetches
 * that chest from ItemManager and fills the name and description once. Update then refreshes each
 * assigned widget every frame from the chest's price, video, cooldown and sold-out state, skipping
 * any widget left unassigned. GetButtonClick grants the chest in one of three ways: the first ever
 * claim of a video chest, a rewarded video while FreeForVideoNow holds, or a gem payment.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreChest : MonoBehaviour
{
    public ChestType type;
    public Image chestImage;
    public Text nameText;
    public Text descText;
    public GameObject pricePanel;
    public Text priceText;
    public GameObject videoPanel;
    public Text freeRemainingText;
    public GameObject cdPanel;
    public Text cdText;
    public GameObject soldOutPanel;
    public Button getButton;
    public GameObject freeLevelText;
    
    private ChestItem _item;

    /// <summary>
    /// Stored per chest type and defaulting to true, so the first-claim branch in GetButtonClick
    /// runs only once per type.
    /// </summary>
    bool FirstToGet {
        get{
            return SaveData.Load("FirstToGet_" + type, true);
        }
        set{
            SaveData.Save("FirstToGet_" + type, value);
        }
    }
  
    void Start()
    {
        _item = ItemManager.inst.Chests[type];
        if (nameText != null)
        {
            nameText.text = _item.name;
        }

        if (descText != null)
        {
            descText.text = _item.description;
        }
    }

    void Update()
    {
        InitWithItem();
    }

    public void InitWithItem()
    {
        if (_item == null)
            return;
        
        if (priceText != null)
        {
            priceText.text = _item.price.ToString();
        }

        if (videoPanel != null)
        {
            videoPanel.SetActive(_item.FreeForVideoNow);
        }

        if (freeRemainingText != null)
        {
            freeRemainingText.gameObject.SetActive(!_item.SoldOut);
            freeRemainingText.text = "今日剩余次数" + _item.RemainingFreeTimes;
        }

        if (soldOutPanel != null)
        {
            soldOutPanel.SetActive(_item.SoldOut);
        }

        if (getButton != null)
        {
            getButton.interactable = !_item.SoldOut && !_item.InCd;
        }

        if (freeLevelText != null)
        {
            freeLevelText.SetActive(_item.freeUnlockLevel > Level.BestLevel);
        }

        if (pricePanel != null)
        {
            // Shows only for a priced chest whose video offer is off or still locked; e.g. price
            // 50, FreeForVideoNow true, freeUnlockLevel 3 and BestLevel 5 hide it.
            pricePanel.SetActive(_item.price > 0 && (!_item.FreeForVideoNow || _item.freeUnlockLevel > Level.BestLevel));
        }

        if (cdPanel != null)
        {
            cdPanel.SetActive(_item.FreeLeftTime > 0 && !_item.SoldOut && !(_item.freeUnlockLevel > Level.BestLevel));
        }

        if (cdText != null)
        {
            cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        }
        
    }

    public void GetButtonClick()
    {
        // The first claim opens the chest directly, with no video and no increase to
        // FreeTimesToday, and finishes guide 5.
        if (_item.freeForVideo && FirstToGet)
        {
            FirstToGet = false;
            GuideManager.inst.FinishGuide(5);
            DialogManager.share.OpenChest(type);
            return;
        }
        if (_item.FreeForVideoNow)
        {
            // The free-use count rises and the chest opens only inside the callback handed to
            // ShowVideo.
            AdManager.GetInstance().ShowVideo("Open Chest:" + type.ToString(), delegate
            {
                _item.FreeTimesToday += 1;
                DialogManager.share.OpenChest(type);
            });
        }
        else
        {
            // A shortfall only logs and returns with gems untouched; otherwise gems are deducted
            // before the spend is tracked and the chest is opened.
            if (ItemManager.Gems < _item.price)
            {
                print("buy chest \"" + _item.type + "\" not enough gems!");
                return;
            }
            ItemManager.Gems -= _item.price;
            TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Gem.ToString(),
                "Buy Chest " + type, _item.price);
            DialogManager.share.OpenChest(type);
            print("buy chest:" + _item.type + " success!");
        }
    }
}
