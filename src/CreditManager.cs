/*
 * Holds configured coin rewards, cooldowns in seconds and share links, plus per-channel claim
 * state. WhatsApp, SMS and advertisement use timestamps: remaining time is the interval minus time
 * since the last action on the local clock, and a positive result counts as still claimed.
 * Instagram, Telegram and rating use one-time flags. Each Done method records state and saves;
 * each ClaimReward method also adds coins to ConsumableInventory first.
 */
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Base.PersistentData;
using System;

public class CreditManager : Service
{
    /// <summary>
    /// Reward amounts are coin counts passed to ConsumableInventory.
    /// </summary>
    public int advertisementInterval;
    public int adveritsementReward;
    public int whatsappInterval;
    public int whatsappReward;
    public int instagramReward;
    public int telegramReward;
    public int smsInterval;
    public int smsReward;
    public int rateReward;

    public string instagramLink;
    public string telegramLink;
    public string shareText;
    public string googleSurveyUrl;

    private bool isClaimedInstagramReward;
    private bool isClaimedTelegramReward;
    private bool isClaimedWhatsappReward;
    private bool isClaimedSmsReward;
    private bool isClaimedRateReward;

    /// <summary>
    /// These stay DateTime.MinValue until set, which leaves every timed channel available.
    /// </summary>
    private DateTime lastAdvertisementTime;
    private DateTime lastWhatsappTime;
    private DateTime lastSmsTime;

    public CreditManager()
    {
        ServiceLocator.Find<ConfigurationManager>().Configure<CreditManager>(this);
    }

    public void Init(int advertisementInterval, int adveritsementReward, int whatsappInterval, int whatsappReward, int instagramReward, int telegramReward,
        int smsInterval, int smsReward, int rateReward, string instagramLink, string telegramLink, string shareText, string googleSurveyUrl)
    {
        // Assigns every configurable value; intervals are in seconds, as IntervalTimeSpan reads
        // them.
        this.advertisementInterval = advertisementInterval;
        this.adveritsementReward = adveritsementReward;
        this.whatsappInterval = whatsappInterval;
        this.whatsappReward = whatsappReward;
        this.instagramReward = instagramReward;
        this.telegramReward = telegramReward;
        this.smsInterval = smsInterval;
        this.smsReward = smsReward;
        this.rateReward = rateReward;
        this.instagramLink = instagramLink;
        this.telegramLink = telegramLink;
        this.shareText = shareText;
        this.googleSurveyUrl = googleSurveyUrl;
    }

    public void SetInstagramClaimState(bool state)
    {
        isClaimedInstagramReward = state;
    }

    public bool IsClaimedInstagramReward()
    {
        return isClaimedInstagramReward;
    }
    
    public void SetTelegramClaimState(bool state)
    {
        isClaimedTelegramReward = state;
    }

    public bool IsClaimedTelegramReward()
    {
        return isClaimedTelegramReward;
    }

    public bool IsClaimedWhatsappReward()
    {
        // True while the cooldown runs: with whatsappInterval 3600 and the last share 20 minutes
        // ago, 40 minutes remain, so this returns true; after an hour it turns false.
        return WhatsappRemainingTime().TotalSeconds > 0;
    }

    public bool IsClaimedSmsReward()
    {
        return SmsRemainingTime().TotalSeconds > 0;
    }

    public void SetRateClaimState(bool state)
    {
        isClaimedRateReward = state;
    }

    public bool IsClaimedRateReward()
    {
        return isClaimedRateReward;
    }

    public void SetLastAdvertisementTime(DateTime lastAdvertisementTime)
    {
        this.lastAdvertisementTime = lastAdvertisementTime;
    }

    public TimeSpan SmsRemainingTime()
    {
        // Negative once the interval has passed; a never-set time is DateTime.MinValue, giving a
        // large negative span, so the channel reads as available.
        return IntervalTimeSpan(smsInterval) - ElapsedTime(LastSmsTime());
    }

    public TimeSpan WhatsappRemainingTime()
    {
        return IntervalTimeSpan(whatsappInterval) - ElapsedTime(LastWhatsappTime());
    }

    public TimeSpan AdvertisementRemainingTime()
    {
        return IntervalTimeSpan(advertisementInterval) - ElapsedTime(LastAdvertisementTime());
    }

    public void SetLastWhatsappTime(DateTime lastWhatsappTime)
    {
        this.lastWhatsappTime = lastWhatsappTime;
    }

    public DateTime LastWhatsappTime()
    {
        return lastWhatsappTime;
    }

    public void SetLastSmsTime(DateTime lastSmsTime)
    {
        this.lastSmsTime = lastSmsTime;
    }

    public DateTime LastSmsTime()
    {
        return lastSmsTime;
    }

    public DateTime LastAdvertisementTime()
    {
        return lastAdvertisementTime;
    }

    private TimeSpan IntervalTimeSpan(int interval)
    {
        return TimeSpan.FromSeconds(interval);
    }

    private TimeSpan ElapsedTime(DateTime lastTime)
    {
        // Uses DateTime.Now, so the result moves with changes to the device clock or time zone.
        return DateTime.Now - lastTime;
    }

    public void AdvertisementDone()
    {
        // Starts the advertisement cooldown without granting coins.
        lastAdvertisementTime = DateTime.Now;
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void AdvertisementClaimReward()
    {
        // Grants the coins, propagates the completion with a string tag and the amount, then
        // restarts the cooldown and saves.
        int rewardValue = adveritsementReward;
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), rewardValue);
        ServiceLocator.Find<EventManager>().Propagate(new AdCompleteEvent("tapsell", rewardValue), this);
        lastAdvertisementTime = DateTime.Now;
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void WhatsappDone()
    {
        // WhatsApp cooldown restarts without a reward; WhatsappClaimReward does the same after
        // adding coins.
        lastWhatsappTime = DateTime.Now;
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void WhatsappClaimReward()
    {
        int rewardValue = whatsappReward;
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), rewardValue);
        lastWhatsappTime = DateTime.Now;
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void TelegramDone()
    {
        // Marks Telegram done with no coins; IsClaimedTelegramReward then stays true until
        // SetTelegramClaimState resets it.
        SetTelegramClaimState(true);
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void TelegramClaimReward()
    {
        int rewardValue = telegramReward;
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), rewardValue);
        SetTelegramClaimState(true);
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void SmsDone()
    {
        lastSmsTime = DateTime.Now;
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void SmsClaimReward()
    {
        // SMS reward repeats: coins are added and the cooldown restarts, so it is available again
        // after smsInterval seconds.
        int rewardValue = smsReward;
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), rewardValue);
        lastSmsTime = DateTime.Now;
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void InstagramDone()
    {
        SetInstagramClaimState(true);
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void InstagramClaimReward()
    {
        // One-time reward: sets the flag that IsClaimedInstagramReward reads, but does not check
        // it before adding coins.
        int rewardValue = instagramReward;
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), rewardValue);
        SetInstagramClaimState(true);
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void RateDone()
    {
        SetRateClaimState(true);
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    public void RateClaimReward()
    {
        // Same pattern for rating: coins, then the flag, then Save.
        int rewardValue = rateReward;
        ServiceLocator.Find<ConsumableInventory>().Add(new ConsumableCoin(), rewardValue);
        SetRateClaimState(true);
        ServiceLocator.Find<PersistentDataManager>().Save();
    }
}
