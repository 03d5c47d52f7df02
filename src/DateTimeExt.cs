/*
 * Converts between DateTime and Java-style millisecond timestamps counted from 1970, in local and
 * UTC forms, and works out dates relative to today.
 */
using System;

public static class DateTimeExt
{
    private static readonly DateTime javaEpoch;
    private static readonly DateTime winEpoch;
    private static readonly long epochDiff;

    static DateTimeExt()
    {
        javaEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        winEpoch  = new DateTime(1601, 1, 1, 0, 0, 0, 0);

        // Milliseconds from 1601, the file-time origin, to 1970, that is 11,644,473,600,000;
        // subtracting it turns file time in milliseconds into Java time.
        epochDiff = (javaEpoch.ToFileTimeUtc() - winEpoch.ToFileTimeUtc()) / TimeSpan.TicksPerMillisecond;
    }

    public static long toJava(this DateTime date)
    {
        // ToFileTime treats an unspecified-kind date as local and converts it to UTC, while
        // toJavaUtc takes it as UTC already; both throw for dates before 1601.
        return (date.ToFileTime() / TimeSpan.TicksPerMillisecond) - epochDiff;
    }

    public static DateTime toDate(long javaTime)
    {
        return DateTime.FromFileTime((javaTime + epochDiff) * TimeSpan.TicksPerMillisecond);
    }

    public static long toJavaUtc(this DateTime dateTime)
    {
        return (dateTime.ToFileTimeUtc() / TimeSpan.TicksPerMillisecond) - epochDiff;
    }

    public static DateTime toDateUtc(long javaTime)
    {
        return DateTime.FromFileTimeUtc((javaTime + epochDiff) * TimeSpan.TicksPerMillisecond);
    }

    public static DateTime nextDayAt(int hours, int minutes)
    {
        // Midnight today plus one day and the given hours and minutes.
        return DateTime.Today.Add(new TimeSpan(1, hours, minutes, 0));
    }

    public static DateTime getNextWeekday(DateTime start, DayOfWeek day)
    {
        // Adding 7 before % 7 keeps the offset in 0..6; a start already on the target day gives 0,
        // so the same date and time come back.
        int daysToNextDay = ((((int)day) - ((int)start.DayOfWeek)) + 7) % 7;
        return start.AddDays(daysToNextDay);
    }
}
