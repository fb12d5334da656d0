/*
 * Runs a level of a lane-defense game: a short start coroutine loads the level data and sets the
 * started flag, after which another component must call UpdateGame every frame. Each tick updates
 * live enemies, spawns from two independently timed waves, and runs the timed auto-merge and
 * auto-buy boosts whose windows live in TimeManager. Turrets are bought onto free board plates, or
 * rebuilt at the same level when their type is reselected. Victory or defeat resets the enemies
 * and counters, moves Level.CurrentLevel, and restarts through StartGame, except after the last
 * level, which switches to the "Loading" scene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static GameManager share;

    /// <summary>
    /// Victory waits for this list to be empty once every enemy slot has been spawned.
    /// </summary>
    [HideInInspector]
    public List<Enemy> spawnedEnemies = new List<Enemy>();

    /// <summary>
    /// Only the first way's spawn point; spawned enemies use the way named in their own level data.
    /// </summary>
    public Transform SpawnPoint
    {
        get
        {
            return Map.inst.ways[0].SpawnPoint;
        }
    }

    public int DamageMultiple
    {
        get
        {
            return TimeManager.inst.tsDoubleDamage.RemainingTime > 0 ? 2 : 1;
        }
    }

    public int IncomeMultiple
    {
        get
        {
            return TimeManager.inst.tsDoubleIncome.RemainingTime > 0 ? 2 : 1;
        }
    }

    public bool IsStart
    {
        get
        {
            return _startGame;
        }
    }

    /// <summary>
    /// Before spawning finishes this reports the level total, not the live count: with 20 enemies
    /// and 12 spawned it returns 20; once all 20 have spawned and 3 are alive it returns 3.
    /// </summary>
    public int RemainingEnemies
    {
        get
        {
            if (_spawned1 + _spawned2 >= _levelData.EnemyAmount)
                return spawnedEnemies.Count;
            return _levelData.EnemyAmount;
        }
    }

    /// <summary>
    /// Counts down to zero, then the merge pass runs and it reloads to 1, giving one pass per
    /// second.
    /// </summary>
    private float _autoMergeTimer;

    private Chapter _chapter;
    private LevelData _levelData;

    /// <summary>
    /// Both start at zero, so each wave's first enemy spawns on the first running tick.
    /// </summary>
    private float _spawnEnemyTimer1;
    private float _spawnEnemyTimer2;
    /// <summary>
    /// Count wave slots consumed, including slots whose enemy data came back null, so such slots
    /// still count toward victory.
    /// </summary>
    private int _spawned1;
    private int _spawned2;
    private bool _startGame;

    private GameObject _enemyRoot;

    private GameObject _endKey;

    /// <summary>
    /// Given an empty delegate so it can be invoked with no subscribers.
    /// </summary>
    public static System.Action StartEvent = () => { };
    public static System.Action BuyTurretEvent = () => { };

    private void Awake()
    {
        share = this;
    }
    private void OnEnable()
    {
        SelectedTurrets.SelectTurretEvent += OnSelectTurretEvent;
    }

    private void OnDisable()
    {
        SelectedTurrets.SelectTurretEvent -= OnSelectTurretEvent;
    }
    /// <summary>
    /// Each plate holding the selected type gets a fresh turret of that type at the old level,
    /// built from the item now in selectedTurrets. Target is cleared by hand because Destroy is
    /// deferred to the end of the frame; without that, CreateTurretOnPlate would see the plate as
    /// occupied and return.
    /// </summary>
    private void OnSelectTurretEvent(TurretType t)
    {
        foreach (TurretPlate plate in GetAllTowerPlates())
        {
            if (plate.Target != null && plate.Target.Type == t)
            {
                int lv = plate.Target.Lv;
                Destroy(plate.Target.gameObject);
                plate.Target = null;
                CreateTurretOnPlate(plate, t, lv);
            }
        }
    }

    private void Start()
    {
        // Reuses an existing EnemyRoot in the scene and creates one only if none is found.
        _enemyRoot = GameObject.Find("EnemyRoot");
        if (_enemyRoot == null)
            _enemyRoot = new GameObject("EnemyRoot");
        Vector3 endPos = Map.inst.ways[0].wayPoints.Last().position;
        endPos.y += 0.5f;
        _endKey = Instantiate(Resources.Load("Public_yaoshi", typeof(GameObject)), endPos, Quaternion.identity) as GameObject;
        StartGame();
    }

    /// <summary>
    /// The victory check runs before any enemy update or spawn, so a cleared level ends on the
    /// first tick after the last enemy is gone.
    /// </summary>
    public void UpdateGame()
    {
        if (!_startGame)
            return;
        if (_spawned1 + _spawned2 == _levelData.EnemyAmount && spawnedEnemies.Count == 0)
        {
            Victory();
        }
        else
        {
            for (int i = 0; i < spawnedEnemies.Count; i++)
                spawnedEnemies[i].EnemyUpdate();
            SpawnEnemy();
            AutoMerge();
            AutoBuy();
        }
    }

    /// <summary>
    /// When a wave timer reaches zero it is reloaded with that wave's interval and, if the wave has
    /// enemies left, the next one spawns. With an interval of 2 a wave spawns on its first tick and
    /// then about every 2 seconds. MoveTowards clamps to exactly 0, so the equality checks are
    /// reliable.
    /// </summary>
    private void SpawnEnemy()
    {
        if (!_startGame || _spawned1 + _spawned2 == _levelData.EnemyAmount)
            return;
        _spawnEnemyTimer1 = Mathf.MoveTowards(_spawnEnemyTimer1, 0, Time.deltaTime);
        _spawnEnemyTimer2 = Mathf.MoveTowards(_spawnEnemyTimer2, 0, Time.deltaTime);
        if (_spawnEnemyTimer1 == 0)
        {
            _spawnEnemyTimer1 = _levelData.wave1.interval;
            if (_spawned1 < _levelData.wave1.EnemyAmount)
            {
                // Incremented before the lookup, so wave indices passed to GetEnemyData start at
                // 1.
                _spawned1++;
                LevelEnemy enemyData = _levelData.wave1.GetEnemyData(_spawned1);
                if (enemyData != null)
                {
                    EnemyData data = EnemyAssistant.share.GetEnemyData(enemyData.enemyId);
                    Way way = Map.inst.ways[enemyData.wayIndex];
                    GameObject enemy = Instantiate(data.prefab, way.SpawnPoint.position, way.SpawnPoint.rotation) as GameObject;
                    enemy.transform.SetParent(_enemyRoot.transform);
                    Enemy e = enemy.GetComponent<Enemy>();
                    e.SetEnemyData(enemyData, Map.inst.ways[enemyData.wayIndex]);
                    spawnedEnemies.Add(e);
                }
            }
        }
        if (_spawnEnemyTimer2 == 0)
        {
            _spawnEnemyTimer2 = _levelData.wave2.interval;
            if (_spawned2 < _levelData.wave2.EnemyAmount)
            {
                _spawned2++;
                LevelEnemy enemyData = _levelData.wave2.GetEnemyData(_spawned2);
                if (enemyData != null)
                {
                    EnemyData data = EnemyAssistant.share.GetEnemyData(enemyData.enemyId);
                    Way way = Map.inst.ways[enemyData.wayIndex];
                    GameObject enemy = Instantiate(data.prefab, way.SpawnPoint.position, way.SpawnPoint.rotation) as GameObject;
                    enemy.transform.SetParent(_enemyRoot.transform);
                    Enemy e = enemy.GetComponent<Enemy>();
                    e.SetEnemyData(enemyData, Map.inst.ways[enemyData.wayIndex]);
                    spawnedEnemies.Add(e);
                }
            }
        }
    }

    /// <summary>
    /// _endKey is only assigned in Start, so this must not run before Start.
    /// </summary>
    public void StartGame()
    {
        _endKey.SetActive(true);
        StartCoroutine(DoStartGameRoutine());
    }

    /// <summary>
    /// About 1.3 seconds pass before _startGame is set; until then UpdateGame does nothing, which
    /// matters because _levelData is loaded here.
    /// </summary>
    IEnumerator DoStartGameRoutine()
    {
        yield return new WaitForSeconds(0.1f);
        UIController.share.StartLevel();
        _levelData = Level.GetLevelData(Level.CurrentLevel);
        if (_levelData.isBoss)
        {
            SoundManager.share.PlaySound("BossWarning");
        }
        TrackingManager.GetInstance().StartLevel(Level.CurrentLevel);
        yield return new WaitForSeconds(1.2f);
        _startGame = true;
        StartEvent();
    }

    /// <summary>
    /// Refused when coins are short, or on levels 1 to 3 before the level has started. The event
    /// fires before placement, even when no free plate exists.
    /// </summary>
    public void BuyTurret()
    {
        if (Level.BuyTurretCosts > ItemManager.Coins || (!_startGame && Level.CurrentLevel <= 3))
            return;
        if(BuyTurretEvent != null)
        BuyTurretEvent();
        CreateTurret();
    }

    /// <summary>
    /// Picks at random among the first four turret types that are unlocked. Coins are taken only
    /// when the first free, unlocked board plate is found; slot plates are never used here.
    /// </summary>
    void CreateTurret()
    {
        List<TurretType> unlockedTurrets = new List<TurretType>();
        for (int i = 0; i < 4; i++)
        {
            TurretType ttype = (TurretType)i;
            if (ItemManager.selectedTurrets[ttype].Unlocked)
                unlockedTurrets.Add(ttype);
        }
        TurretType turretType = unlockedTurrets.GetRandom();
        foreach (TurretPlate plate in Map.inst.platesContainer.plates)
        {
            if (plate.Target == null && !plate.IsLocked)
            {
                ItemManager.Coins -= Level.BuyTurretCosts;
                // New turrets take their level from ItemManager.Builder.Lv.
                CreateTurretOnPlate(plate, turretType, ItemManager.Builder.Lv);
                break;
            }
        }
    }

    /// <summary>
    /// Does nothing on an occupied or locked plate. The local position is zeroed after parenting,
    /// so the turret sits at the plate's origin.
    /// </summary>
    public void CreateTurretOnPlate(TurretPlate plate, TurretType t, int lv)
    {
        if (plate.Target || plate.IsLocked)
            return;
        TurretItem turret = ItemManager.selectedTurrets[t];
        GameObject obj = GameObject.Instantiate(turret.prefab);
        obj.transform.localScale = Vector3.one;
        obj.transform.SetParent(plate.transform);
        obj.transform.localPosition = Vector3.zero;
        plate.Target = obj.GetComponent<Turret>();
        plate.Target.InitWithItem(turret);
        plate.Target.Lv = lv;
    }

    /// <summary>
    /// Builds a new list each call, with board plates first and slot plates after.
    /// </summary>
    public List<TurretPlate> GetAllTowerPlates()
    {
        List<TurretPlate> plates = new List<TurretPlate>();
        foreach (TurretPlate plate in Map.inst.platesContainer.plates)
            plates.Add(plate);
        foreach (TurretPlate plate in Map.inst.slotsContainer.plates)
            plates.Add(plate);
        return plates;
    }

    /// <summary>
    /// Leaves _levelData and the turrets untouched. The timers go back to zero, so the next level
    /// spawns at once.
    /// </summary>
    public void ResetStage()
    {
        _startGame = false;
        _spawned1 = 0;
        _spawned2 = 0;
        _spawnEnemyTimer1 = 0;
        _spawnEnemyTimer2 = 0;
        foreach (Enemy e in spawnedEnemies)
            Destroy(e.gameObject);
        spawnedEnemies.Clear();
    }

    public void StartAutoMerge()
    {
        TimeManager.inst.tsAutoMerge.EndTime = System.DateTime.Now.AddSeconds(TimeManager.inst.autoMergeDuration);
    }
    public void StartAutoBuy()
    {
        TimeManager.inst.tsAutoBuy.EndTime = System.DateTime.Now.AddSeconds(TimeManager.inst.autoBuyDuration);
    }

    /// <summary>
    /// While the boost is active, the board plates are scanned from last to first once per second.
    /// Each ready, idle turret looks for an equal ready, idle partner, first among the slots and
    /// then among lower-index board plates. Both turrets are flagged AutoMerging so later
    /// iterations skip them during the 0.3 second jump.
    /// </summary>
    void AutoMerge()
    {
        if (TimeManager.inst.tsAutoMerge.RemainingTime > 0)
        {
            _autoMergeTimer = Mathf.MoveTowards(_autoMergeTimer, 0, Time.deltaTime);
            if (_autoMergeTimer == 0)
            {
                _autoMergeTimer = 1;
                for (int i = (Map.inst.platesContainer.plates.Length - 1); i >= 0; i--)
                {
                    Turret to;
                    Turret from = Map.inst.platesContainer.plates[i].Target;
                    if (from == null)
                        continue;
                    if (from.IsReady && !from.IsDragging
                        && !from.AutoMerging)
                    {
                        // Stays null if neither search finds a partner.
                        to = null;
                        foreach (TurretPlate slot in Map.inst.slotsContainer.plates)
                        {
                            if (from.Equal(slot.Target)
                            && slot.Target.IsReady && !slot.Target.IsDragging
                            && !slot.Target.AutoMerging)
                            {
                                to = slot.Target;
                                break;
                            }
                        }
                        if (to == null){
                            for (int j = (i - 1); j >= 0; j--){
                                TurretPlate platform = Map.inst.platesContainer.plates[j];
                                if (from.Equal(platform.Target)
                                && platform.Target.IsReady && !platform.Target.IsDragging
                                && !platform.Target.AutoMerging)
                                {
                                    to = platform.Target;
                                    break;
                                }
                            }
                        }
                        if (from.Equal(to))
                        {
                            from.AutoMerging = true;
                            to.AutoMerging = true;
                            from.transform.DOJump(to.transform.position + new Vector3(0, 0.2f, 0), 1, 1, 0.3f)
                                .SetEase(Ease.Linear)
                                .OnComplete(() =>
                                {
                                    // The plate is cleared before the mover is destroyed. Its
                                    // AutoMerging flag is never reset, since the object goes away.
                                    from.ParentPlate.Target = null;
                                    Destroy(from.gameObject);
                                    to.TowerMerge();
                                    to.AutoMerging = false;
                                });
                        }
                    }
                }
            }
        }
    }

    private float _autoBuyTimer;

    /// <summary>
    /// Fires every 0.33 seconds while the boost is active; BuyTurret still applies its coin and
    /// start checks. The timer keeps clamping at zero while the boost is off.
    /// </summary>
    void AutoBuy()
    {
        _autoBuyTimer = Mathf.MoveTowards(_autoBuyTimer, 0, Time.deltaTime);
        if (_autoBuyTimer == 0 && TimeManager.inst.tsAutoBuy.RemainingTime > 0)
        {
            _autoBuyTimer = 0.33f;
            BuyTurret();
        }
    }

    public void NextLevel()
    {
        ResetStage();
        Level.CurrentLevel++;
    }

    /// <summary>
    /// NextLevel raises CurrentLevel before LevelOver runs, but ResetStage keeps _levelData. Slot
    /// unlocking and the chest therefore refer to the level just won.
    /// </summary>
    public void Victory()
    {
        SoundManager.share.PlaySound("Victory");
        TrackingManager.GetInstance().LevelSuccess(Level.CurrentLevel);
        NextLevel();
        UIController.share.LevelOver(true);
        StartCoroutine(LevelOver());
    }

    public void Defeat()
    {
        SoundManager.share.PlaySound("Defeat");
        TrackingManager.GetInstance().LevelFailed(Level.CurrentLevel);
        _endKey.SetActive(false);
        ResetStage();
        // Drops back one level unless CurrentLevel minus 1 is a multiple of 5. At level 7, 6 % 5 =
        // 1, so the next level is 6; at level 6, 5 % 5 = 0, so it stays 6. StartGame is then
        // invoked by name after one second.
        if ((Level.CurrentLevel - 1) % 5 != 0)
            Level.CurrentLevel--;
        
        UIController.share.LevelOver(false);
        Invoke("StartGame", 1);
    }

    IEnumerator LevelOver()
    {
        yield return new WaitForSeconds(1);
        if (_levelData.unlockNewSlot)
        {
            Map.inst.slotsContainer.plates[_levelData.unlockSlotIndex].IsLocked = false;
        }
        if (_levelData.isBoss)
        {
            yield return new WaitForSeconds(0.1f);
            // The last level's boss gives a diamond chest, and other bosses a gold one.
            ChestType chestType = _levelData.IsLastLevel ? ChestType.Diamond : ChestType.Gold;
            DialogManager.share.OpenChest(chestType);
        }
        yield return new WaitForSeconds(0.1f);
        // After the last level the turrets are saved and the scene changes instead of restarting.
        if (_levelData.IsLastLevel)
        {
            Map.inst.SaveTurrets();
            SceneManager.LoadScene("Loading");
        }
        else
            StartGame();
    }

    /// <summary>
    /// Advances and starts at once, without Victory's sound, tracking or LevelOver rewards.
    /// </summary>
    public void FightBoss()
    {
        NextLevel();
        StartGame();
    }
}
