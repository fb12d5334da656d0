/*
 * Reads and writes per-slot lock and new flags through SaveData, keyed by slot index; both read
 * true until saved.
 */
using UnityEngine;

public class TurretSlotSaved
{
	private int _index;

	/// <summary>
	/// Stores idx on this shared object, so obj[2].IsLocked reads key Slot_IsLocked_2, and later
	/// calls keep using that index.
	/// </summary>
	public TurretSlotSaved this [int idx]
	{
		get 
		{
			_index = idx;
			return this;
		}
	}
	public bool IsLocked
	{
		get => SaveData.Load ("Slot_IsLocked_" + _index, true);
		set => SaveData.Save ("Slot_IsLocked_" + _index, value);
	}

	public bool IsNew
	{
		get => SaveData.Load ("Slot_IsNew_" + _index, true);
		set => SaveData.Save ("Slot_IsNew_" + _index, value);
	}
}
