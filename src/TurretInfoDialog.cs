/*
 * Shows one turret's level, cards, upgrade cost and damage, and lets the player upgrade or select
 * it. Show stores the item and then activates the object, whose OnEnable calls UpdateInfo. So
 * _item must be set before the dialog is enabled. Each button handler changes state and then calls
 * UpdateInfo again to refresh the text and both buttons.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One turret's info: upgrade it with cards and units, or select it for its type.
/// </summary>
public class TurretInfoDialog : DialogBase
{
    public Text infoText;
    public Button upgradeBtn;
    public Button selectBtn;
    public Button closeButton;
    private TurretItem _item;

    void Awake()
    {
        base.Awake();
        upgradeBtn.onClick.AddListener(UpgradeBtnClick);
        selectBtn.onClick.AddListener(SelectBtnClick);
        closeButton.onClick.AddListener(Close);
    }

    void OnEnable()
    {
        base.OnEnable();
        UpdateInfo();
    }

    public void Show(TurretItem item)
    {
        _item = item;
        gameObject.SetActive(true);
    }

    private void UpdateInfo()
    {
        var profile = _item.profile;
        infoText.text = _item.displayName + " Lv." + _item.Lv
                        + "\n卡片：" + _item.Amount + "/" + profile.UpgradeCards
                        + "\n升级费用：" + profile.UpgradeCosts
                        + "\n伤害：" + _item.Property.Damage.value;
        // Upgrading needs the turret unlocked, profile.Upgrade true and enough units; the card
        // count is shown but not checked here.
        upgradeBtn.interactable = _item.Unlocked && profile.Upgrade && ItemManager.Units >= profile.UpgradeCosts;
        selectBtn.interactable = _item.Unlocked && ItemManager.selectedTurrets[_item.type] != _item;
    }

    private void UpgradeBtnClick()
    {
        // The costs are those of the current level, so they are taken before the level rises.
        var profile = _item.profile;
        ItemManager.Units -= profile.UpgradeCosts;
        profile.CardAmount -= profile.UpgradeCards;
        profile.Lv++;
        TrackingManager.GetInstance().LevelUp(_item);
        GuideManager.inst.FinishGuide(4);
        UpdateInfo();
    }

    private void SelectBtnClick()
    {
        // Each type has one selected turret, so this replaces the previous one and turns off this
        // item's select button on refresh.
        ItemManager.selectedTurrets[_item.type] = _item;
        GuideManager.inst.FinishGuide(8);
        UpdateInfo();
    }
}
