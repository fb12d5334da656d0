using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One bag entry: a tech at one level with the count not yet equipped; dragged onto a TechBagSlot
/// to equip it.
/// </summary>
public class Technology : MonoBehaviour
{
    public Image techIcon;
    public Text lvText;
    public Text countText;

    public TechItem ItemData { get; private set; }
    public int Lv { get; private set; }

    private GameObject _dragIcon;

    public void Init(TechItem item, int lv, int count)
    {
        ItemData = item;
        Lv = lv;

        techIcon.sprite = item.icon;
        lvText.text = "Lv." + lv;
        countText.text = "x" + count;
    }

    //-------------------------- 拖拽 ----------------------------------//

    public void OnBeginDrag(BaseEventData eventData)
    {
        var canvas = Utils.FindInParents<Canvas>(gameObject);

        if(canvas == null)
        {
            return;
        }

        // An icon follows the pointer while the entry stays in the bag.
        _dragIcon = new GameObject("DraggingIcon");

        _dragIcon.transform.SetParent(canvas.transform, false);
        _dragIcon.transform.SetAsLastSibling();

        var image = _dragIcon.AddComponent<Image>();
        image.sprite = techIcon.sprite;
        image.SetNativeSize();
        // The icon must not catch the raycast, or it would hide the slot under the pointer.
        _dragIcon.AddComponent<CanvasGroup>().blocksRaycasts = false;

        SetDraggedPosition(eventData as PointerEventData);
    }

    public void OnDrag(BaseEventData data)
    {
        if(_dragIcon != null)
        {
            SetDraggedPosition(data as PointerEventData);
        }
    }

    public void OnDragEnd(BaseEventData data)
    {
        if(_dragIcon != null)
        {
            Destroy(_dragIcon);
            _dragIcon = null;
        }
    }

    private void SetDraggedPosition(PointerEventData eventData)
    {
        RectTransform rt = _dragIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        if(RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rt.position = globalMousePos;
        }
    }
}
