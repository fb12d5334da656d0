/*
 * Serializable setting that is either a fixed value or a min–max range; the inspector shows value
 * or min and max depending on isRandom.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[System.Serializable]
public class RandomValue<T>
{
    [HorizontalGroup(0, LabelWidth = 30, Width = 30)]
    [LabelText("随机")]
    [LabelWidth(50)]
    public bool isRandom;
    [HorizontalGroup(0)]
    [LabelText("数值")]
    [HideIf("isRandom", true)]
    public T value;
    [HorizontalGroup(0), ShowIf("isRandom", true)]
    public T min;
    [HorizontalGroup(0), ShowIf("isRandom", true)]
    public T max;
}

[System.Serializable]
public class RandomInt : RandomValue<int>
{
    public int GetRandomValue()
    {
        if (!isRandom)
        {
            return value;
        }
        // The int overload of Range excludes its upper bound, so the +1 makes max inclusive: min 2
        // and max 4 can yield 2, 3 or 4.
        return UnityEngine.Random.Range(min, max + 1);
    }
}

[System.Serializable]
public class RandomFloat : RandomValue<float>
{
    public float GetRandomValue()
    {
        if (!isRandom)
        {
            return value;
        }
        // The float overload of Range includes both min and max.
        return UnityEngine.Random.Range(min, max);
    }
}
