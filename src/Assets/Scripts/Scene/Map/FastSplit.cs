/*
 * Splits a string on a possibly multi-character separator, using a hand-written IndexOf and
 * Substring loop for inputs under 1024 characters and String.Split with StringSplitOptions.None
 * for longer ones.
 */
using System;
using System.Collections.Generic;

public class FastSplit
{
    public static string[] StringSplit(string input, string separator)
    {
        // input must be non-null: reading Length here throws before CustomSplit's own null check
        // can run.
        if (input.Length < 1024)
        {
            return CustomSplit(input, separator);
        }
        //长字符串的话可能自定义方法效率比较低 字符串越长 substring方法需要切的次数越多
        return DefaultSplit(input, separator);
    }

    private static string[] DefaultSplit(string input, string separator)
    {
        return input.Split(new[] { separator }, StringSplitOptions.None);
    }

    private static string[] CustomSplit(string input, string separator)
    {
        // Empty input or separator, or input shorter than the separator, gives a one-element array
        // holding input unchanged.
        if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(separator) || input.Length < separator.Length)
        {
            return new[] { input };
        }
        List<string> result = new List<string>();
        string str = input;
        int separatorLength = separator.Length;
        int inputLength = input.Length;

        string outString = string.Empty;
        int index = 0;
        // index counts consumed characters; each pass takes the text before the next separator, so
        // "a,,b" with "," yields "a", "", "b".
        while (index < inputLength)
        {
            int splitIndex = str.IndexOf(separator);
            if (splitIndex == -1)
            {
                outString = str;
                str = string.Empty;
                index += outString.Length;
            }
            else
            {
                outString = str.Substring(0, splitIndex);
                // Keeps only the text after the separator, so the next IndexOf searches the
                // remainder from its start.
                str = (splitIndex + separatorLength > str.Length) ? string.Empty : str.Substring(splitIndex + separatorLength);
                index += splitIndex + separatorLength;
            }
            result.Add(outString);
        }
        return result.ToArray();
    }

}
