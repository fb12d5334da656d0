/*
 * Data for one store item, with a daily limit and a cooldown on free claims. FreeTimesToday caches
 * a count saved under a key per day, and its setter stamps LastDateTime. FreeLeftTime measures the
 * cooldown from that stamp, and FreeForVideoNow, InCd and SoldOut are derived from these values.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;
using UnityEngine.UI;

public class StoreItemData : MonoBehaviour
{
    public Sprite icon;
    public StoreItemType type;
    public string id;
    public string displayName;
    public int amount;
    public int price;

    [LabelText("可否免费获取")]
    public bool freeForVideo;

    [LabelText("每天免费次数上限"), ShowIf("freeForVideo", true)]
    public int freeTimesPerDay;

    [LabelText("免费获取间隔"), SuffixLabel("Seconds", Overlay = true), ShowIf("freeForVideo", true)]
    public int freeInterval;

    public bool FreeForVideoNow
    {
        get
        {
            // Example: freeTimesPerDay 3 with 3 claims today gives false; with 2 claims and
            // FreeLeftTime 0 it gives true.
            if(!freeForVideo
                || FreeTimesToday >= freeTimesPerDay
                || FreeLeftTime > 0)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Negative if the saved count exceeds freeTimesPerDay, e.g. after the limit is lowered; the
    /// item is then sold out.
    /// </summary>
    public int RemainingFreeTimes => freeTimesPerDay - FreeTimesToday;

    [NonSerialized]
    private int _freeTimesToday = -1;
    [NonSerialized]
    private DateTime _freeTimesDay;
    public int FreeTimesToday
    {
        get
        {
            // Reloads when the day changes; the key includes the date, so a new day reads a fresh
            // key and starts at the default 0.
            if(_freeTimesToday == -1 || _freeTimesDay != DateTime.Today)
            {
                _freeTimesDay = DateTime.Today;
                _freeTimesToday = SaveData.Load(id + DateTime.Today, 0);
            }

            return _freeTimesToday;
        }
        set
        {
            if(_freeTimesToday == value)
            {
                return;
            }

            _freeTimesToday = value;
            SaveData.Save(id + DateTime.Today, value);

            // Recording the claim time restarts the cooldown measured by FreeLeftTime; an
            // unchanged value returns above and stamps nothing.
            LastDateTime = DateTime.Now;
        }
    }

    [NonSerialized]
    private DateTime _lastDateTime = DateTime.MinValue;
    public DateTime LastDateTime
    {
        get
        {
            if(_lastDateTime == DateTime.MinValue)
            {
                // With nothing saved, the default lies freeInterval seconds in the past, so the
                // first claim has no cooldown.
                _lastDateTime = SaveData.Load("LDT_" + id, DateTime.Now.AddSeconds(-freeInterval));
            }

            return _lastDateTime;
        }
        set
        {
            if(_lastDateTime == value)
            {
                return;
            }

            _lastDateTime = value;
            SaveData.Save("LDT_" + id, value);
        }
    }

    public int FreeLeftTime
    {
        get
        {
            TimeSpan ts = DateTime.Now - LastDateTime;
            // Example: freeInterval 300 and 120 seconds since the last claim give 180; after 400
            // seconds the -100 is clamped to 0.
            int left = freeInterval - (int)(ts.TotalSeconds);
            return left >= 0 ? left : 0;
        }
    }

    public bool InCd => price == 0 && FreeLeftTime > 0;
    public bool SoldOut => price == 0 && RemainingFreeTimes <= 0;
}
