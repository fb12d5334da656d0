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
        // An icon follows the pointer while the entry stays in the bag.
        _dragIcon = Utils.CreateDragIcon(gameObject, techIcon.sprite, eventData as PointerEventData);
    }

    public void OnDrag(BaseEventData data)
    {
        if(_dragIcon != null)
        {
            Utils.MoveDragIcon(_dragIcon, data as PointerEventData);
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
}
