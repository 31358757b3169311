/*
 * Converts between numbers and a base-62 text form that uses X62 as its digit alphabet, and pulls
 * numbers out of mixed strings. ConvertTo62 and Convert62toNumber are inverses for non-negative
 * values. For example, 125 becomes "CB" and "CB" becomes 125 again.
 */
using UnityEngine;

public class NumberConvert {

    /// <summary>
    /// The position of a character is its digit value. 'A' is 0, 'Z' is 25, '0' is 26 and 'z' is
    /// 61.
    /// </summary>
    private const string X62 = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789abcdefghijklmnopqrstuvwxyz";

    /// <summary>
    /// Converts to X base.
    /// </summary>
    /// <returns>The to X base.</returns>
    /// <param name="val">Value.</param>
    /// <param name="length">Length.</param>
    public static string ConvertTo62(long val, int length = 0)
    {
        string str = string.Empty;

        // Peels off the lowest digit and prepends it on each pass. For 125: 125 % 62 = 1 gives 'B'
        // and val becomes 2.
        while (val >= 62)
        {
            str = X62[(int)(val % 62)] + str;
            val = val / 62;
        }

        // Writes the last, most significant digit. For 125 this is 2, giving 'C', so the result is
        // "CB".
        if (val >= 0)
        {
            str = X62[(int)val] + str;
        }

        // Left-pads with the zero digit 'A' up to length. ConvertTo62(125, 4) gives "AACB", and a
        // longer result is never cut.
        while (str.Length < length)
        {
            str = X62[0] + str;
        }

        return str;
    }


    /// <summary>
    /// 使用62进位序列表示数值
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    static int radix = X62.Length;
    /// <summary>
    /// Sums each character's digit value times 62 raised to its distance from the right end.
    /// Decimal keeps long strings exact, because integer types would overflow sooner.
    /// </summary>
    public static decimal Convert62toNumber(string value)
    {
        decimal result = 0;
        for (int i = 0; i < value.Length; i++)
        {
            int x = value.Length - i - 1;
            result += X62.IndexOf(value[i])*Pow((decimal)radix, x);
        }
        return result;
    }

    /// <summary>
    /// Raises a base to a whole power by repeated multiplication. A power of 0 or below gives 1.
    /// </summary>
    private static decimal Pow(decimal baseNo, decimal x)
    {
        decimal result = 1;
        while (x > 0)
        {
            result *= baseNo;
            x--;
        }
        return result;
    }

    /// <summary>
    /// 字符串找浮点数
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static float FindFloat(string str)
    {
        string numStr = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            char c = str[i];
            // Keeps every digit and dot wherever it appears and joins them, so "x1.5y" gives
            // "1.5". Digits split apart by other text are run together.
            if (char.IsNumber(c) || c == '.') numStr += c.ToString();
        }

        return string.IsNullOrEmpty(numStr) ? 0f : float.Parse(numStr);
    }

    /// <summary>
    /// 字符串找整形
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static int FindInt(string str)
    {
        string numStr = string.Empty;
        for (int i = 0; i < str.Length; i++)
        {
            char c = str[i];
            // Joins all digits into one number, so "Lv12a3" gives 123. A string with no digits
            // gives 0.
            if (char.IsNumber(c)) numStr += c.ToString();
        }

        return string.IsNullOrEmpty(numStr) ? 0 : int.Parse(numStr);
    }
}
