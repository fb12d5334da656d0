/*
 * On Awake, adds its profile to TurretManager.profiles under the profile's type, re-sorting that
 * type's list by ascending rarity. It then destroys its own GameObject, so it exists only to
 * register data.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class TurretConfigurator : MonoBehaviour
{
    [HideLabel] public TurretProfile profile;

    private void Awake()
    {
        if (!TurretManager.profiles.ContainsKey(profile.type))
            TurretManager.profiles.Add(profile.type, new List<TurretProfile>() {profile});
        else
        {
            TurretManager.profiles[profile.type].Add(profile);
            TurretManager.profiles[profile.type].Sort((a, b) => (int) a.rarity - (int) b.rarity);
        }

        Destroy(gameObject);
    }
}
