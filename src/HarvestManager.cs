/*
 * Pays out a periodic coin salary. The amount is a base salary plus harvestCoin from each passed
 * chunk and harvestReward from each finished pyramid. It is claimable once interval seconds have
 * passed since the last harvest, or when an external flag allows it. Harvest credits coins, raises
 * an event, restarts the interval and saves. It then replaces pending notifications with one timed
 * for the next payout.
 */
using System;
using System.Linq;
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Base.PersistentData;
using SeganX;
using Solitaire.Utiltiy.Base;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HarvestManager : Service
{
    private double interval;
    private int defaultSalary;

    private DateTime lastHarvestTime;

    private bool externallyHarvestAvailable;

    public HarvestManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void Init(double interval, int defaultSalary)
    {
        this.interval = interval;
        this.defaultSalary = defaultSalary;
    }

    public int DefaultSalary()
    {
        return defaultSalary;
    }

    public void SetExternallyHarvestAvailable(bool externallyHarvestAvailable)
    {
        this.externallyHarvestAvailable = externallyHarvestAvailable;
    }

    public bool ExternallyHarvestAvailable()
    {
        return externallyHarvestAvailable;
    }

    public void SetLastHarvestTime(DateTime lastHarvestTime)
    {
        this.lastHarvestTime = lastHarvestTime;
    }

    public DateTime LastHarvestTime()
    {
        return lastHarvestTime;
    }

    public bool IsHarvestButtonAvailable()
    {
        return ServiceLocator.Find<ChunkManager>().IsFirstChunkFinished();
    }

    public bool IsHarvestAvailable()
    {
        // Either condition suffices: the elapsed interval or the external flag.
        return RemainingTime().TotalSeconds <= 0 || externallyHarvestAvailable;
    }

    private TimeSpan IntervalTimeSpan()
    {
        return TimeSpan.FromSeconds(interval);
    }

    private TimeSpan ElapsedTime()
    {
        return DateTime.Now - LastHarvestTime();
    }

    public TimeSpan RemainingTime()
    {
        return IntervalTimeSpan() - ElapsedTime();
    }

    public void Harvest()
    {
        var harvestAmount = CurrentHarvestAmount();
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), harvestAmount);
        var harvestId = MathExtra.UniqueNumberString();
        ServiceLocator.Find<EventManager>().Propagate(new MapHarvestEvent(harvestId), this);
        // The time is reset before saving, so the persisted state already holds the new start, and
        // the flag is cleared so the next harvest waits.
        lastHarvestTime = DateTime.Now;
        SetExternallyHarvestAvailable(false);
        ServiceLocator.Find<PersistentDataManager>().Save();
        ServiceLocator.Find<NotificationManager>().CancelAllNotification();
        // Called right after the reset, RemainingTime is about the full interval, so the
        // notification fires when the next harvest is due.
        ServiceLocator.Find<NotificationManager>().SetNotification((long)RemainingTime().TotalSeconds, "باباشاه", "مواجب شما آماده است. دست بجنبان و چیره بازی فرما!", -1);
    }

    public int CurrentHarvestAmount()
    {
        var allChunkDatas = ServiceLocator.Find<ChunkManager>().GetAllData();
        // For example, a salary of 100 with passed chunks worth 50 and 70 and one finished pyramid
        // worth 30 totals 250.
        var harvestAmount = defaultSalary + allChunkDatas.Where(chunk => chunk.isPassed).Sum(chunk => chunk.config.harvestCoin);
        var allPyramidDatas = ServiceLocator.Find<PyramidManager>().GetAllData();
        harvestAmount += allPyramidDatas.Where(pyramid => pyramid.isFinished).Sum(pyramid => pyramid.config.harvestReward);

        return harvestAmount;
    }
}
