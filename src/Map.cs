/*
 * Sets up the battle scene: spawns the UI and a GameManager, puts saved turrets back on the battle
 * slots and merge plates, and saves them again on pause or quit. Each frame it drives
 * GameManager.UpdateGame, shows the recycle plate after level 15, updates battle-slot turrets and
 * raises any turret below the builder level to it. Offline income is offered five seconds after
 * start and on resume, from the time since the last save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Map : MonoBehaviour
{
	public static Map inst;
	public TurretContainer platesContainer;
	public TurretContainer slotsContainer;
	public GameObject recyclePlate;
	public Way[] ways;

	private const string KeyBattleZone = "BattleZone_";
	private const string KeyMergeZone = "MergeZone";

	void Awake ()
	{
		inst = this;
	}

	// Use this for initialization
	void Start ()
	{
		var ui = Instantiate (Resources.Load ("UI"), new Vector3 (0, 0, -100), Quaternion.identity);
		recyclePlate = GameObject.FindWithTag ("RecyclePlate");

		var game = new GameObject ("GameManager");

		game.AddComponent<GameManager> ();

		// Saved arrays match plates by index: null entries leave a plate empty, and a saved array
		// shorter or longer than the plate list fills only the overlapping plates.
		var battleTurrets = SaveData.Load<TurretPlateSaved[]> (KeyBattleZone, null);
		if (battleTurrets != null)
		{
			for (int i = 0; i < slotsContainer.plates.Length; i++)
			{
				if (i < battleTurrets.Length && battleTurrets[i] != null)
				{
					GameManager.share.CreateTurretOnPlate (slotsContainer.plates [i],
						                battleTurrets [i].type,
						                battleTurrets [i].lv);
				}
			}
		}

		var mergeTurrets = SaveData.Load<TurretPlateSaved[]> (KeyMergeZone, null);
		if (mergeTurrets != null) 
		{
			for (int i = 0; i < platesContainer.plates.Length; i++)
			{
				if (i < mergeTurrets.Length && mergeTurrets[i] != null)
				{
					GameManager.share.CreateTurretOnPlate (platesContainer.plates [i], mergeTurrets [i].type,
						mergeTurrets [i].lv);
				}
			}
		}

		// CheckIncome offers nothing unless GameManager reports the game has started.
		Invoke ("CheckIncome", 5f);
	}

	private void Update ()
	{
		GameManager.share.UpdateGame ();
		if (recyclePlate != null) {
			recyclePlate.SetActive (Level.CurrentLevel > 15);
		}


		// auto raise turret lv which is lower than builder lv
		foreach (var plate in slotsContainer.plates) 
		{
			// Only battle-slot turrets get TurretUpdate; merge-plate turrets are only raised to
			// the builder level.
			if (plate.Target) 
			{
				plate.Target.TurretUpdate ();

				if (plate.Target.Lv < ItemManager.Builder.Lv) 
				{
					plate.Target.Lv = ItemManager.Builder.Lv;
				}
			}
		}

		foreach (var plate in platesContainer.plates)
		{
			if (plate.Target && plate.Target.Lv < ItemManager.Builder.Lv)
			{
				plate.Target.Lv = ItemManager.Builder.Lv;
			}
		}
	}

	public void CheckIncome ()
	{
		if (GameManager.share == null || !GameManager.share.IsStart)
			return;

		// Minutes since OfflineStart, capped at 480; under 5 minutes nothing is offered. Coins are
		// (level - 2) * minutes / 10, so level 12 after 60 minutes gives 60, and level 2 or lower
		// gives nothing.
		var timeSpan = DateTime.Now - TimeManager.OfflineStart;
		var localtime = timeSpan.TotalSeconds / (60f);

		int maxMinOfOffline = 8 * 60;
		localtime = localtime > maxMinOfOffline ? maxMinOfOffline : localtime;
		if (localtime >= 5f) {
			var coinValue = (Level.CurrentLevel - 2) * localtime / 10f;
			if (coinValue > 0f) {
				DialogManager.share.ShowOfflineDialog ((int)coinValue);
			}
		}
	}

	/// <summary>
	/// save turrets  on current level 
	/// </summary>
	public void SaveTurrets ()
	{
		var battleSides = new TurretPlateSaved[slotsContainer.plates.Length];
		for (int i = 0; i < slotsContainer.plates.Length; i++)
		{
			var turret = slotsContainer.plates [i].Target;
			if (turret != null)
			{
				battleSides [i] = new TurretPlateSaved { type = turret.GetTurretType(), lv = turret.Lv };
			}
		}

		SaveData.Save (KeyBattleZone, battleSides);

		var mergrSides = new TurretPlateSaved[platesContainer.plates.Length];
		for (int i =0; i < platesContainer.plates.Length; ++i)
		{
			var turret = platesContainer.plates [i].Target;
			if (turret != null) 
			{
				mergrSides [i] = new TurretPlateSaved { type = turret.GetTurretType(), lv = turret.Lv };
			}
		}

		SaveData.Save (KeyMergeZone, mergrSides);

		// Restarts the offline clock, so income counts from the most recent save.
		TimeManager.OfflineStart = DateTime.Now;
	}

	void OnApplicationQuit ()
	{
		SaveTurrets ();
	}

	void OnApplicationPause (bool paused)
	{
		if (paused) {
			OnApplicationQuit ();
		} else {
			CheckIncome ();
		}
	}

	public List<Turret> GetTurretOnPlates ()
	{
		// Returns turrets on merge plates only, in plate order; battle slots are not included.
		return platesContainer.plates.Where (plate => plate.Target).Select (plate => plate.Target).ToList<Turret> ();
	}
}

[Serializable]
public class TurretPlateSaved
{
	public TurretType type;
	public int lv;
}
