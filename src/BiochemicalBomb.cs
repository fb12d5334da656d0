/*
 * Projectile that steers toward its enemy at its own height, moving speed units per second, and
 * explodes through MakeDamage when it gets close.
 */
using UnityEngine;

public class BiochemicalBomb : BulletBase
{
    // Update is called once per frame
    void Update()
    {
        if (target && !target.dead) {
            var p = target.transform.position;
            p.y = transform.position.y;
            transform.rotation = Quaternion.LookRotation(p - transform.position, transform.up);
            transform.position += transform.forward * Time.deltaTime * speed;
            // At 0.5 units the hit counts, and the bomb is recycled right after damage is applied.
            if (Vector3.Distance(transform.position, p) < 0.5f) {
                MakeDamage();
                BulletPool.share.RecycleBullet(this);
            }
        } else {
            // A missing or dead target sends the bomb back to the pool at once, without damage.
            BulletPool.share.RecycleBullet(this);
        }
    }
}
