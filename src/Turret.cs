/*
 * Moves a turret between plates by mouse drag: dropping it swaps it with another turret, merges it
 * with an equal one, or recycles it for coins. TurretUpdate is public and is not a Unity message,
 * so it runs only when another object calls it. While the turret stands on a slot plate,
 * TurretUpdate counts down the fire timer, keeps or searches a target within half DetectRange,
 * turns the body toward it, and fires once aligned. Shoot drives the animator, and OnShootEvent
 * launches the bullet, either directly or through an animation event relayed by TurretAnimEvents.
 * A plate's Target and the turret's _parentPlate point at each other, and SetPlate keeps them in
 * step.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(BoxCollider))]
public class Turret : MonoBehaviour
{
    public TurretItem _item;
    /// <summary>
    /// Plate under the cursor during a drag; OnMouseUp treats it as the drop destination.
    /// </summary>
    private TurretPlate _tempPlate;
    /// <summary>
    /// Plate the turret is parented to; its Target should be this turret.
    /// </summary>
    private TurretPlate _parentPlate;

    private readonly int m_HashAttack = Animator.StringToHash("Attack");
    private readonly int m_HashStand = Animator.StringToHash("Stand");
    private readonly int m_HashIdle = Animator.StringToHash("Idle");
    private readonly int m_HashShootSpeed = Animator.StringToHash("ShootSpeed");

    private float _timer;
    /// <summary>
    /// Set from the tag of the latest raycast hit while dragging, and read once on mouse up.
    /// </summary>
    private bool _recycle;

    /// <summary>
    /// Starts as an empty delegate, so invoking it with no subscribers does nothing.
    /// </summary>
    public static Action MergeEvent = () => { };

    /// <summary>
    /// The argument is IsSlot of the plate the turret moved to.
    /// </summary>
    public static Action<bool> ChangeLocationEvent = (isSlot) => { };

    /// <summary>
    /// What the body turns toward: an enemy, the spawn point, or null. When it is null,
    /// TurretUpdate skips aiming and calls Attacking directly.
    /// </summary>
    private Transform _towards;

    private int _lv;
    public GameObject lvBg;
    public Text lvText;

    public Animator animator;
    public Transform body;
    public Transform shootPoint;
    public GameObject attackEffect;
    public BulletType bulletType;
    public bool continuousAttack;
    public Vector3 rotateOffset = new Vector3(-90, 0, 0);

    [HideInInspector] public Enemy targetEnemy;
    [HideInInspector] public BulletBase bullet;

    public int Lv
    {
        get => _lv;
        set
        {
            _lv = value;
            if (lvText != null)
                lvText.text = Lv.ToString();
        }
    }

    /// <summary>
    /// Full shoot distance; every range check compares against half of it.
    /// </summary>
    public float DetectRange => _item.Property.ShootDistance.value;

    /// <summary>
    /// True in any layer-0 state except "stand", so the stand animation blocks aiming and firing.
    /// </summary>
    public bool IsReady => !animator.GetCurrentAnimatorStateInfo(0).IsName("stand");
    public bool IsDragging { get; set; }
    public bool AutoMerging { get; set; }
    public bool IsAttacking { get; set; }

    public TurretProperty Property => _item.Property;
    public TurretType Type => _item.type;
    public TurretPlate ParentPlate => _parentPlate;

    private void OnEnable()
    {
        GameManager.StartEvent += OnStartEvent;
    }

    private void OnDisable()
    {
        GameManager.StartEvent -= OnStartEvent;
    }

    private void OnStartEvent()
    {
        _towards = GameManager.share.SpawnPoint;
    }


    // Start is called before the first frame update
    private void Start()
    {
        _towards = GameManager.share.SpawnPoint;
        // If the parent has no TurretPlate this is null, and TurretUpdate then does nothing.
        _parentPlate = transform.parent.GetComponent<TurretPlate>();
        if (animator != null)
        {
            animator.updateMode = AnimatorUpdateMode.AnimatePhysics;
            animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
            // Lets animation events named OnShootEvent on the animator object reach this turret.
            animator.gameObject.AddComponent<TurretAnimEvents>().SetListener(this);
            animator.SetTrigger(m_HashStand);
        }
    }

    public void InitWithItem(TurretItem item)
    {
        _item = item;
    }

    public TurretType GetTurretType()
    {
        return _item.type;
    }

    /// <summary>
    /// Same level and same type is the condition for merging two turrets.
    /// </summary>
    public bool Equal(Turret t)
    {
        return t != null && Lv == t.Lv && GetTurretType() == t.GetTurretType();
    }

    public void TurretUpdate()
    {
        if (animator == null)
            return;

        var curInfo = animator.GetCurrentAnimatorStateInfo(0);
        // If the target is lost during the attack state, the animator goes back to idle.
        if (targetEnemy == null && curInfo.IsName("attack"))
        {
            animator.SetTrigger(m_HashIdle);
        }

        if (_parentPlate != null && _parentPlate.IsSlot && IsReady && !IsDragging)
        {
            _timer = Mathf.MoveTowards(_timer, 0, Time.deltaTime);
            // Retargets when there is no target, the target is dead, or its horizontal distance
            // exceeds half DetectRange; the enemy's y is replaced by the turret's.
            if (targetEnemy == null || targetEnemy.dead ||
                Vector3.Distance(transform.position, new Vector3(targetEnemy.transform.position.x,
                    transform.position.y, targetEnemy.transform.position.z)) >
                DetectRange / 2)
            {
                SearchTarget();
            }

            if (body != null && _towards != null)
            {
                Vector3 direction = _towards.position;
                // Flattens the direction so the body only yaws.
                direction.y = body.position.y;
                direction -= body.position;
                // Turn rate in degrees per second: 200 when facing the spawn point, 1000
                // otherwise. At 60 fps, 1000 gives about 16.7 degrees per frame.
                float speed = _towards == GameManager.share.SpawnPoint ? 200 : 1000;
                var rotation = Quaternion.LookRotation(direction) * Quaternion.Euler(rotateOffset);
                body.rotation = Quaternion.RotateTowards(body.rotation,
                    rotation,
                    Time.deltaTime * speed);
                // Fires only once the body is within 1 degree of the aim.
                if (Mathf.Abs(Quaternion.Angle(rotation, body.rotation)) < 1f)
                {
                    Attacking();
                }
            }
            else
            {
                // Without a body or a facing target it fires without turning; Attacking still
                // requires targetEnemy.
                Attacking();
            }
        }
    }

    private void OnMouseDown()
    {
        // A turret that is being auto-merged cannot be picked up.
        if (AutoMerging)
            return;
        IsDragging = true;
        targetEnemy = null;
    }

    private void OnMouseUp()
    {
        IsDragging = false;
        if (_tempPlate != null)
            _tempPlate.OnTurretDragOut(this);
        // The drop counts only on a different, unlocked plate. An empty plate means a move, an
        // equal turret means a merge into that turret, and any other turret means a swap.
        if (_tempPlate != null && _tempPlate != _parentPlate && !_tempPlate.IsLocked)
        {
            if (_tempPlate.Target == null)
            {
                _parentPlate.Target = null;
                SetPlate(_tempPlate);
            }
            else
            {
                if (Equal(_tempPlate.Target))
                {
                    _parentPlate.Target = null;
                    // Destroy takes effect at the end of the frame, so the merge call below still
                    // runs.
                    Destroy(gameObject);
                    _tempPlate.Target.TowerMerge();
                }
                else
                {
                    // The other turret moves to the old plate first, setting that plate's Target.
                    // Then this one takes _tempPlate, overwriting its Target with this.
                    _tempPlate.Target.SetPlate(_parentPlate);
                    SetPlate(_tempPlate);
                }
            }

            _tempPlate = null;
            return;
        }

        if (_recycle)
        {
            Recycle();
            _recycle = false;
            return;
        }

        // Dragging only changed the world position, so the turret snaps back to the centre of its
        // parent plate.
        transform.localPosition = Vector3.zero;
    }

    private void OnMouseDrag()
    {
        if (!IsDragging)
            return;
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Casts up to 1000 units against layer mask 1, which is only Unity's Default layer.
        if (Physics.Raycast(ray, out var hit, 1000, 1))
        {
            transform.position = hit.point + new Vector3(0, 0.1f, 0);
            if (hit.transform.gameObject.CompareTag("TurretPlate"))
            {
                var plate = hit.transform.GetComponent<TurretPlate>();
                // On entering a new plate the previous one gets a drag-out first. Drag-in is
                // repeated every frame while the cursor is over a plate.
                if (plate != _tempPlate)
                {
                    if (_tempPlate != null)
                        _tempPlate.OnTurretDragOut(this);
                    _tempPlate = plate;
                }

                if (_tempPlate != null)
                    _tempPlate.OnTurretDragIn(this);
            }
            else
            {
                if (_tempPlate != null)
                    _tempPlate.OnTurretDragOut(this);
                _tempPlate = null;
            }

            // Recomputed on every hit, so moving off the recycle plate clears it.
            _recycle = hit.transform.gameObject.CompareTag("RecyclePlate");
        }
    }

    public void TowerMerge()
    {
        Lv++;
        // On a non-slot plate the stand animation is retriggered after levelling.
        if (!_parentPlate.IsSlot && animator != null)
            animator.SetTrigger(m_HashStand);
        MergeEvent?.Invoke();
        _parentPlate.ShowMergeEffect();
    }

    void Recycle()
    {
        // Below level 16, recycling only snaps the turret back.
        if (Level.CurrentLevel < 16)
        {
            transform.localPosition = Vector3.zero;
            return;
        }

        _parentPlate.Target = null;
        // Refund is BuyTurretCosts × 2^(Lv − Builder.Lv) × 0.7, truncated. For example, cost 100,
        // Lv 3 and builder Lv 1 give 100×4×0.7 = 280.
        ItemManager.Coins += (int) (Level.BuyTurretCosts * Mathf.Pow(2, Lv - ItemManager.Builder.Lv) * 0.7f);
        // Shrinks to zero over 0.1 s, then destroys the object.
        transform.DOScale(0, 0.1f).OnComplete(() => Destroy(gameObject)).SetAutoKill();
    }

    public void SetPlate(TurretPlate plate)
    {
        targetEnemy = null;
        // Returning to the same plate only recentres the turret and raises no event.
        if (_parentPlate == plate)
        {
            transform.localPosition = Vector3.zero;
            return;
        }

        _parentPlate = plate;
        // The previous plate's Target is not touched here; callers clear it, as OnMouseUp does.
        plate.Target = this;
        transform.SetParent(plate.transform);
        transform.localPosition = Vector3.zero;
        if (!plate.IsSlot && body != null)
            body.localEulerAngles = Vector3.zero;
        if (animator != null)
            animator.SetTrigger(m_HashStand);
        ChangeLocationEvent?.Invoke(plate.IsSlot);
    }

    void SearchTarget()
    {
        targetEnemy = null;
        // Takes the first living enemy in range in spawnedEnemies order, which is not necessarily
        // the nearest.
        foreach (var enemy in GameManager.share.spawnedEnemies)
        {
            var enemyPos = new Vector3(enemy.transform.position.x, transform.position.y, enemy.transform.position.z);
            if (enemy.dead || !(Vector3.Distance(transform.position, enemyPos) < DetectRange / 2))
                continue;

            targetEnemy = enemy;
            _towards = targetEnemy.transform;
            break;
        }

        if (targetEnemy == null)
        {
            // After losing an enemy, _towards becomes null rather than falling back to the spawn
            // point; only Start or StartEvent restore the spawn point.
            if (_towards != GameManager.share.SpawnPoint)
                _towards = null;
        }
    }

    /// <summary>
    /// Returns the length of the first controller clip named exactly "attack", or 0. This matches
    /// clip names, while TurretUpdate matches state names.
    /// </summary>
    float GetAttackLength()
    {
        var stateName = "attack";
        if (null == (animator) || string.IsNullOrEmpty(stateName) || null == (animator.runtimeAnimatorController))
            return 0f;

        var clips = animator.runtimeAnimatorController.animationClips;
        if (null == clips || 0 == clips.Length) return 0f;
        for (int i = 0, length = clips.Length; i < length; i++)
        {
            var clip = clips[i];
            if (null == clip) continue;
            if (clip.name == stateName)
            {
                return clip.length;
            }
        }

        return 0f;
    }

    public float GetAttackDuration()
    {
        // Attack rate is the larger of ShootSpeed/10 and one play of the attack clip per second;
        // the return value is its reciprocal, in seconds. Without an attack clip only ShootSpeed
        // counts.
        float needTime = GetAttackLength() > 0 ? 1f / GetAttackLength() : 0f;
        float clipTime = _item.Property.ShootSpeed.value / 10f;
        float finalTime = clipTime < needTime ? needTime : clipTime;
        return 1f / finalTime;
    }

    void Attacking()
    {
        if (targetEnemy == null)
            return;

        if (_timer == 0)
        {
            // Cooldown is 10 / ShootSpeed seconds, so ShootSpeed 20 gives 0.5 s. MoveTowards in
            // TurretUpdate lands exactly on 0, which makes the equality check reachable.
            _timer = 10f / _item.Property.ShootSpeed.value;
            Shoot();
        }
    }

    void Shoot()
    {
        IsAttacking = true;
        // Same rate as GetAttackDuration. For example, a 0.8 s clip with ShootSpeed 20 gives
        // needTime 1.25, clipTime 2 and finalTime 2, so the animator speed is 1.6.
        float needTime = GetAttackLength() > 0 ? 1f / GetAttackLength() : 0f;
        float clipTime = _item.Property.ShootSpeed.value / 10f;
        float finalTime = clipTime < needTime ? needTime : clipTime;
        // Scales the animator speed so one attack clip fits a single firing period; without an
        // attack clip the speed stays 1.
        animator.SetFloat(m_HashShootSpeed, GetAttackLength() > 0 ? GetAttackLength() * finalTime : 1f);
        animator.SetTrigger(m_HashAttack);
        if (attackEffect != null)
            attackEffect.SetActive(true);

        // These bullet types launch at once; the others wait for the OnShootEvent animation event.
        if (bulletType == BulletType.Lightning || bulletType == BulletType.LaserBullet ||
            bulletType == BulletType.NuclearBomb)
            OnShootEvent();
    }

    public void OnShootEvent()
    {
        if (targetEnemy && !targetEnemy.dead)
        {
            // The pooled bullet is fetched once and reused for later shots.
            if (bullet == null)
                bullet = BulletPool.share.GetBullet(bulletType);
            if (bullet != null)
            {
                bullet.turret = this;
                bullet.target = targetEnemy;
                bullet.transform.position = shootPoint.position;
                bullet.gameObject.SetActive(true);
                // continuousAttack turrets apply damage immediately on each launch.
                if (continuousAttack)
                    bullet.MakeDamage();
            }
        }

        // Cleared even when there was no living target to shoot.
        IsAttacking = false;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Editor-only line from the turret to its target while on a slot plate.
        if (targetEnemy != null && _parentPlate.IsSlot)
        {
            Gizmos.DrawLine(transform.position, targetEnemy.hitPoint.position);
        }
    }
}
