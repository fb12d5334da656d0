/*
 * Holds a static registry of chest profiles keyed by chest type, which ChestSetting fills on
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestAssistant : MonoBehaviour {
	public static Dictionary<ChestType,ChestProfile> profiles = new Dictionary<ChestType, ChestProfile>();
	void Start()
	{
		
	}


	void Update () {		
	}
}
