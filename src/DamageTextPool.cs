using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled damage numbers, shown as children of this object (under a screen-space canvas).
/// </summary>
public class DamageTextPool : MonoBehaviour
{
    public static DamageTextPool share;

    public DamageText textPrefab;

    private Queue<DamageText> _pool = new Queue<DamageText>();

    void Awake()
    {
        share = this;
    }

    public DamageText GetText()
    {
        return _pool.Count > 0 ? _pool.Dequeue() : Instantiate(textPrefab, transform);
    }

    public void Recycle(DamageText text)
    {
        text.gameObject.SetActive(false);
        _pool.Enqueue(text);
    }
}
