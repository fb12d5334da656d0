/*
 * Builds the turret catalogue once in Awake and refreshes it every frame. For each index i of
 * cardContainers, the turrets that ItemManager lists under TurretType i are instantiated from
 * cardPrefab into that container. Each card's item, button and label are stored in _cards. Update
 * then rewrites every card's interactable state and label from its item, so level, card and unlock
 * changes made elsewhere show without explicit refresh calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turret cards, one per TurretItem, under cardContainers[i] for TurretType i; the builder and
/// location entries open their dialogs.
/// </summary>
public class TurretPanel : DialogBase
{
    public static TurretPanel inst;
    public TurretCardContainer[] cardContainers;
    public GameObject cardPrefab;
    public Transform builder;
    public Button location;
    public TurretInfoDialog infoDialog;
    public TurretBuilderDialog builderDialog;
    public TurretLocationDialog locationDialog;
    public Button closeButton;

    private List<(TurretItem item, Button button, Text text)> _cards = new List<(TurretItem, Button, Text)>();

    void Awake()
    {
        base.Awake();
        inst = this;
        for (var i = 0; i < cardContainers.Length; i++)
        {
            // The index is cast to TurretType, so the container order must match the enum's
            // values.
            foreach (var item in ItemManager.inst.Turrets[(TurretType) i])
            {
                var card = Instantiate(cardPrefab, cardContainers[i].cardParent);
                card.name = "Card_" + item.id;
                card.GetComponent<Image>().sprite = item.icon;
                var button = card.GetComponent<Button>();
                // Each iteration's item is captured separately, so every card opens the dialog for
                // its own turret.
                button.onClick.AddListener(() =>
                {
                    infoDialog.Show(item);
                    GuideManager.inst.Guide();
                });
                _cards.Add((item, button, card.GetComponentInChildren<Text>()));
            }
        }
        builder.GetComponent<Button>().onClick.AddListener(() =>
        {
            builderDialog.gameObject.SetActive(true);
            GuideManager.inst.Guide();
        });
        location.onClick.AddListener(() => locationDialog.gameObject.SetActive(true));
        // Wired here, alongside the panel's other dialog buttons.
        locationDialog.upgradeButton.onClick.AddListener(locationDialog.UpgradeBtnClick);
        closeButton.onClick.AddListener(Close);
    }

    void Update()
    {
        foreach (var card in _cards)
        {
            card.button.interactable = card.item.Unlocked;
            card.text.text = card.item.displayName + "\n" + (card.item.Unlocked
                ? "Lv." + card.item.Lv + " " + card.item.Amount + "/" + card.item.profile.UpgradeCards
                : "未解锁");
        }
    }
}

[Serializable]
public class TurretCardContainer
{
    public Transform cardParent;
}
