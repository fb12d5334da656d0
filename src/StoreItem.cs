/*
 * Store entry UI that binds to a StoreItemData by type and itemId, redraws its panels every frame
 * from that data, and handles the get button. Clicks go in order through a one-time free grant, an
 * ad-gated free grant, then a gem purchase. Both free paths end in GetForFree, which bumps the
 * daily free count and so starts the cooldown. Currency for the Gem, Unit and TechFragment types
 * is credited to ItemManager.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour
{
    public StoreItemType type;
    [ValueDropdown("CustomAdd", IsUniqueList = true, DrawDropdownForListElements = false, ExcludeExistingValuesInList = true)]
    public string itemId;

    public Image chestImage;
    public Text nameText;
    public Text amountText;

    public GameObject pricePanel;
    public Text priceText;

    public GameObject videoPanel;
    public Text freeRemainingText;

    public GameObject cdPanel;
    public Text cdText;

    public GameObject soldOutPanel;
    public Button getButton;

    private StoreItemData _item;

    void Start()
    {
        // Matched on id within the list for this item's type; InitWithItem does nothing while
        // _item is null.
        _item = ShopManager.share.storeDatas[type].Find(x => x.id == itemId);
        if(nameText != null)
        {
            nameText.text = _item.displayName;
        }
        if(amountText != null)
        {
            amountText.text = "X" + _item.amount;
        }
    }

    /// <summary>
    /// Refreshing every frame keeps the cooldown countdown and the panel states current as time
    /// passes.
    /// </summary>
    void Update()
    {
        InitWithItem();
    }

    public void InitWithItem()
    {
        if(_item == null)
        {
            return;
        }

        if(cdPanel != null)
        {
            cdPanel.SetActive(_item.FreeLeftTime > 0 && !_item.SoldOut);
        }

        if(cdText != null)
        {
            cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);

        }

        // Price shows for paid items except while a free video claim is open; e.g. price 50 with
        // FreeForVideoNow true shows only the video panel.
        if(pricePanel != null)
        {
            pricePanel.SetActive(_item.price > 0 && !_item.FreeForVideoNow);
        }

        if(priceText != null)
        {
            priceText.text = _item.price.ToString();
        }

        if(videoPanel != null)
        {
            videoPanel.SetActive(_item.FreeForVideoNow);
        }

        if(freeRemainingText != null)
        {
            freeRemainingText.gameObject.SetActive(!_item.SoldOut);
            freeRemainingText.text = "今日剩余次数" + _item.RemainingFreeTimes;
        }

        if(soldOutPanel != null)
        {
            soldOutPanel.SetActive(_item.SoldOut);
        }

        if(getButton != null)
        {
            // InCd and SoldOut only hold for items with price 0, so paid items stay clickable.
            getButton.interactable = !_item.SoldOut && !_item.InCd;
        }
    }

    /// <summary>
    /// Odin dropdown source for itemId: the ids of StoreItemData objects of the same type present
    /// in the loaded scene.
    /// </summary>
    IEnumerable CustomAdd()
    {
        return FindObjectsOfType<StoreItemData>()
           .Where(x => x.type == type)
           .Select(x => new ValueDropdownItem(x.id, x.id));
    }

    /// <summary>
    /// Incrementing FreeTimesToday also stamps LastDateTime, so the free-claim cooldown starts
    /// here. Types other than the three listed credit nothing but are still reported to tracking.
    /// </summary>
    public void GetForFree()
    {
        _item.FreeTimesToday += 1;
        switch(type)
        {
            case StoreItemType.Gem:
                ItemManager.Gems += _item.amount;
                break;
            case StoreItemType.Unit:
                ItemManager.Units += _item.amount;
                break;
            case StoreItemType.TechFragment:
                ItemManager.TechFragments += _item.amount;
                break;
        }

        TrackingManager.GetInstance().GetCurrency(type.ToString(), "Free For Video", _item.amount);
    }

    /// <summary>
    /// Saved per itemId with true as the default, so each free-for-video item gets one grant
    /// without an ad.
    /// </summary>
    private bool FirstToGet
    {
        get
        {
            return SaveData.Load("FirstToGet_" + itemId, true);
        }
        set
        {
            SaveData.Save("FirstToGet_" + itemId, value);
        }
    }

    public void GetButtonClick()
    {
        // This first grant skips the FreeForVideoNow check, so it works even during cooldown or
        // past the daily cap, and it then hands control to the guide.
        if (_item.freeForVideo && FirstToGet)
        {
            FirstToGet = false;
            GetForFree();
            GuideManager.inst.Guide();
            return;
        }

        if(_item.FreeForVideoNow)
        {
            // GetForFree is passed as the ad's callback rather than called here.
            AdManager.GetInstance().ShowVideo("FreeGems", GetForFree);
            return;
        }

        // Example: 50 gems against a price of 80 logs a message and returns without spending.
        if(ItemManager.Gems < _item.price)
        {
            print("buy item \"" + _item.type + "\" not enough gems!");
            return;
        }

        // For a Gem-type item the price is taken first and the amount added after, so the net
        // change is amount minus price.
        ItemManager.Gems -= _item.price;
        TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Gem.ToString(), "Buy items "+type,_item.price);
        switch(type)
        {
            case StoreItemType.Gem:
                ItemManager.Gems += _item.amount;
                break;
            case StoreItemType.Unit:
                ItemManager.Units += _item.amount;
                break;
            case StoreItemType.TechFragment:
                ItemManager.TechFragments += _item.amount;
                break;
        }
        TrackingManager.GetInstance().GetCurrency(type.ToString(), "Get from store", _item.amount);
    }
}
