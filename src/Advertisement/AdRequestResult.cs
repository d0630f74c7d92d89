namespace Advertisement
{
    /// <summary>
    /// Why an ad could not be loaded or shown; None when a show reported no request problem.
    /// </summary>
    public enum AdRequestResult
    {
        None,
        AdAvailable,
        NoAdAvailable,
        NoAdReady,
        NoConnection,
        InvalidUnit,
        PlatformNotAvailable,
        UnknownError
    }
}
