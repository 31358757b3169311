/*
 * Holds translated strings loaded from a CSV table, where each key maps to one column per
 * language, and picks the column for Localization.language with PRC as the fallback. The table
 * loads itself on the first lookup from the StringTable resource, or Load can be given CSV text
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;

using DataTable;
// 各种语言翻译表的单例
// 可以内部加载或者外部加载，内部加载是按照资源目录配置的语言-》加载资源-》加载内存，外部加载是以指定的语言对应的资源-》加载到内存
public class StringTable {
    static private bool m_hasInit = false;
    static private Dictionary<string, string[]> m_dictionary = new Dictionary<string, string[]>();
    static private Dictionary<string, int> m_head = new Dictionary<string, int>();
    public const string STRING_TABLE_RESOURCE = "StringTable";
    public const string DEFAULT_LANGUAGE = "PRC";

    public static string Get(string key) {
        string str;
        if (TryGet(key, out str)) {
            return str;
        }

        return key;
    }

    public static bool TryGet(string key, out string result) {
        result = string.Empty;
        if (string.IsNullOrEmpty(key)) {
            // A null or empty key counts as found with an empty result, so Get returns an empty
            // string for it.
            return true;
        }
        // 如果没有初始化，要自动加载 
        if (!m_hasInit) {
            Load();
        }

        string[] translations;
        int index = LanguageIndex;
        // A language column beyond the row's length counts as not found, so Get returns the key
        // itself; an empty cell falls back to the first column.
        if (m_dictionary.TryGetValue(key, out translations) && translations.Length > 0 && index < translations.Length) {
            result = translations[index];
            if (string.IsNullOrEmpty(result)) {
                result = (translations.Length > 0 ? translations[0] : key);
            }
            return true;
        }

        // 没有找到，主动用Key做返回
        return false;
    }

    // 当前索引
    static int LanguageIndex {
        get {
            if (!m_head.ContainsKey(Localization.language)) {
                // An unknown language uses the PRC column; if the header has no PRC column either,
                // the dictionary lookup throws.
                return m_head[DEFAULT_LANGUAGE];
            }
            return m_head[Localization.language];
        }
    }

    static public void Load(string stringTable = null) {
        // 选择加载的方式
        // 如果是空的话，那么从缺省的地方加载 不是空的话，用入参
        string text=null;
        if (string.IsNullOrEmpty(stringTable)) {
            var ta = Resources.Load(STRING_TABLE_RESOURCE) as TextAsset;
            text = ta.text;
        } else {
            text = stringTable;
        }


        // 执行实际加载
        TableReader.LoadTable tableReader = new TableReader.LoadTable();
        bool isValid = tableReader.Load(text, TableReader.TableFileType.Csv);
        // On invalid text the old table stays and m_hasInit is left unchanged, so a table that
        // never loaded retries Load on the next lookup.
        if (!isValid)
            return;

        m_head = tableReader.mHeadIndices;
        m_dictionary = tableReader.mDictionary;
        m_hasInit = true;
    }
}
