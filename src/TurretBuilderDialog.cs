using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog for raising the Builder's level, the level new turrets are bought at.
/// </summary>
public class TurretBuilderDialog : DialogBase
{
    public Text infoText;
    public Button upgradeButton;
    public Button closeButton;

    void Awake()
    {
        base.Awake();
        upgradeButton.onClick.AddListener(UpgradeBtnClick);
        closeButton.onClick.AddListener(Close);
    }

    void OnEnable()
    {
        base.OnEnable();
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        var builder = ItemManager.Builder;
        infoText.text = "建造等级：" + builder.Lv + (builder.IsMax ? "\n已满级"
            : "\n卡片：" + builder.Amount + "/" + builder.upgradeCards + "\n升级费用：" + builder.upgradeCosts);
        upgradeButton.interactable = builder.CanUpgrade;
    }

    private void UpgradeBtnClick()
    {
        // Same order as TurretLocationDialog's upgrade of Location.
        ItemManager.Builder.Lv++;
        ItemManager.Builder.Amount -= ItemManager.Builder.upgradeCards;
        ItemManager.Units -= ItemManager.Builder.upgradeCosts;
        GuideManager.inst.FinishGuide(6);
        UpdateInfo();
    }
}
