/*
 * Drives the tutorial overlay: an Image that can be made transparent, a text dialog placed above a
 * target, and a pointer (touchTip) that GuideManager places or animates. ShowTip stores the text
 * that DialogPopIn later types out before PopOutDialog slides the dialog away.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GuideMask : MonoBehaviour
{
    public Transform guideDialog;
    public Text guideText;
    public Transform touchTip;
    Image _image;
    private Color originalColor;
    private void Awake()
    {
        _image = GetComponent<Image>();
        // Kept so FadeOut and FadeIn change only the alpha.
        originalColor = _image.color;
    }

    private void OnDisable()
    {
        // Hides the pointer and cancels a pending pop-out whenever the overlay is disabled.
        touchTip.gameObject.SetActive(false);
        StopAllCoroutines();
    }

    public void ShowTip(string text, Vector3 worldPos)
    {
        // Null or empty text hides the dialog and keeps the previous _content.
        if (string.IsNullOrEmpty(text))
        {
            ShowDialog(false);
            return;
        }
        ShowDialog(true);
        guideText.text = text;
        _content = text;
        // The dialog is placed in the mask's local space, 30 units above the target.
        Vector3 button_pos = transform.InverseTransformPoint(worldPos);
        button_pos.y = button_pos.y + 30;
        guideDialog.transform.localPosition = button_pos;
    }
    public void FadeOut()
    {
        Color col = originalColor;
        col.a = 0;
        _image.color = col;
    }
    public void FadeIn()
    {
        _image.color = originalColor;
    }

    public void ShowDialog(bool isShow)
    {
        guideDialog.gameObject.SetActive(isShow);
    }

    string _content = "";
    public void GuideClick(Transform target)
    {
        // Stops a merge or placing sweep, so the pointer stays on the target.
        touchTip.DOKill();
        touchTip.gameObject.SetActive(true);
        touchTip.localPosition = transform.InverseTransformPoint(target.position);
    }

    private void PopOutDialog()
    {
        // StartCoroutine cannot run on an inactive object, so the pop-out is skipped then.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        StartCoroutine(WaitDialogPopOut());
    }
    private IEnumerator WaitDialogPopOut()
    {
        // WaitForSeconds uses scaled time, so this wait does not advance while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(2);
        // Slides the dialog up 200 units over half a second, then hides it.
        guideDialog.DOBlendableLocalMoveBy(new Vector3(0, 200, 0), 0.5f).OnComplete(() =>
        {
            guideDialog.gameObject.SetActive(false);
        }).SetAutoKill(true);
    }
    public void DialogPopIn()
    {
        guideText.text = "";
        // Types the stored text over 2 seconds, then starts the pop-out.
        guideText.DOText(_content, 2f).OnComplete(PopOutDialog).SetAutoKill(true);
    }

    public void SetArrow(Vector3 pos)
    {
        touchTip.localPosition = pos;
        touchTip.gameObject.SetActive(true);
    }
    public void HideArrow()
    {
        touchTip.gameObject.SetActive(false);
    }

}
