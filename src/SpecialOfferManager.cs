/*
 * Collects special-offer settings in two lists that only grow. Trigger entries pair a level with
 * an available time, and engagement-factor entries pair a min/max range with an offer config.
 * Entries keep their insertion order and duplicates are allowed.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base;

public class SpecialOfferManager : Service
{
    private readonly List<TriggerData> triggerDataConfigs = new List<TriggerData>();
    private readonly List<EngagementFactorData> engagementFactorDataConfigs = new List<EngagementFactorData>();

    public void AddTriggerData(int triggerLevel, int availableTime)
    {
        triggerDataConfigs.Add(new TriggerData(triggerLevel, availableTime));
    }

    public void AddEngagementFactorData(float minEF, float maxEF, SpecialOfferConfig specialOfferConfig)
    {
        // The bounds are stored as given, with no check that minEF is at most maxEF.
        engagementFactorDataConfigs.Add(new EngagementFactorData(minEF, maxEF, specialOfferConfig));
    }

    /// <summary>
    /// An immutable pair holding a trigger level and the time the offer stays available.
    /// </summary>
    private class TriggerData
    {
        public readonly int triggerLevel;
        public readonly int availableTime;

        public TriggerData(int triggerLevel, int availableTime)
        {
            this.triggerLevel = triggerLevel;
            this.availableTime = availableTime;
        }
    }

    /// <summary>
    /// An immutable entry linking an engagement-factor range to the offer it selects.
    /// </summary>
    private class EngagementFactorData
    {
        public readonly float minEF;
        public readonly float maxEF;
        public readonly SpecialOfferConfig specialOffer;

        public EngagementFactorData(float minEF, float maxEF, SpecialOfferConfig specialOffer)
        {
            this.minEF = minEF;
            this.maxEF = maxEF;
            this.specialOffer = specialOffer;
        }
    }
}
