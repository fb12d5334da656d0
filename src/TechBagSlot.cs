/*
 * One equip slot of a tech group on the current tech page. Its state is read from TechManager's
 * current page on each access, so it follows page switches, and Refresh redraws it on enable, on
 * page change and on page data updates. A slot unlocks by stage or with gems; unlocked slots
 * accept techs dragged from the bag and can be dragged back to it to unequip.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TechBagSlot : MonoBehaviour
{
    public TechGroup group;
    public int index;

    public GameObject highlightIcon;
    public Image techIcon;

    public Text unlockStageText;
    public GameObject unlockGemImage;

    public GameObject labels;
    public Text techNameText;
    public Text propertyNameText;
    public Text propertyValueText;

    /// <summary>
    /// Example: unlockStage 10 with BestLevel 10 counts as unlocked even when the saved flag is
    /// false.
    /// </summary>
    public bool Unlocked => SlotData.isUnlocked || !(Level.BestLevel < SlotSetting.unlockStage);
    /// <summary>
    /// Checks the previous slot's saved flag, not its Unlocked state, so a previous slot opened
    /// only by stage does not enable gem unlocking here.
    /// </summary>
    public bool CanUnlockByGem => !Unlocked && (index == 0 || PageData.techSlotsDic[group][index - 1].isUnlocked);

    /// <summary>
    /// After RemoveTech the id is empty, and the labels and icon hide when this lookup gives no
    /// item.
    /// </summary>
    public TechItem ItemData => ItemManager.GetTechItem(group, SlotData.techId);

    private TechSlotSetting SlotSetting => TechManager.inst.GetTechSlotSetting(group, index);

    private TechPageData PageData => TechManager.inst.CurrentPageData;

    private TechSlotData SlotData => PageData.techSlotsDic[group][index];

    // ------------------- 拖拽 ------------------- 

    private GameObject _dragIcon;
    /// <summary>
    /// Refresh is skipped until Init supplies group and index, since OnEnable runs first on
    /// instantiation.
    /// </summary>
    private bool _init;

    private void OnEnable()
    {
        TechManager.CurrentPageChangedEvent += OnCurrentPageChanged;
        TechManager.PageDataUpdateEvent += OnPageDataUpdate;

        Refresh();
    }

    private void OnDisable()
    {
        TechManager.CurrentPageChangedEvent -= OnCurrentPageChanged;
        TechManager.PageDataUpdateEvent -= OnPageDataUpdate;
    }

    private void OnCurrentPageChanged()
    {
        Refresh();
    }

    private void OnPageDataUpdate(TechPageData data)
    {
        Refresh();
    }

    public void Init(TechGroup g, TechSlotSetting setting)
    {
        _init = true;

        group = g;
        index = setting.index;

        Refresh();
    }

    public void Refresh()
    {
        if(!_init)
        {
            return;
        }

        labels.SetActive(ItemData != null);

        if(ItemData)
        {
            techIcon.sprite = ItemData.icon;
            techNameText.text = ItemData.displayName;
            propertyNameText.text = ItemData.description;
        }
        techIcon.gameObject.SetActive(Unlocked && ItemData);

        // A locked slot shows either its stage requirement or the gem option, never both.
        unlockStageText.gameObject.SetActive(!Unlocked && !CanUnlockByGem);
        unlockStageText.text = SlotSetting.unlockStage + "关解锁";

        unlockGemImage.SetActive(CanUnlockByGem);
    }

    public void Click()
    {
        // Returns without change when gems fall short, e.g. 40 gems against unlockGems 50.
        if(!CanUnlockByGem || ItemManager.Gems < SlotSetting.unlockGems)
        {
            return;
        }

        ItemManager.Gems -= SlotSetting.unlockGems;
        SlotData.isUnlocked = true;
        PageData.Flush();
    }

    //脱下装备
    public void RemoveTech()
    {
        // Clearing the id returns the tech to the bag's count, since bag totals subtract only the
        // slots that hold it.
        SlotData.techId = "";
        SlotData.techLv = 0;

        PageData.Flush();
    }

    //-------------------------- 拖拽 ----------------------------------//

    public void OnDrop(BaseEventData data)
    {
        if(!Unlocked)
        {
            return;
        }

        var tech = GetDropTech(data as PointerEventData);

        if(tech != null)
        {
            // Ends the bag icon's drag before the slot is overwritten; any tech already here is
            // replaced and no longer counts as equipped.
            tech.OnDragEnd(data);
            SlotData.techId = tech.ItemData.id;
            SlotData.techLv = tech.Lv;
            PageData.Flush(); //刷新界面
        }

        highlightIcon.SetActive(false);
    }

    public void OnPointerEnter(BaseEventData data)
    {
        if(!Unlocked)
        {
            return;
        }

        if(GetDropTech(data as PointerEventData) == null)
        {
            return;
        }

        highlightIcon.SetActive(true);
    }

    public void OnPointerExit(BaseEventData data)
    {
        highlightIcon.SetActive(false);
    }

    private Technology GetDropTech(PointerEventData data)
    {
        var droppedObject = data.pointerDrag;
        if(droppedObject == null)
        {
            return null;
        }

        return droppedObject.GetComponentInParent<Technology>();
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
        // Only unlocked slots holding a tech start a drag, so otherwise OnDrag and OnDragEnd do
        // nothing.
        if(!Unlocked || ItemData == null)
        {
            return;
        }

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
        // We have released the mouse button, so delete the helper icon.
        if(_dragIcon != null)
        {
            Destroy(_dragIcon);
            // Clearing the field stops a later OnDrag from moving the destroyed icon.
            _dragIcon = null;
        }
    }
}
