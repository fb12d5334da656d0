/*
 * One bag of tech items for a single group. Init builds the group's slot objects and marks the bag
 * ready. RefreshBag then rebuilds the item icons from owned counts minus those equipped on the
 * current page, and reruns whenever the page data update event fires while the bag is enabled.
 * Dropping an equipped slot's tech onto the bag unequips it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TechBag : MonoBehaviour
{
    public TechGroup group;

    public GameObject slotPrefab;
    public GameObject techPrefab;

    public Transform slotParent;
    public Transform techParent;

    public GameObject highlight;

    private int _lv;
    private bool _init;

    private void OnEnable()
    {
        TechManager.PageDataUpdateEvent += OnPageDataUpdate;

        // Does nothing until Init has run, since OnEnable already fires when the bag is
        // instantiated, before its group is set.
        RefreshBag();
    }

    private void OnDisable()
    {
        TechManager.PageDataUpdateEvent -= OnPageDataUpdate;
    }

    private void OnPageDataUpdate(TechPageData data)
    {
        RefreshBag();
    }

    void Start()
    {
        // A zero sizeDelta sizes the rect to its anchors.
        GetComponent<RectTransform>().sizeDelta = Vector2.zero;
    }

    public void Init(TechGroup g)
    {
        _init = true;
        group = g;

        // One slot object is created per setting; a group with no slot group entry gets none.
        var slotGroup = TechManager.inst.slotGroups.Find(x => x.group == group);

        if(slotGroup != null)
        {
            foreach(TechSlotSetting setting in slotGroup.slotSettings)
            {
                var go = Instantiate(slotPrefab);
                go.transform.SetParent(slotParent);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;

                go.GetComponent<TechBagSlot>().Init(group, setting);
            }
        }

        RefreshBag();
    }

    private void RefreshBag()
    {
        if(!_init)
        {
            return;
        }

        //清空背包
        for(int i = 0; i < techParent.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so the children stay in place and the
            // index walk visits each one.
            Destroy(techParent.GetChild(i).gameObject);
        }

        List<TechItem> items = ItemManager.inst.Techs[group];

        //填充背包
        for(int lv = 1; lv <= 5; lv++)
        {
            foreach(var data in items)
            {
                // Example: 3 owned at level 2 with 1 equipped leaves one icon carrying a count of
                // 2; a fully equipped entry gets no icon.
                int totalNum = data[lv];
                int equipedNum = GetEquippedTechNum(data.id, lv);

                int leftNum = totalNum - equipedNum;
                if(leftNum > 0)
                {
                    var go = Instantiate(techPrefab);
                    go.transform.SetParent(techParent);
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;

                    go.GetComponent<Technology>().Init(data, lv, leftNum);
                }
            }
        }

        // Reapplies the level filter chosen before the rebuild.
        FilterTech(_lv);
    }

    private int GetEquippedTechNum(string techId, int lv)
    {
        int num = 0;
        // Counts the slots of this group on the current page that hold the same id at the same
        // level.
        foreach(TechSlotData sd in TechManager.inst.CurrentPageData.techSlotsDic[group])
        {
            if(sd.techId == techId && sd.techLv == lv)
            {
                ++num;
            }
        }

        return num;
    }

    public void FilterTech(int lv = 0)
    {
        _lv = lv;
        for(int i = 0; i < techParent.childCount; i++)
        {
            var child = techParent.GetChild(i);
            // Level 0 shows every icon.
            child.gameObject.SetActive(lv == 0 || child.GetComponent<Technology>().Lv == lv);
        }
    }

    //-------------------------- 拖拽 ----------------------------------//

    public void OnDrop(BaseEventData data)
    {
        var slot = GetDrop(data as PointerEventData);
        // Only drags that started from a slot holding a tech unequip anything.
        if(slot != null && slot.ItemData)
        {
            slot.RemoveTech();
        }
        highlight.SetActive(false);
    }

    public void OnPointerEnter(BaseEventData data)
    {
        var slot = GetDrop(data as PointerEventData);
        if(slot == null || slot.ItemData == null)
        {
            return;
        }

        highlight.SetActive(true);
    }

    public void OnPointerExit(BaseEventData data)
    {
        highlight.SetActive(false);
    }

    private TechBagSlot GetDrop(PointerEventData data)
    {
        var originalObject = data.pointerDrag;
        if(originalObject == null)
        {
            return null;
        }

        // pointerDrag is the object the drag started on; a slot on it or above it marks a drag
        // from an equipped slot.
        return originalObject.GetComponentInParent<TechBagSlot>();
    }
}
