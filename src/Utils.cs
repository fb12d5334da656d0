using System.Collections.Generic;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Any element with equal chance; the list must not be empty.
    /// </summary>
    public static T GetRandom<T>(this List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go.GetComponentInParent<T>();
    }
}
