using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's level, saved through SaveData, and the level data read from Resources/Levels.json.
/// </summary>
public static class Level
{
    private static List<LevelData> _levels;

    public static int CurrentLevel
    {
        get => SaveData.Load("CurrentLevel", 1);
        set
        {
            SaveData.Save("CurrentLevel", value);
            if (value > BestLevel)
                BestLevel = value;
        }
    }

    public static int BestLevel
    {
        get => SaveData.Load("BestLevel", 1);
        private set => SaveData.Save("BestLevel", value);
    }

    /// <summary>
    /// 5 coins a turret on levels 1-5, 5 more for each later chapter of five levels.
    /// </summary>
    public static int BuyTurretCosts => (CurrentLevel - 1) / 5 * 5 + 5;

    /// <summary>
    /// Levels count from 1 through the chapters in order; levels past the last one replay it.
    /// </summary>
    public static LevelData GetLevelData(int level)
    {
        if (_levels == null)
        {
            _levels = new List<LevelData>();
            var table = JsonUtility.FromJson<LevelTable>(Resources.Load<TextAsset>("Levels").text);
            foreach (var chapter in table.chapters)
            {
                foreach (var data in chapter.levels)
                    data.chapter = chapter;
                _levels.AddRange(chapter.levels);
            }
        }

        return _levels[Mathf.Clamp(level, 1, _levels.Count) - 1];
    }

    [Serializable]
    private class LevelTable
    {
        public List<Chapter> chapters;
    }
}

[Serializable]
public class Chapter
{
    public List<LevelData> levels;
}

[Serializable]
public class LevelData
{
    public bool isBoss;
    public bool unlockNewSlot;
    public int unlockSlotIndex;
    public LevelWave wave1;
    public LevelWave wave2;

    [NonSerialized] internal Chapter chapter;

    public int EnemyAmount => wave1.EnemyAmount + wave2.EnemyAmount;

    public bool IsLastLevel => chapter.levels[chapter.levels.Count - 1] == this;
}

/// <summary>
/// One wave: its enemies spawn in order, one every interval seconds.
/// </summary>
[Serializable]
public class LevelWave
{
    public float interval;
    public List<LevelEnemy> enemies;

    public int EnemyAmount => enemies.Count;

    /// <summary>
    /// n counts from 1.
    /// </summary>
    public LevelEnemy GetEnemyData(int n)
    {
        return enemies[n - 1];
    }
}

[Serializable]
public class LevelEnemy
{
    public string enemyId;
    public int wayIndex;
    public int hp;
    public float speed;
    public int award;
}
