namespace Advertisement
{
    /// <summary>
    /// How a shown ad ended; only Finished earns the reward.
    /// </summary>
    public enum AdShowResult
    {
        Finished,
        Skipped,
        Clicked,
        Failed
    }
}
