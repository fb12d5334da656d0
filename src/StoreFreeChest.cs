/*
 * Drives the store's free chest card, which is bound to ChestType.Free. Start wires the button to
 * GetButtonClick, and Update refreshes the tags, counters and button state each frame. The first
 * ever claim opens the chest with no video but still counts a free use; later claims need a
 * rewarded video while FreeForVideoNow holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreFreeChest : MonoBehaviour
{
	public Button getButton;
	public Text remainingTimesText;
	public Text cdText;
	public GameObject videoTag;
	public GameObject soldOutTag;
	ChestItem _item;
	bool FirstToGet {
		get{
			return SaveData.Load("FirstToGet_" + ChestType.Free, true);
		}
		set{
			SaveData.Save("FirstToGet_" + ChestType.Free, value);
		}
	}
	// Use this for initialization
	void Start ()
	{
		_item = ItemManager.inst.Chests[ChestType.Free];
		getButton.onClick.AddListener(GetButtonClick);
	}
	
	// Update is called once per frame
	void Update () 
	{
		videoTag.transform.parent.gameObject.SetActive(_item.FreeForVideoNow);
		// The video tag stays hidden until the first free claim has been used.
		videoTag.SetActive(!FirstToGet);
		remainingTimesText.text = "今日剩余次数" + _item.RemainingFreeTimes;
		cdText.gameObject.SetActive(_item.FreeLeftTime > 0 && !_item.SoldOut);
		cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
		soldOutTag.SetActive(_item.SoldOut);
		getButton.interactable = !_item.SoldOut && !_item.InCd;
	}

	public void GetButtonClick()
	{
		if (FirstToGet)
		{
			FirstToGet = false;
			_item.FreeTimesToday += 1;
			GuideManager.inst.FinishGuide(5);
			DialogManager.share.OpenChest(ChestType.Free);
			return;
		}
		if(_item.FreeForVideoNow)
		{
			AdManager.GetInstance().ShowVideo("Open Chest:"+ ChestType.Free, delegate {
				_item.FreeTimesToday += 1;
				DialogManager.share.OpenChest(ChestType.Free);
			});
		}
	}

}
