/*
 * Static helpers that convert between DateTime and epoch counts, parse 12-hour clock strings,
 * shift times by fractional-hour UTC offsets and supply fixed 6:00 and 18:00 sun times.
 */
#region

using System;
using System.Globalization;
using UnityEngine;

#endregion

namespace TALROVEX.Utils
{
public static class DateTimeUtils
{
    #region Variables

    /// <summary>
    /// The Unix epoch, with UTC kind, which every conversion below counts from.
    /// </summary>
    private static readonly DateTime _Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, new GregorianCalendar(), DateTimeKind.Utc);

    private static readonly TimeSpan _DefaultSunSet = new TimeSpan(18, 0, 0);

    private static readonly TimeSpan _DefaultSunRize = new TimeSpan(6, 0, 0);

    #endregion

    #region Public methods

    /// <summary>
    /// Get date from java milliseconds.
    /// </summary>
    /// <param name="javaMilliseconds">
    /// Milliseconds since epoch.
    /// </param>
    /// <returns>
    /// .NET DateTime instance representing the date.
    /// </returns>
    public static DateTime getDateFromJavaMilliseconds(long javaMilliseconds)
    {
        // Milliseconds become ticks (10,000 each), so 1,000 gives one second after the epoch, and
        // the result is then converted to local time.
        var dt = _Epoch.Add(new TimeSpan(javaMilliseconds * TimeSpan.TicksPerMillisecond));
        return dt.ToLocalTime();
    }

    public static DateTime getDateTimeFromUnixTimestamp(long seconds)
    {
        // Unlike the millisecond variant, the result keeps UTC kind and is not converted to local
        // time.
        return _Epoch.AddMilliseconds(seconds * 1000);
    }

    /// <summary>
    /// Get java milliseconds from date.
    /// </summary>
    /// <param name="dt">
    /// Date.
    /// </param>
    /// <returns>
    /// Milliseconds from epoch.
    /// </returns>
    public static long getJavaMillisecondsFromDate(DateTime dt)
    {
        var ts = (dt.ToUniversalTime() - _Epoch);
        // Integer division drops leftover sub-millisecond ticks; dates before the epoch give
        // negative values.
        return ts.Ticks / TimeSpan.TicksPerMillisecond;
    }

    public static TimeSpan getDefaultSunSet()
    {
        return _DefaultSunSet;
    }

    public static TimeSpan getDefaultSunRize()
    {
        return _DefaultSunRize;
    }

    public static TimeSpan? extractTimeFromAMFormat(String src)
    {
        if (src == null) return null;

        try
        {
            string format = "h:mm tt";

            // The format takes input like "6:45 PM", giving 18:45; text that does not match makes
            // the parse throw, and the catch turns that into null.
            DateTime dt = DateTime.ParseExact(src, format, CultureInfo.InvariantCulture);
            return dt.TimeOfDay;
        }
        catch (Exception)
        {
            return null;
        }
    }

    #endregion

    #region Internal methods

    internal static TimeSpan? addUtcOffset(double utcOffset, TimeSpan timeSpan)
    {
        // Hours become ticks, so 5.5 gives 5 h 30 min. Adding to today's date and taking TimeOfDay
        // wraps across midnight: 22:00 plus 3 gives 01:00, and 02:00 minus 5 gives 21:00. This
        // overload never returns null.
        DateTime dt = DateTime.Now.Date.Add(timeSpan.Add(new TimeSpan((long) (utcOffset*60d*60d*1000d*TimeSpan.TicksPerMillisecond))));
        return dt.TimeOfDay;
    }

    internal static DateTime addUtcOffset(double utcOffset, DateTime dt)
    {
        // Shifts the full DateTime with no wrapping, so the date can change.
        return dt.Add(new TimeSpan((long) (utcOffset*60d*60d*1000d*TimeSpan.TicksPerMillisecond)));
    }

    #endregion
}
}
