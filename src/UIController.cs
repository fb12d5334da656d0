/*
 * Connects the level screen to the game. Awake publishes the instance through share and hooks the
 * buy, auto-buy, auto-merge, turret and shop buttons to GameManager, the two panels and
 * GuideManager. Update then rewrites the coin and cost figures and the free mark every frame.
 * StartLevel and LevelOver show the level number, or the win or loss text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level screen's buttons and figures; the guides point at its canvases and buttons.
/// </summary>
public class UIController : MonoBehaviour
{
    public static UIController share;
    public Canvas mainCanvas;
    public Canvas dialogCanvas;
    public Button buyBtn;
    public Button turretBtn;
    public Button shopBtn;
    public Button autoMergeBtn;
    public Button autoBuyBtn;
    public GameObject freeMark;
    public Text coinsText;
    public Text costText;
    public Text levelText;
    public Text resultText;
    public ShopPanel shopPanel;
    public TurretPanel turretPanel;

    void Awake()
    {
        // Set on each Awake, so the last instance to wake is the one other scripts reach.
        share = this;
        buyBtn.onClick.AddListener(() => GameManager.share.BuyTurret());
        autoBuyBtn.onClick.AddListener(() => GameManager.share.StartAutoBuy());
        autoMergeBtn.onClick.AddListener(() =>
        {
            GameManager.share.StartAutoMerge();
            GuideManager.inst.FinishGuide(7);
        });
        turretBtn.onClick.AddListener(() =>
        {
            turretPanel.gameObject.SetActive(true);
            GuideManager.inst.Guide();
        });
        shopBtn.onClick.AddListener(() =>
        {
            shopPanel.gameObject.SetActive(true);
            GuideManager.inst.Guide();
        });
    }

    /// <summary>
    /// Figures are set every frame rather than on change, so ItemManager, Level and ShopManager
    /// need not report their changes here.
    /// </summary>
    void Update()
    {
        coinsText.text = ItemManager.Coins.ToString();
        costText.text = Level.BuyTurretCosts.ToString();
        freeMark.SetActive(ShopManager.share.HasFree());
    }

    public void StartLevel()
    {
        levelText.text = "第" + Level.CurrentLevel + "关";
        resultText.gameObject.SetActive(false);
    }

    public void LevelOver(bool win)
    {
        resultText.text = win ? "胜利" : "失败";
        resultText.gameObject.SetActive(true);
    }
}
