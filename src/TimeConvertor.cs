using System;

/// <summary>
/// Converts between DateTime and Unix time in whole seconds, and keeps the live-ops server's clock
/// offset.
/// </summary>
public static class TimeConvertor
{
    private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static DateTime serverTime;
    public static TimeSpan deltaTime;

    /// <summary>
    /// Local time corrected by the server offset. deltaTime stays zero until the live-ops server
    /// has answered.
    /// </summary>
    public static DateTime CurrentTime
    {
        get { return DateTime.Now + deltaTime; }
    }

    /// <summary>
    /// A local time is converted to UTC first, so it comes back from UnixTimeToDateTime as the
    /// same instant in UTC.
    /// </summary>
    public static long DateTimeToUnixTime(DateTime dateTime)
    {
        return (long)(dateTime.ToUniversalTime() - unixEpoch).TotalSeconds;
    }

    public static DateTime UnixTimeToDateTime(string unixTime)
    {
        return unixEpoch.AddSeconds(long.Parse(unixTime));
    }
}
