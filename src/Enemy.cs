/*
 * Drives one enemy along a path of waypoints and handles the turret hits it takes. SetEnemyData
 * must run first, since it fetches the controller, sets health and speed, and picks the first
 * target; EnemyUpdate then turns and moves the enemy toward the current waypoint, moving to the
 * next one on arrival or calling GameManager.share.Defeat at the last. Attacked applies direct
 * damage and can start a damage-over-time coroutine and a single slow-down coroutine. When health
 * reaches zero, the enemy awards coins, waits for the "die" animation to finish, removes itself
 * from GameManager.share.spawnedEnemies and destroys its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(CharacterController))]
public class Enemy : MonoBehaviour
{
    readonly int m_HashDead = Animator.StringToHash("Dead");
    readonly int m_HashSpeed = Animator.StringToHash("Speed");
    readonly int m_HashRun = Animator.StringToHash("Run");

    [HideInInspector]
    public double currentHp;
    [HideInInspector]
    public bool dead;
    public bool isFlight;
    public Animator animator;
    public Slider hpBar;
    public Transform hitPoint;

    LevelEnemy _data;
    Way _way;
    Transform _currentWayPoint;
    /// <summary>
    /// Starts at 1, so the path begins at wayPoints[1] and the way needs at least two points.
    /// </summary>
    int _wayPointIndex = 1;
    /// <summary>
    /// Seconds left before the Run animator bool is flipped; it counts down in EnemyUpdate and is
    /// reset to 3.
    /// </summary>
    float _runTimer = 3f;
    float _moveSpeed;
    CharacterController _controller;
    Coroutine _slowDownRoutine;

    /// <summary>
    /// Every speed change made through this property is also pushed to the animator's Speed
    /// parameter; writing _moveSpeed directly would leave the animation out of sync.
    /// </summary>
    float MoveSpeed
    {
        get
        {
            return _moveSpeed;
        }

        set
        {
            _moveSpeed = value;
            animator.SetFloat(m_HashSpeed, _moveSpeed);
        }
    }

    public void SetEnemyData(LevelEnemy d, Way way)
    {
        _controller = GetComponent<CharacterController>();
        // Unscaled time keeps the enemy animations, including the death animation that
        // CheckDieAnimationOver waits for, running at normal rate whatever Time.timeScale is.
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;
        _data = d;
        currentHp = _data.hp;
        // The bar's maximum is fixed at the starting health, so the bar drains from full to empty
        // as currentHp falls.
        hpBar.maxValue = (float)currentHp;
        hpBar.value = (float)currentHp;
        _way = way;
        _currentWayPoint = _way.wayPoints[_wayPointIndex];
        MoveSpeed = _data.speed;
    }

    private void LateUpdate()
    {
        UpdateHpBar();
    }

    void UpdateHpBar()
    {
        if (hpBar == null)
            return;
        // Converting to screen space and back with z set to 0 gives a point at the camera on the
        // same view ray, so the parent is turned to look along that ray and the bar faces the
        // camera.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(hpBar.transform.position);
        screenPos.z = 0;
        screenPos = Camera.main.ScreenToWorldPoint(screenPos);
        hpBar.transform.parent.rotation = Quaternion.LookRotation(hpBar.transform.position - screenPos);
        hpBar.value = (float)currentHp;
    }

    public void EnemyUpdate()
    {
        if (!dead)
        {
            Vector3 lookPos = _currentWayPoint.position - transform.position;
            lookPos.y = 0;
            Quaternion rotation = Quaternion.LookRotation(lookPos, transform.up);
            if (transform.rotation != rotation)
            {
                // Turn rate is 200 degrees per second per unit of speed: at speed 2 the enemy
                // turns 400 degrees per second, and a slow to speed 0 also stops turning.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, Time.deltaTime * 200f*MoveSpeed );
            }
            // Flying enemies use Move, which takes a per-frame offset with no gravity; ground
            // enemies use SimpleMove, which takes a per-second velocity and applies gravity.
            if (isFlight)
                _controller.Move(transform.forward * MoveSpeed * Time.deltaTime);
            else
                _controller.SimpleMove(transform.forward * MoveSpeed);
            // Heights are flattened on both sides, so a flying enemy counts as arrived when it is
            // within 0.2 units horizontally.
            Vector3 pos = transform.position;
            pos.y = 0;
            Vector3 point = _currentWayPoint.position;
            point.y = 0;
            if (Vector3.Distance(pos, point) < 0.2f)
            {
                // With 4 waypoints, arriving at index 1 or 2 moves on to the next point; arriving
                // at index 3, the last, calls Defeat.
                if (_way.wayPoints.Length - 1 > _wayPointIndex)
                {
                    NextWayPoint();
                }
                else
                {
                    GameManager.share.Defeat();
                }
            }
            // MoveTowards stops at exactly 0, so the equality check below is reliably met.
            _runTimer = Mathf.MoveTowards(_runTimer, 0f, Time.deltaTime);
            if (_runTimer == 0f)
            {
                _runTimer = 3f;
                animator.SetBool(m_HashRun, !animator.GetBool(m_HashRun));
            }
        }
    }

    void NextWayPoint()
    {
        _wayPointIndex++;
        _currentWayPoint = _way.wayPoints[_wayPointIndex];
    }

    /// <summary>
    /// Removes only the first entry that refers to this enemy, then stops.
    /// </summary>
    void Deactivating()
    {
        for (int i = 0; i < GameManager.share.spawnedEnemies.Count; i++)
        {
            if (GameManager.share.spawnedEnemies[i] == this)
            {
                GameManager.share.spawnedEnemies.RemoveAt(i);
                break;
            }
        }
    }

    public void Attacked(double damage, bool isCrit, Turret turret)
    {
        if (dead)
            return;
        GetDamage(damage, isCrit, turret);
        // Sustained damage grows by DamageRate for each turret level above 1: a rate of 1.1 at Lv
        // 3 gives 1.21, so a SustainedDamage of 10 becomes 12.1 per tick.
        double lvRate = Mathf.Pow(turret.Property.DamageRate.value, turret.Lv-1);
        double susDamage = turret.Property.SustainedDamage.value * lvRate;
        if (susDamage > 0)
        {
            float dt = turret.Property.SusDamageDuration.value;
            float interval = turret.Property.SusDamageInterval.value;
            // Each hit starts its own coroutine, so repeated hits stack several damage-over-time
            // effects.
            StartCoroutine(MakeSusDamage(susDamage, dt, interval, turret));
        }
        float slow = turret.Property.SlowDownRate.value;
        if (slow > 0)
        {
            // The slow is a fraction of the property's maximum: a value of 30 with a maximum of
            // 100 gives 0.3, so the enemy moves at 70% of base speed.
            float rate = slow / turret.Property.SlowDownRate.maxValue;
            float dt = turret.Property.SlowDownDuration.value;
            // Only the newest slow runs; the stopped one never restores speed itself, and the new
            // one restores it when it ends.
            if (_slowDownRoutine != null)
                StopCoroutine(_slowDownRoutine);
            _slowDownRoutine = StartCoroutine(SlowDown(rate, dt));
        }
    }

    void GetDamage(double damage, bool isCrit, Turret turret)
    {
        // A sustained tick can land after the enemy has died; dead blocks it.
        if (dead)
            return;
        if (SaveData.ShowDamage && DamageTextPool.share != null)
        {
            DamageTextPool.share.GetText().ShowDamage(hitPoint, damage, isCrit, turret.GetTurretType());
        }
        // Damage is applied only while the enemy is alive, so the death branch runs once and coins
        // are awarded once.
        currentHp -= damage;
        if (currentHp <= 0)
        {
            hpBar.gameObject.SetActive(false);
            if (animator != null)
            {
                animator.SetBool(m_HashDead, true);
            }
            ItemManager.Coins += _data.award * GameManager.share.IncomeMultiple;
            dead = true;
            StartCoroutine(CheckDieAnimationOver());
        }
    }

    /// <summary>
    /// Waits a full interval before each tick, using scaled time: with dt 2.5 and interval 1, the
    /// timer goes 2.5, 1.5, 0.5, -0.5, giving ticks at 1, 2 and 3 seconds.
    /// </summary>
    IEnumerator MakeSusDamage(double damage, float dt, float interval, Turret turret)
    {
        float timer = dt;
        while (!dead && timer>0)
        {
            yield return new WaitForSeconds(interval);
            timer -= interval;
            GetDamage(damage, false, turret);
        }
        yield return 0;
    }

    IEnumerator SlowDown(float rate, float dt)
    {
        float timer = dt;
        // The slowed speed is reapplied every frame and clamped at 0 when the rate is above 1.
        while (!dead && timer > 0)
        {
            yield return new WaitForEndOfFrame();
            timer = Mathf.MoveTowards(timer, 0, Time.deltaTime);
            MoveSpeed = (1f - rate) * _data.speed;
            if (MoveSpeed < 0)
                MoveSpeed = 0;
        }
        // Restores base speed when the timer runs out or the enemy dies.
        MoveSpeed = _data.speed;
        yield return 0;
    }

    /// <summary>
    /// Polls once per frame until the base layer is in a state named "die" whose normalizedTime has
    /// reached 1, which means one full play.
    /// </summary>
    IEnumerator CheckDieAnimationOver()
    {
        AnimatorStateInfo info;
        do
        {
            yield return new WaitForEndOfFrame();
            info = animator.GetCurrentAnimatorStateInfo(0);
        }
        while (!info.IsName("die") || info.normalizedTime<1);
        OnAnimationEventDie();
        yield return 0;
    }

    void OnAnimationEventDie()
    {
        // The enemy is removed from the spawned list before its GameObject is destroyed.
        Deactivating();
        Destroy(gameObject);
    }
}
