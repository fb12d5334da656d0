/*
 * Hosts one TechBag per tech group, creating each on first selection and keeping it in _bags, and
 * routes group and level toggle changes to them. _currentBag is the bag that level filters apply
 * to.
 */
using Sirenix.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class TechBagPanel : SerializedMonoBehaviour
{
    public Dictionary<TechGroup, Toggle> groupToggles = new Dictionary<TechGroup, Toggle>();
    public ToggleGroup techGroupToggleGroup;
    public ToggleGroup lvToggleGroup;
    public GameObject techBagPrefab;
    public Transform bagParent;

    Dictionary<TechGroup, TechBag> _bags = new Dictionary<TechGroup, TechBag>();

    TechBag _currentBag;

    private void FilterGroup(TechGroup group)
    {
        if(!_bags.ContainsKey(group))
        {
            var go = Instantiate(techBagPrefab);
            go.transform.SetParent(bagParent);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            var bag = go.GetComponent<TechBag>();

            bag.Init(group);
            _bags.Add(group, bag);
        }

        // Opening a group clears its level filter and turns all level toggles off.
        _bags[group].gameObject.SetActive(true);
        _currentBag = _bags[group];
        _currentBag.FilterTech();
        lvToggleGroup.SetAllTogglesOff();
    }

    public void ShowBag(TechGroup group)
    {
        gameObject.SetActive(true);
        // Clearing the group toggles before setting one leaves only the requested group selected.
        techGroupToggleGroup.SetAllTogglesOff();
        groupToggles[group].isOn = true;
        FilterGroup(group);
    }

    public void OnGroupToggleValueChanged(bool isOn, TechGroup group)
    {
        if(isOn)
        {
            SoundManager.PlayButton();
            FilterGroup(group);
        }
        else
        {
            _bags[group].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Off events are ignored, so only the toggle being switched on changes the filter; the level
    /// toggles cleared in FilterGroup therefore leave the reset filter as it is.
    /// </summary>
    public void OnTechLvValueChanged(bool isOn, int lv)
    {
        if(_currentBag == null)
        {
            return;
        }

        if(isOn)
        {
            SoundManager.PlayButton();
            _currentBag.FilterTech(lv);
        }
    }
}
