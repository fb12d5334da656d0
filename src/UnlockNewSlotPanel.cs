/*
 * Panel announcing a newly unlocked turret slot. Init stores the slot; on confirm the panel fades,
 * its image shrinks and flies to the slot's on-screen position, and then the panel hides and asks
 * the slot to recheck its status. OnEnable resets the visuals that the previous Click changed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UnlockNewSlotPanel : DialogBase
{
    public CanvasGroup group;
    public Transform slotImage;
    public Button confirmButton;
    TurretSlot _slot;

    void OnEnable()
    {
        base.OnEnable();
        group.alpha = 1;
        slotImage.localScale = Vector3.one;
        slotImage.localPosition = Vector3.zero;
        confirmButton.interactable = true;
    }

    private void Start()
    {
        confirmButton.onClick.AddListener(Click);
    }

    public void Init(TurretSlot slot)
    {
        _slot = slot;
    }

    public void Click()
    {
        SoundManager.PlayButton();
        group.alpha = 0;
        confirmButton.interactable = false;
        if (_slot)
        {
            Vector3 pos = _slot.transform.position;
            Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
            Vector2 screenPoint = new Vector2(screenPos.x, screenPos.y);
            Vector2 localPos;
            // Projects the slot's world position to the screen with the main camera, then into the
            // parent rect's local space through the dialog camera, so the image can fly to where
            // the slot appears.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, screenPoint, DialogManager.share.dialogCamera, out localPos);
            // SetUpdate(true) makes both tweens run on unscaled time, so they still play when
            // Time.timeScale is changed.
            slotImage.DOScale(0.1f, 0.5f).SetUpdate(true).SetAutoKill();
            slotImage.DOLocalMove(localPos, 0.5f).SetUpdate(true).OnComplete(() =>
            {
                // Hides the panel before CheckStatus runs, once the move has finished.
                gameObject.SetActive(false);
                _slot.CheckStatus();
            }).SetAutoKill();
        }
        else
            gameObject.SetActive(false);
    }
}
