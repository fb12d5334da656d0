/*
 * Panel announcing a newly unlocked turret. Init shows the turret's icon; on confirm the panel
 * fades, its icon shrinks and flies toward the turret button, and then the panel hides and
 * ChestManager moves on to the next new turret. OnEnable resets the icon to its starting pose.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UnlockNewTurretPanel : DialogBase
{
    public CanvasGroup group;
    public Image turretImage;
    public Button confirmButton;

    void OnEnable()
    {
        base.OnEnable();
        group.alpha = 1;
        turretImage.transform.localScale = Vector3.one;
        // The icon starts 70 units above the panel centre.
        turretImage.transform.localPosition = new Vector3(0,70);
        confirmButton.interactable = true;
    }

    private void Start()
    {
        confirmButton.onClick.AddListener(Click);
    }

    public void Init(string turretId)
    {
        var item = ItemManager.GetTurretItem(turretId);
        turretImage.sprite = item.icon;
    }

    public void Click()
    {
        SoundManager.PlayButton();
        group.alpha = 0;
        confirmButton.interactable = false;
        // Targets the turret button's world position from UIController.share.
        Vector3 pos = UIController.share.turretBtn.transform.position;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
        Vector2 screenPoint = new Vector2(screenPos.x, screenPos.y);
        Vector2 localPos;
        // Unlike the slot panel, this converts into the panel's own rect, which is the space the
        // icon's local move uses.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, screenPoint, DialogManager.share.dialogCamera, out localPos);
        // SetUpdate(true) keeps both tweens running on unscaled time.
        turretImage.transform.DOScale(0.1f, 0.5f).SetUpdate(true).SetAutoKill();
        turretImage.transform.DOLocalMove(localPos, 0.5f).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
            // Hides this panel before asking for the next new turret.
            ChestManager.inst.NextNewTurret();
        }).SetAutoKill();
    }
}
