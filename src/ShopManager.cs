/*
 * Scene-wide singleton that holds shop items by type; HasFree reports whether any of them, or any
 * chest in ItemManager, can be claimed for a video right now.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class ShopManager : SerializedMonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it is null before that.
	/// </summary>
	public static ShopManager share;
	public Dictionary<StoreItemType, List<StoreItemData>> storeDatas = new Dictionary<StoreItemType, List<StoreItemData>>();
    private void Awake()
    {
	    share = this;
    }

    public bool HasFree()
    {
	    foreach(var data in storeDatas)
	    {
		    foreach (var item in data.Value)
		    {
			    if (item.FreeForVideoNow)
				    return true;
		    }
	    }

	    foreach (var pair in ItemManager.inst.Chests)
	    {
		    if (pair.Value.FreeForVideoNow)
				return true;
	    }
	    return false;
    }
    
}
