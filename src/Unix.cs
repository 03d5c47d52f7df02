/*
 * Converts between DateTime values, formatted strings and int seconds since the Unix epoch. The
 * parsing methods catch any failure and fall back to the epoch, so a bad string yields 0 or the
 * epoch itself rather than an exception.
 */
using System;
using System.Globalization;

public abstract class Unix
{
	public const string YearMonthDaysHoursMinutesSeconds = "yyyy-MM-dd HH:mm tt";
	public const string YearMonthDays = "yyyy-MM-dd";
	
	
	protected Unix ()
    {
	}

    public static int GetCurrent ()
    {
        // The (int) cast truncates fractional seconds.
        TimeSpan timeSpan = DateTime.UtcNow - new DateTime (1970, 1, 1);

        int timestamp = (int)timeSpan.TotalSeconds;
        return timestamp;
    }

    public static int ToUnix (string timestamp)
    {
        DateTime result = new DateTime ();

        try {
            result = DateTime.ParseExact (timestamp, YearMonthDaysHoursMinutesSeconds, null); //"yyyy-MM-dd HH:mm tt"
        } catch {
            // A string that does not match the format therefore converts to 0.
            result = new DateTime (1970, 1, 1);
        }

        return ToUnix (result);
    }

    public static int ToUnix (DateTime dateTime)
    {
        // The DateTime's Kind is ignored, so a local time is counted as if it were UTC; one day
        // past the epoch gives 86400.
        TimeSpan timeSpan = dateTime - new DateTime (1970, 1, 1);

        int timestamp = (int)timeSpan.TotalSeconds;
        return timestamp;
    }

    public static DateTime ToDateTime (string mySqlTimestamp)
    {
        DateTime dt = new DateTime ();

        try {
            // Accepts any format the invariant culture can parse, not only the two constants.
            dt = DateTime.Parse (mySqlTimestamp, CultureInfo.InvariantCulture);
        } catch {
            dt = new DateTime (1970, 1, 1);
        }

        return dt;
    }

    public static string DateTimeToString (DateTime dateTime)
    {
        return dateTime.ToString (YearMonthDays, CultureInfo.InvariantCulture); //yyyy-MM-dd
    }

}
