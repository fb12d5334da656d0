/*
 * Copies its profile into ChestAssistant.profiles on Awake, replacing any earlier entry of the
 * same type, then destroys its own GameObject.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ChestSetting : MonoBehaviour {

	[HideLabel]
	public ChestProfile profile;

	void Awake()
	{
		if (!ChestAssistant.profiles.ContainsKey(profile.type))
		{
			ChestAssistant.profiles.Add(profile.type,profile);
		}
		else
		{
			ChestAssistant.profiles[profile.type] = profile;
		}
		
		Destroy(gameObject);
	}
}
