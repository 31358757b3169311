/*
 * Reads a list of directory paths from a text file one folder above Application.dataPath.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class RemoveAllEmptyDirectories
{
    public static void Remove()
    {
    }
    public static string[] ReadOldSetting()
    {
        string path = Application.dataPath + "/../EmptyDirectorList.txt";
        // A missing file yields an empty array, not null.
        if (!File.Exists(path))
            return new string[0];
        List<string> paths = new List<string>();
        string[] strs = File.ReadAllLines(path);
        for(int i=0;i<strs.Length;i++)
        {
            // Backslashes become forward slashes before the duplicate check, so "a\b" and "a/b"
            // count once; first-seen order is kept.
            string str = strs[i].Replace("\\","/");
            if (!paths.Contains(str))
                paths.Add(str);
        }
        return paths.ToArray();
    }
}
