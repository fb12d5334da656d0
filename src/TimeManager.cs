using System;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// A boost's end time, saved under its key; read once, then kept.
/// </summary>
public class TimeSaved
{
    private readonly string _key;
    private DateTime? _endTime;

    public TimeSaved(string key)
    {
        _key = key;
    }

    public DateTime EndTime
    {
        get => _endTime ?? (_endTime = SaveData.Load(_key, DateTime.MinValue)).Value;
        set
        {
            _endTime = value;
            SaveData.Save(_key, value);
        }
    }

    /// <summary>
    /// Whole seconds left, rounded up, so it is above 0 until EndTime is reached; 0 after it.
    /// </summary>
    public int RemainingTime
    {
        get
        {
            var left = (EndTime - DateTime.Now).TotalSeconds;
            return left > 0 ? (int) Math.Ceiling(left) : 0;
        }
    }
}

public class TimeManager : MonoBehaviour
{
    public static TimeManager inst;

    [LabelText("自动合成时长"), SuffixLabel("Seconds", true)]
    public int autoMergeDuration = 300;

    [LabelText("自动购买时长"), SuffixLabel("Seconds", true)]
    public int autoBuyDuration = 300;

    public readonly TimeSaved tsDoubleDamage = new TimeSaved("ts_DoubleDamage");
    public readonly TimeSaved tsDoubleIncome = new TimeSaved("ts_DoubleIncome");
    public readonly TimeSaved tsAutoMerge = new TimeSaved("ts_AutoMerge");
    public readonly TimeSaved tsAutoBuy = new TimeSaved("ts_AutoBuy");

    /// <summary>
    /// When the player last left; never saved reads as now, so a first start gets no offline coins.
    /// </summary>
    public static DateTime OfflineStart
    {
        get => SaveData.Load("OfflineStart", DateTime.Now);
        set => SaveData.Save("OfflineStart", value);
    }

    void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// Hours, minutes and seconds as two digits each: 3725 gives "01:02:05".
    /// </summary>
    public static string ConvertSecondsToHmsTimeString(int seconds)
    {
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
}
