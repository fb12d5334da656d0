/*
 * Base class for the spots a turret can stand on. It holds the turret in Target, offers
 * overridable hooks for drag-in, drag-out and target changes, and plays a merge particle effect
 * that is created on first use.
 */
using UnityEngine;

public class TurretPlate : MonoBehaviour
{
    public int id;

    public virtual bool IsLocked { get; set; }

    public bool IsSlot { get; set; }

    private ParticleSystem _mergeEffect;


    private Turret _turret;

    public Turret Target
    {
        get => _turret;
        set
        {
            // The hook runs on every assignment, including null and repeated values.
            _turret = value;
            OnTargetChange();
        }
    }

    public virtual void OnTurretDragIn(Turret t)
    {
    }

    public virtual void OnTurretDragOut(Turret t)
    {
    }

    public virtual void OnTargetChange()
    {
    }

    public void ShowMergeEffect()
    {
        // Loaded from Resources once per plate, parented to it, and reused for later merges.
        if (_mergeEffect == null)
        {
            _mergeEffect = Instantiate(Resources.Load<ParticleSystem>("Effect/TurretMerge"));
            _mergeEffect.transform.SetParent(transform);
            _mergeEffect.transform.localPosition = Vector3.zero;
        }

        _mergeEffect.Play();
    }
}
