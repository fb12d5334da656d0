/*
 * Dialog showing the merge-area upgrade state held in ItemManager.Location: level, description,
 * card progress, unit cost and an upgrade button. UpdateCard refreshes it on enable and after each
 * upgrade.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretLocationDialog : DialogBase
{
    public Text currentLvText;
    public Text descriptionText;
    public GameObject costsParent;
    public Text cardAmountText;
    public Text upgradeCostText;
    public Button upgradeButton;
    public Text buttonText;

    private void OnEnable()
    {
        base.OnEnable();
        UpdateCard() ;
    }

    private void UpdateCard()
    {
        // The displayed count is Lv plus 7, so level 0 shows 7 positions.
        currentLvText.text = "当前合成区域位置数：" + (ItemManager.Location.Lv + 7);
        if (descriptionText != null)
            descriptionText.text = ItemManager.Location.description;
        if (costsParent != null)
            costsParent.SetActive(!ItemManager.Location.IsMax);
        if (cardAmountText != null)
            cardAmountText.text = ItemManager.Location.Amount + "/" + ItemManager.Location.upgradeCards;
        if (upgradeCostText != null)
        {
            // The cost turns red when the player's Units are below the upgrade cost.
            upgradeCostText.color = ItemManager.Units < ItemManager.Location.upgradeCosts ? Color.red : Color.white;
            upgradeCostText.text = ItemManager.Location.upgradeCosts.ToString();
        }
        if (upgradeButton != null)
            upgradeButton.interactable = ItemManager.Location.CanUpgrade;
        if (buttonText != null)
            buttonText.text = ItemManager.Location.IsMax ? "已满级" : (ItemManager.Location.CanUpgrade ? "提升等级" : "材料不足");
    }

    public void CloseBtnClick()
    {
        CloseDialog();
    }

    /// <summary>
    /// Clicks are gated only by upgradeButton.interactable from UpdateCard; the cards and cost
    /// subtracted are read after Lv has been raised.
    /// </summary>
    public void UpgradeBtnClick()
    {
        ItemManager.Location.Lv++;
        ItemManager.Location.Amount -= ItemManager.Location.upgradeCards;
        ItemManager.Units -= ItemManager.Location.upgradeCosts;
        UpdateCard();
    }
}
