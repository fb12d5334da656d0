using UnityEngine;

/// <summary>
/// Added by BulletPool to each pooled hit effect; the effect's particle system on the same object
/// sends OnParticleSystemStopped when done, which returns it to the pool.
/// </summary>
public class HitEffect : MonoBehaviour
{
    public BulletType type;

    private bool _playing;

    /// <summary>
    /// With follow the effect is parented to the point and moves with it.
    /// </summary>
    public void Play(Transform point, bool follow)
    {
        if (follow)
        {
            transform.SetParent(point);
        }
        transform.position = point.position;
        gameObject.SetActive(true);
        var particle = GetComponent<ParticleSystem>();
        if (particle != null)
        {
            particle.Play();
        }
        _playing = true;
    }

    void OnParticleSystemStopped()
    {
        // Returned once per Play, so the pool never queues it twice.
        if (_playing)
        {
            _playing = false;
            BulletPool.share.RecycleHitEffect(this);
        }
    }
}
