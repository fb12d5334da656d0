/*
 * Rolls chest rewards: consumables are always rolled, then either scripted rewards for particular
 * boss levels or random tools plus weighted turret draws are added. Turrets worth announcing are
 * queued in _newTurrets, which CheckUnlockNewTurret later shows one panel at a time, advancing
 * when NextNewTurret is called. CalculateChestContent clears that queue, so it must run before
 * CheckUnlockNewTurret for the announcement to match the chest just opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ChestManager : MonoBehaviour
{

	/// <summary>
	/// Set in Awake to the most recently awakened instance; other code reaches the manager through
	/// it.
	/// </summary>
	public static ChestManager inst;

	/// <summary>
	/// Turret ids to announce after a chest opens; cleared at the start of each
	/// CalculateChestContent and read by the unlock coroutine.
	/// </summary>
	private List<string> _newTurrets = new List<string>();
	/// <summary>
	/// Index of the panel on screen; NextNewTurret advances it and the coroutine waits for that
	/// change.
	/// </summary>
	private int _showNewTurretIndex;

	private void Awake()
	{ 
		inst = this;
	}

	public List<ChestContentDetail> CalculateChestContent(ChestType t)
	{
		 _newTurrets.Clear();
		var profile = ItemManager.inst.Chests [t] ;
		var content  = profile.contentSetting;
		var retContents = new List<ChestContentDetail>();
		// 处理消耗品
		foreach (var item in content.consumables)
		{
			// Each consumable is rolled on its own: a uniform draw in [0,1] at or below prob adds
			// it, so prob 1 always adds it and prob 0.3 adds it about three times in ten.
			if (Random.Range(0f,1f) <= item.prob)
			{
				retContents.Add(new ChestContentDetail{itemId = item.itemId,count = item.num.GetRandomValue()});
			}
		}

		// For Boss1 chests up to level 26, scripted rewards replace tools and turret draws; only
		// levels 6, 11, 16, 21 and 26 add anything, so any other level returns consumables alone.
		if (t == ChestType.Boss1 && Level.CurrentLevel <=26)
		{
			
			if (Level.CurrentLevel ==6)
			{
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Common);
					retContents.Add(new ChestContentDetail{count = 1, itemId = item.id});
				}
				
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_4, TurretRarity.Common);
					retContents.Add(new ChestContentDetail{count = 1, itemId = item.id});
					// At level 6 only this turret is queued for the unlock announcement, not the
					// Type_1 common above.
					_newTurrets.Add(item.id);
				}				
			} 
			
			if (Level.CurrentLevel ==11)
			{
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_1, TurretRarity.Common);
					retContents.Add(new ChestContentDetail{count = 2, itemId = item.id});
				}
				
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_4, TurretRarity.Common);
					retContents.Add(new ChestContentDetail{count = 1, itemId = item.id});
				}
			} 
			
			if (Level.CurrentLevel ==16)
			{
				retContents.Add(new ChestContentDetail{count = 2, itemId = ItemManager.Builder.id});
				retContents.Add(new ChestContentDetail{count = 1, itemId = ItemManager.Location.id});
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_2, TurretRarity.Common);
					retContents.Add(new ChestContentDetail{count = 2, itemId = item.id});
				}
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_3, TurretRarity.Common);
					retContents.Add(new ChestContentDetail{count = 1, itemId = item.id});
				}
			} 
			
			
			if (Level.CurrentLevel ==21)
			{
				retContents.Add(new ChestContentDetail{count = 2, itemId = ItemManager.Builder.id});
				retContents.Add(new ChestContentDetail{count = 1, itemId = ItemManager.Location.id});
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_3, TurretRarity.Common);
					retContents.Add(new ChestContentDetail{count = 2, itemId = item.id});
				}
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_4, TurretRarity.Common);
					retContents.Add(new ChestContentDetail{count = 2, itemId = item.id});
				}
			} 
			
			
			if (Level.CurrentLevel ==26)
			{
				retContents.Add(new ChestContentDetail{count = 2, itemId = ItemManager.Builder.id});
				retContents.Add(new ChestContentDetail{count = 1, itemId = ItemManager.Location.id});
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_2, TurretRarity.Common);
					retContents.Add(new ChestContentDetail{count = 1, itemId = item.id});
				}
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_4, TurretRarity.Common);
					retContents.Add(new ChestContentDetail{count = 1, itemId = item.id});
				}
				{
					var item = ItemManager.GetTurretItem(TurretType.Type_1,TurretRarity.Rare);
					retContents.Add(new ChestContentDetail{count = 1, itemId =item.id});
					_newTurrets.Add(item.id);
				}
			} 		
			return retContents;
		} 
		else if (t == ChestType.Boss2 && Level.CurrentLevel ==14)
		{
			// Boss2 at level 14 gets a builder plus two common turrets, both queued for
			// announcement, and returns without tools or turret draws.
			retContents.Add(new ChestContentDetail{count = 1, itemId =  ItemManager.Builder.id});
			{
				var item = ItemManager.GetTurretItem(TurretType.Type_2,TurretRarity.Common);
				retContents.Add(new ChestContentDetail{count = 1, itemId = item.id});
				_newTurrets.Add(item.id);
			}
			{
				var item = ItemManager.GetTurretItem(TurretType.Type_3,TurretRarity.Common);
				retContents.Add(new ChestContentDetail{count = 1, itemId = item.id});
				_newTurrets.Add(item.id);
			}
			
			return retContents;
		}
		else
			// 处理工具
		foreach (var item in content.tools)
		{
			// 如果定位器已满级，则不开出定位器
			if (item.itemId == ItemManager.Location.id && ItemManager.Location.IsMax)
				continue;
			// Same independent roll as the consumables above.
			if (Random.Range(0f,1f) <= item.prob)
			{
				retContents.Add(new ChestContentDetail{itemId=item.itemId,count = item.num.GetRandomValue()});
			}
		}






		var retrieveCount = content.turrets.cardAmount;
		
		var guaranteeRare = content.turrets.guaranteeRare;
		var guaranteeEpic = content.turrets.guaranteeEpic;

		// Weighted draws fill what the guarantees leave: cardAmount 5 with one guaranteed rare and
		// one guaranteed epic gives 3 weighted draws, then 1 rare and 1 epic; if the guarantees
		// reach cardAmount or more, the first loop does not run.
		var lastCount = retrieveCount - guaranteeRare - guaranteeEpic;

		// Turret cards gather in their own list so repeated turrets merge into one entry and only
		// turrets are sorted.
		var gt = new List<ChestContentDetail>();
		// 处理炮台抽卡
		for (int i = 0; i < lastCount; i++)
		{
			var rarity = GetTurretRarity(content.turrets);
			AddTurretContentToList(rarity,gt);
		}

		for (int i = 0; i < guaranteeRare; i++)
		{
			AddTurretContentToList(TurretRarity.Rare,gt);
		}

		for (int i = 0; i < guaranteeEpic; i++)
		{
			AddTurretContentToList(TurretRarity.Epic,gt);
		}

		// Orders turret cards by the integer value of their rarity, lowest first, before they are
		// appended after consumables and tools.
		gt.Sort(delegate(ChestContentDetail x, ChestContentDetail y)
		{
			return (int)ItemManager.GetTurretItem(x.itemId).rarity - (int)ItemManager.GetTurretItem(y.itemId).rarity;
		});
		
		retContents.AddRange(gt);
		return retContents;
	}

	/// <summary>
	/// Returns one extra card from the chest's own pools: a random item type is redrawn until it is
	/// not Chest, Hero or Technology, then a random consumable, a random tool or one weighted
	/// turret draw is returned.
	/// </summary>
	public ChestContentDetail GetAdditionCard(ChestType t)
	{
		// 添加的卡片类型
		var itemType = Enum.GetValues(typeof(ItemType)).Cast<ItemType>().ToList();

		var randomType = Utils.GetRandom(itemType);
		while (randomType == ItemType.Chest || randomType == ItemType.Hero || randomType == ItemType.Technology)
		{
			randomType = Utils.GetRandom(itemType);
		}

		var content = ItemManager.inst.Chests [t].contentSetting;

		switch (randomType)
		{
			case ItemType.Consumable:
				var c = Utils.GetRandom(content.consumables);
				var rdc = new ChestContentDetail();
				rdc.itemId = c.itemId;
				rdc.count = c.num.GetRandomValue();
				return rdc;
				
			case ItemType.Tool:
				var tool = Utils.GetRandom(content.tools);
				return new ChestContentDetail{itemId = tool.itemId, count = tool.num.GetRandomValue()};
				
			case ItemType.Technology:
				break;
				
			case ItemType.Chest:
				break;
				
			case ItemType.Turret:
				var cards = new List<ChestContentDetail>();
				AddTurretContentToList(GetTurretRarity(content.turrets), cards);
				// The list was empty, so AddTurretContentToList leaves exactly one entry at index
				// 0; a locked turret drawn here is also queued for the unlock announcement.
				return cards[0];
		}
		// Reached only by the types the loop above never draws.
		return null;
	}

	/// <summary>
	/// Picks a rarity by weight: sums the weights, draws in [0,total] and returns the first pair
	/// whose interval (start, start+weight] holds the draw. Weights 70/25/5 with a draw of 80 give
	/// 70 &lt; 80 &lt;= 95, so the second pair; a draw of exactly 0 or an empty weight list falls
	/// back to Common.
	/// </summary>
	private TurretRarity GetTurretRarity(ChestTurretContent content)
	{
		float totalWeight = 0f;
		foreach (var pair in content.turretsWeights)
		{
			totalWeight += pair.weights;
		}

		var rng = Random.Range(0, totalWeight);
		
		float weight = 0;
		foreach (var pair in content.turretsWeights)
		{
			if (rng > weight && rng <= weight + pair.weights)
			{
				return pair.type;
			}
			weight += pair.weights;
		}

		return TurretRarity.Common;
	}

	
	/// <summary>
	/// Draws a random turret of the given rarity and merges it into list: a repeated id adds one to
	/// that entry's count, a new id adds an entry with count 1 and queues the turret if it is
	/// locked, so a turret drawn twice is queued once per list.
	/// </summary>
	private void AddTurretContentToList (TurretRarity rarity, List<ChestContentDetail> list)
	{
		var turret = ItemManager.GetRandomTurret(rarity);
		var detail = list.Find(x => x.itemId == turret.id);
		if (detail == null) 
		{
			detail = new ChestContentDetail{ itemId = turret.id, count = 1};
			list.Add(detail);
			if (!turret.Unlocked)
			{
				_newTurrets.Add(turret.id);
			}
		}
		else
		{
			detail.count++;
		}
	}

	/// <summary>
	/// Handle of the running announcement, kept so a new call stops it first.
	/// </summary>
	private Coroutine _coroutine;
	/// <summary>
	/// Restarts the announcement from the first queued turret; with an empty queue it only stops
	/// any running one.
	/// </summary>
	public void CheckUnlockNewTurret()
	{
		if (_coroutine != null)
		{
			StopCoroutine(_coroutine);
		}
		
		if (_newTurrets.Count > 0)
		{
			_showNewTurretIndex = 0;
			_coroutine = StartCoroutine(DoUnlockNewTurretRoutine());
		}
	}

	private IEnumerator DoUnlockNewTurretRoutine()
	{
		// WaitForSeconds uses scaled time, so this wait does not pass while Time.timeScale is 0.
		yield return new WaitForSeconds(1f);
		// Shows the panel for the current index, then waits until NextNewTurret changes the field;
		// each pass resumes at whatever index the field holds, and the routine ends once it passes
		// the last queued turret.
		for (var index = _showNewTurretIndex; index < _newTurrets.Count; index = _showNewTurretIndex)
		{
			DialogManager.share.ShowUnlockNewTurretPanel(_newTurrets[index]);
			yield return new WaitUntil(() => index != _showNewTurretIndex);
		}
		yield return 0;
	}

	public void NextNewTurret()
	{
		_showNewTurretIndex++;
	}
}

/// <summary>
/// One reward line: an item id and how many of that item.
/// </summary>
public class ChestContentDetail
{
	public string itemId;
	public int count;
}
