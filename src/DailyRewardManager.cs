/*
 * Grants a periodic reward of coins and free level entries. It is claimable once interval seconds
 * have passed since the last claim time and an external flag is also set.
 * CalculateAndGetDailyReward rolls a random amount scaled by the highest played chunk and keeps
 * it. ClaimDailyRewardReward pays that stored amount, so it must come after the roll.
 * ClaimDailyRewardTime restarts the interval separately.
 */
using System;
using Norbevex.Foundation.Base;
using UnityEngine;
using Norbevex.Foundation.Base.Configuration;
using Solitaire.Utiltiy.Base;
using Norbevex.Foundation.Base.PersistentData;
using SeganX;

public class DailyRewardManager : Service
{
    private double interval;
    private int basicFreeCoin1, basicFreeCoin2, maxFreeEntry;

    private DailyRewardData lastDailyRewardData;

    private DateTime lastDailyRewardTime;

    private bool externallyDailyRewardAvailable;

    public DailyRewardManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure(this);
    }

    public void Init(double interval,int basicFreeCoin1, int basicFreeCoin2, int maxFreeEntry)
    {
        this.interval = interval;
        this.basicFreeCoin1 = basicFreeCoin1;
        this.basicFreeCoin2 = basicFreeCoin2;
        this.maxFreeEntry = maxFreeEntry;
    }

    public void SetLastDailyRewardTime(DateTime lastDailyRewardTime)
    {
        this.lastDailyRewardTime = lastDailyRewardTime;
    }

    public void SetExternallyDailyRewardAvailable(bool externallyDailyRewardAvailable)
    {
        this.externallyDailyRewardAvailable = externallyDailyRewardAvailable;
    }

    public bool ExternallyDailyRewardAvailable()
    {
        return externallyDailyRewardAvailable;
    }

    public DateTime LastDailyRewardTime()
    {
        return lastDailyRewardTime;
    }

    public bool IsDailyRewardAvailable()
    {
        // Both conditions are required here, unlike harvest availability, where either one
        // suffices.
        return RemainingTime().TotalSeconds <= 0 && externallyDailyRewardAvailable;
    }

    private TimeSpan IntervalTimeSpan()
    {
        return TimeSpan.FromSeconds(interval);
    }

    private TimeSpan ElapsedTime()
    {
        return DateTime.Now - LastDailyRewardTime();
    }

    public TimeSpan RemainingTime()
    {
        // For example, an interval of 86400 with 3600 seconds elapsed leaves 82800 seconds; an
        // overdue reward gives a negative span.
        return IntervalTimeSpan() - ElapsedTime();
    }

    public DailyRewardData CalculateAndGetDailyReward()
    {
        CalculateAndStoreReward();
        return GetDailyRewardData();
    }

    public DailyRewardData GetDailyRewardData()
    {
        return lastDailyRewardData;
    }

    private void CalculateAndStoreReward()
    {
        int maxPlayedChunkId = ServiceLocator.Find<ChunkManager>().MaxPlayedChunk();
        float maxPlayedChunkModifier = ServiceLocator.Find<ChunkManager>().GetChunkDataById(maxPlayedChunkId).config.chunkModifier;

        // For example, base coins 1000 and 3000 with modifier 1.5 give a range of 1500 to 4500. A
        // roll of 2730 floors to 2500, and a result below 500 floors to 0 and becomes 500.
        float firstCoin = basicFreeCoin1 * maxPlayedChunkModifier;
        float lastCoin = basicFreeCoin2 * maxPlayedChunkModifier;
        int pickedCoin = (int)(UnityEngine.Random.Range(firstCoin, lastCoin) / 500) * 500;
        if (pickedCoin == 0)
        {
            pickedCoin = 500;
        }
        
        // Unity's integer Random.Range excludes the upper bound, so entries run from 0 to
        // maxFreeEntry minus one.
        int pickedEntry = UnityEngine.Random.Range(0, maxFreeEntry);
        lastDailyRewardData = new DailyRewardData(pickedCoin, pickedEntry);
    }


    public void ClaimDailyRewardReward()
    {
        // Pays the stored roll, so lastDailyRewardData must have been produced by
        // CalculateAndGetDailyReward first.
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), lastDailyRewardData.coin);
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableLevelEntry(), lastDailyRewardData.freeEntry);
        ServiceLocator.Find<EventManager>().Propagate(new BonusEvent("on_demand", "free_entry", -1, "daily_reward", lastDailyRewardData.coin), this);
        ServiceLocator.Find<PersistentDataManager>().Save();
    }
    public void ClaimDailyRewardTime()
    {
        // Resetting the time to now restarts the full interval before the next reward.
        lastDailyRewardTime = DateTime.Now;
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public class DailyRewardData
    {
        public int coin, freeEntry;

        public DailyRewardData(int coin, int freeEntry)
        {
            this.coin = coin;
            this.freeEntry = freeEntry;
        }
    }
}
