/*
 * Shows an offline coin amount; the claim button adds that amount to the player's coins and closes
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfflineDialog : DialogBase
{
    public Text coinsText;
    public Button claimButton;
    private int _coins;

    void Awake()
    {
        base.Awake();
        claimButton.onClick.AddListener(() =>
        {
            ItemManager.Coins += _coins;
            CloseDialog();
        });
    }

    public void Show(int coins)
    {
        // Kept for the claim listener, which adds the amount from the latest Show.
        _coins = coins;
        coinsText.text = coins.ToString();
        gameObject.SetActive(true);
    }
}
