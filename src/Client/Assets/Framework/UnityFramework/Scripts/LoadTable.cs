/*
 * Parses comma-separated text into a map from column name to index and a map from key to values.
 * Load runs ReadCsv over the whole text, turns each header column after the first into a value
 * index, then stores the cells after the first of each later row under that row's first cell.
 */
using System.Collections.Generic;
using System.Text;

namespace TableReader
{
    // Reads a text table: the first row names the columns (key column, then one per language), each further row is
    // a key and its values.
    public class LoadTable
    {
        public Dictionary<string, int> mHeadIndices = new Dictionary<string, int>();       // column name -> value index
        public Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>(); // key -> values

        // false: no header row
        public bool Load(string text, TableFileType type)
        {
            List<List<string>> rows = ReadCsv(text);
            // Empty text, or a header with no column beyond the key, fails without touching the
            // current maps.
            if (rows.Count == 0 || rows[0].Count < 2)
                return false;
            mHeadIndices = new Dictionary<string, int>();
            mDictionary = new Dictionary<string, string[]>();
            for (int i = 1; i < rows[0].Count; i++)
                mHeadIndices[rows[0][i]] = i - 1;
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                // ReadCsv returns a blank line as a single empty cell, and it is skipped here.
                if (string.IsNullOrEmpty(row[0]))
                    continue;
                // A repeated key keeps the later row; a row shorter than the header gives a
                // shorter array.
                mDictionary[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
            }
            return true;
        }

        // Comma separated; a quoted cell may hold commas, line breaks and doubled quotes
        static List<List<string>> ReadCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                // Characters are handled one at a time; outside quotes, a byte-order mark is
                // dropped wherever it appears.
                char c = text[i];
                // Inside quotes, a doubled quote adds one quote and a single quote ends the
                // quoting: a,"b,""c""" yields the cells a and b,"c".
                if (quoted)
                {
                    if (c != '"')
                        cell.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                        cell.Append(text[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Length = 0;
                }
                else if (c == '\n' || c == '\r')
                {
                    // A CR LF pair ends only one row.
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    row.Add(cell.ToString());
                    cell.Length = 0;
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (c != '\uFEFF')
                    cell.Append(c);
            }
            // Keeps a last row that has no line break after it.
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
