/*
 * Converts between DateTime and eight-digit date strings. Parsing reads fixed substrings and
 * returns local midnight, and throws on input that is too short or not numeric.
 */
using System;

/// <summary>
/// a short date operation helper : YYYYMMDD
/// </summary>
public class ShortDate
{
    public static string Date2String(DateTime time)
    {
        return time.ToString("yyyyMMdd");
    }

    public static DateTime String2Date(string time)
    {
        int year = int.Parse(time.Substring(0, 4));
        int month = int.Parse(time.Substring(4, 2));
        int day = int.Parse(time.Substring(6, 2));
        return new DateTime(year, month, day, 0, 0, 0, DateTimeKind.Local);
    }
}
