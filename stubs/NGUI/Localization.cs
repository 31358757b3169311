// Stand-in for NGUI's Localization (the `Localization` CSV resource: a KEY column, then one column a language),
// the CSV reader it uses (ByteReader, BetterList) and UILocalize (a view's label that reads its key's text).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mDictionary;
	static int mIndex;

	static void Ensure() {
		if (mDictionary != null) return;
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[0];
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset != null) LoadCSV(asset.bytes);
	}

	/// <summary>Reads a CSV; with merge, its keys are added to the ones already loaded (same language columns).</summary>
	public static bool LoadCSV(byte[] bytes, bool merge = false) {
		ByteReader reader = new ByteReader(bytes);
		BetterList<string> header = reader.ReadCSV();
		if (header == null || header.size < 2) return false;
		if (!merge || mDictionary == null) mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[header.size - 1];
		for (int i = 1; i < header.size; i++) mLanguages[i - 1] = header[i];
		for (BetterList<string> row = reader.ReadCSV(); row != null; row = reader.ReadCSV()) {
			if (row.size == 0 || string.IsNullOrEmpty(row[0])) continue;
			string[] values = new string[mLanguages.Length];
			for (int i = 1; i < row.size && i <= values.Length; i++) values[i - 1] = row[i];
			mDictionary[row[0]] = values;
		}
		string saved = PlayerPrefs.GetString("Language", mLanguages.Length > 0 ? mLanguages[0] : "");
		mIndex = System.Math.Max(0, System.Array.IndexOf(mLanguages, saved));
		return true;
	}

	public static string[] knownLanguages { get { Ensure(); return mLanguages; } }

	public static string language {
		get { Ensure(); return mLanguages.Length > mIndex ? mLanguages[mIndex] : PlayerPrefs.GetString("Language", ""); }
		set {
			Ensure();
			int i = System.Array.IndexOf(mLanguages, value);
			if (i < 0) return;
			mIndex = i;
			PlayerPrefs.SetString("Language", value);
		}
	}

	public static bool Exists(string key) { Ensure(); return mDictionary.ContainsKey(key); }

	/// <summary>The text of the key in the current language, or the key itself when it has none.</summary>
	public static string Get(string key) { return Get(key, key); }

	/// <summary>The text of the key in the current language (as NGUI: in the first language when that one has none), or
	/// fallback when the key has none.</summary>
	public static string Get(string key, string fallback) {
		Ensure();
		if (key != null && mDictionary.TryGetValue(key, out string[] values)) {
			if (mIndex < values.Length && !string.IsNullOrEmpty(values[mIndex])) return values[mIndex];
			if (values.Length > 0 && !string.IsNullOrEmpty(values[0])) return values[0];
		}
		return fallback ?? key;
	}
}

/// <summary>A label that a view localizes: its text is its key's text in the current language when it comes on.</summary>
public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable() { GetComponent<UILabel>().text = Localization.Get(key); }
}

public class BetterList<T>
{
	readonly List<T> mList = new List<T>();
	public int size { get { return mList.Count; } }
	public T this[int i] { get { return mList[i]; } }
	public void Add(T item) { mList.Add(item); }
}

public class ByteReader
{
	readonly string mText;
	int mOffset;

	public ByteReader(byte[] bytes) { mText = bytes == null ? "" : new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); }

	/// <summary>One CSV row (quoted fields may hold commas, quotes and new lines); null at the end.</summary>
	public BetterList<string> ReadCSV() {
		if (mOffset >= mText.Length) return null;
		BetterList<string> row = new BetterList<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		while (mOffset < mText.Length) {
			char c = mText[mOffset++];
			if (quoted) {
				if (c != '"') field.Append(c);
				else if (mOffset < mText.Length && mText[mOffset] == '"') { field.Append('"'); mOffset++; }
				else quoted = false;
			} else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
			else if (c == '\n') break;
			else if (c != '\r') field.Append(c);
		}
		row.Add(field.ToString());
		return row;
	}
}
