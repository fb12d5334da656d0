/*
 * Shared projectile behaviour: the firing turret sets these fields, and subclasses move the bullet
 * and call MakeDamage on impact. MakeDamage plays the hit effect, rolls a crit, scales damage by
 * turret level and damages each living spawned enemy within range of the target on the horizontal
 * plane. Bullets go back to the pool when their particle system stops.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public enum BulletType
{
    Arrow_1_1,
    Arrow_1_2,
    Arrow_1_3,
    AirBomb,
    BiochemicalBomb,
    MachinegunBullet,
    HammerBullet,
    LaserBullet,
    Lightning,
    NuclearBomb,
}

public class BulletBase : MonoBehaviour
{
    public BulletType type;
    public float speed;
    [ValueDropdown("CustomAddStatsButton", AppendNextDrawer = true)]
    public string hitSoundKey;
    [HideInInspector]
    public Turret turret;
    public Enemy target;
    protected Transform hitPoint;

    /// <summary>
    /// The turret must be assigned before the object is enabled, since OnEnable reads it.
    /// </summary>
    protected void OnEnable()
    {
        turret.bullet = null;
    }

    protected void OnDisable()
    {
        // References are cleared so a reused bullet does not keep a stale turret, target or hit
        // point.
        target = null;
        turret = null;
        hitPoint = null;
    }

    void OnParticleSystemStopped()
    {
        BulletPool.share.RecycleBullet(this);
    }

    public void MakeDamage()
    {
        if (target && !target.dead)
        {
            if(hitPoint == null) {
                hitPoint = target.hitPoint;
            }
            PlayHitEffect(true);
            // Damage grows geometrically with level: a DamageRate of 1.1 at Lv 3 gives 1.1^2 =
            // 1.21 times the base.
            double valueScale = Mathf.Pow(turret.Property.DamageRate.value, turret.Lv - 1);
            var critRate = turret.Property.CritRate.value;
            // Crit chance is value over maxValue: with 20 and 100, a roll from 0 to 20 crits.
            var isCrit = Random.Range(0f, turret.Property.CritRate.maxValue) <= critRate;
            double damage = (isCrit ? turret.Property.CritDamage.value : turret.Property.Damage.value) * valueScale;
            var range = turret.Property.DamageRange.value;
            foreach (var enemy in GameManager.share.spawnedEnemies)
            {
                if (!enemy.dead)
                {
                    var p = enemy.transform.position;
                    // Comparing at the target's height makes range a horizontal radius around the
                    // target.
                    p.y = target.transform.position.y;
                    if (Vector3.Distance(p, target.transform.position) <= range)
                    {
                        enemy.Attacked(damage, isCrit, turret);
                    }
                }
            }
        }
    }

    protected virtual void PlayHitEffect(bool follow = true)
    {
        var hit = BulletPool.share.GetHitEffect(type);
        if (hit != null) {
            hit.GetComponent<HitEffect>().Play(hitPoint, follow);
            SoundManager.share.PlaySound(hitSoundKey);
        }
    }
}
