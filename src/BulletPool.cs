/*
 * Keeps per-type queues of inactive bullets and hit effects, instantiating from the configured
 * prefab only when a type's queue is empty. Get methods dequeue from these queues. Recycle methods
 * deactivate an object, reparent it under a lazily created PoolRoot and enqueue it by its type.
 * The static share is set in Awake, so other scripts must not use it before that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class BulletPool : SerializedMonoBehaviour {
    public static BulletPool share;
    public Dictionary<BulletType, GameObject> hitEffects = new Dictionary<BulletType, GameObject>();
    /// <summary>
    /// Queues are created per type on the first Get; Recycle indexes them directly, so an object
    /// must come from a Get before it is recycled.
    /// </summary>
    private Dictionary<BulletType, Queue<GameObject>> _hitEffectPools = new Dictionary<BulletType, Queue<GameObject>>();
    public Dictionary<BulletType, GameObject> bullets = new Dictionary<BulletType, GameObject>();
    private Dictionary<BulletType, Queue<GameObject>> _bulletPools = new Dictionary<BulletType, Queue<GameObject>>();
    private Queue<GameObject> _pool = new Queue<GameObject>();
    private GameObject _poolRoot;

    private GameObject PoolRoot {
        get {
            // The root is rebuilt if it was destroyed, because a destroyed Unity object compares
            // equal to null.
            if (_poolRoot == null) {
                _poolRoot = new GameObject("PoolRoot");
            }
            return _poolRoot;
        }
    }

    private void Awake() {
        share = this;
    }

    public GameObject GetHitEffect(BulletType t) {
        GameObject hit = null;
        // A type with no entry or a null prefab returns null, which PlayHitEffect treats as no
        // effect.
        if (hitEffects.ContainsKey(t) && hitEffects[t] != null) {
            if (!_hitEffectPools.ContainsKey(t)) {
                _hitEffectPools.Add(t, new Queue<GameObject>());
            }
            if (_hitEffectPools[t].Count == 0) {
                var h = Instantiate(hitEffects[t]);
                h.transform.SetParent(PoolRoot.transform);
                h.transform.rotation = Quaternion.identity;
                h.transform.localScale = Vector3.one;
                h.transform.localPosition = Vector3.zero;
                // The HitEffect component records the type so RecycleHitEffect can find the right
                // queue.
                h.AddComponent<HitEffect>().type = t;
                _hitEffectPools[t].Enqueue(h);
            }
            hit = _hitEffectPools[t].Dequeue();
        }
        return hit;
    }

    public BulletBase GetBullet(BulletType t) {
        BulletBase bullet = null;
        // Unlike hit effects, only the key is checked here; an unknown type returns null.
        if (bullets.ContainsKey(t)) {
            if (!_bulletPools.ContainsKey(t)) {
                _bulletPools.Add(t, new Queue<GameObject>());
            }
            if (_bulletPools[t].Count == 0) {
                var bu = Instantiate(bullets[t]);
                bu.transform.SetParent(PoolRoot.transform);
                bu.transform.rotation = Quaternion.identity;
                bu.transform.localScale = Vector3.one;
                bu.transform.localPosition = Vector3.zero;
                _bulletPools[t].Enqueue(bu);
            }
            var b = _bulletPools[t].Dequeue();
            // A queued bullet destroyed elsewhere compares to null, so the method calls itself to
            // take the next one or build a fresh one.
            bullet = b != null ? b.GetComponent<BulletBase>() : GetBullet(t);
        }
        return bullet;
    }

    public void ResetBullet(GameObject bullet)
    {
        bullet.SetActive(false);
        bullet.transform.SetParent(PoolRoot.transform);
        _pool.Enqueue(bullet);
    }

    public void RecycleBullet(BulletBase bullet) {
        bullet.transform.SetParent(PoolRoot.transform);
        bullet.gameObject.SetActive(false);
        _bulletPools[bullet.type].Enqueue(bullet.gameObject);
    }

    public void RecycleHitEffect(HitEffect hit) {
        hit.transform.SetParent(PoolRoot.transform);
        hit.gameObject.SetActive(false);
        _hitEffectPools[hit.type].Enqueue(hit.gameObject);
    }
    /// <summary>
    /// This overload is for callers that hold the GameObject, which must carry a HitEffect
    /// component.
    /// </summary>
    public void RecycleHitEffect(GameObject hit) {
        RecycleHitEffect(hit.GetComponent<HitEffect>());
    }
}
