/*
 * Holds the static registry of turret profiles by type, which TurretConfigurator fills, plus a
 * static reference to the last awakened instance.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class TurretManager : SerializedMonoBehaviour
{
    public static Dictionary<TurretType, List<TurretProfile>> profiles = new Dictionary<TurretType, List<TurretProfile>>();
    public static TurretManager share;
    private void Awake()
    {
        share = this;
    }
}
