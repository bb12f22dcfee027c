using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The server clock, in milliseconds since 1970-01-01 (UTC), as pushed by the server time message
/// and by replies that carry it. Between syncs it advances with the real time since startup;
/// before the first sync it follows the local clock.
/// </summary>
public class TimeManager
{
    private long syncServerTime;
    private float syncRealTime;

    public TimeManager()
    {
        syncServerTime = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        syncRealTime = Time.realtimeSinceStartup;
    }

    public void SyncServerLongTime(long serverTime)
    {
        syncServerTime = serverTime;
        syncRealTime = Time.realtimeSinceStartup;
    }

    public long GetCurrTimeBaseOnServer()
    {
        return syncServerTime + (long)((Time.realtimeSinceStartup - syncRealTime) * 1000f);
    }

    /// <summary>
    /// The local date and time at which timeLeft milliseconds from the current server time end.
    /// </summary>
    public DateTime GetEndTime(long timeLeft)
    {
        return (GetCurrTimeBaseOnServer() + timeLeft).ToDateTime();
    }

    /// <summary>
    /// The time from the current server time until endTime (a local time from GetEndTime); zero
    /// once it has passed.
    /// </summary>
    public TimeSpan GetTimeLeft(DateTime endTime)
    {
        TimeSpan left = endTime - GetCurrTimeBaseOnServer().ToDateTime();
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    /// <summary>
    /// A server time in milliseconds as a local month and day, e.g. "03/21".
    /// </summary>
    public string GetServerDataToStr_Month(long serverTime)
    {
        return serverTime.ToDateTime().ToString("MM/dd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A server time in milliseconds as a local date, e.g. "2016/03/21".
    /// </summary>
    public string GetServerDataToStr_Year(long serverTime)
    {
        return serverTime.ToDateTime().ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The current server time, in the same form as GetServerDataToStr_Year.
    /// </summary>
    public string GetNowLongDateTime()
    {
        return GetServerDataToStr_Year(GetCurrTimeBaseOnServer());
    }
}
