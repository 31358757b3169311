/*
 * Holds translations read from CSV bytes. The header row maps each language name to a column
 * index, and each later row maps a key to its translations. GetString picks the column for
 * Localization.language, falls back to the first language column, and returns the key itself when
 * the key is unknown.
 */
using System.Collections.Generic;

public class LocalizeTextGroup
{
    protected List<string> m_keyList;

    protected Dictionary<string, List<string>> m_textData;

    protected Dictionary<string, int> m_languageKeyToIndex;

    public LocalizeTextGroup()
    {
        m_keyList = new List<string>();
        m_textData = new Dictionary<string, List<string>>();
		m_languageKeyToIndex = new Dictionary<string, int>();
	}
	
    public void Load(byte[] bytes)
    {
        if (bytes == null)
        {
            return;
        }

        int i;

		ByteReader reader = new ByteReader(bytes);
		BetterList<string> list = reader.ReadCSV();
		
		// The first header cell is the key column, so the language in column i gets index i-1,
		// matching translation lists that leave out the key.
		for (i = 1; i < list.size; ++i)
		{
			m_languageKeyToIndex.Add(list[i], i-1);
		}

		for (;;)
		{
			BetterList<string> temp = reader.ReadCSV();
			// A null or empty row ends loading.
			if (temp == null || temp.size == 0)
            {
                break;
            }
            
            if (string.IsNullOrEmpty(temp[0]))
                continue; // Skip if they key is invalid

            List<string> translations = new List<string>();
            string key = temp[0];
            m_keyList.Add(key);

            for (i = 1; i < temp.size; ++i)
            {
                translations.Add(temp[i]);
            }

            // Keys must be unique, because Dictionary.Add throws on a repeated key.
            m_textData.Add(key, translations);
        }
    }

    public List<string> KEY_LIST
    {
        get
        {
            return m_keyList;
        }
    }

    public string GetString(string key)
    {
        if (!m_textData.ContainsKey(key))
        {
            return key;
        }

        string currentLang = Localization.language;

        int index = 0;

        // A current language missing from the header falls back to index 0, the first language
        // column.
        if (m_languageKeyToIndex.ContainsKey(currentLang))
        {
            index = m_languageKeyToIndex[currentLang];
        }

        return m_textData[key][index];
    }
}
