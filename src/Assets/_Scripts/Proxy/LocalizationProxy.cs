/*
 * Keeps two encrypted data files, a translation table and a string table, up to date on the device
 * and loads them. The Update methods hash the cached copy, or the bundled Resources asset when
 * there is no cache, and download from the given URL only when that hash differs from the expected
 * one. Each finished download is decrypted and loaded first, and it is written to persistent
 * storage only if that step throws nothing. The LoadCached methods apply whatever copy was saved
 * earlier.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using PureMVC.Patterns;

public class LocalizationProxy : Proxy {
	//-----------------------------------------------------------------------------------------------------

	/** < 本地缓存的翻译文件 > */
	protected const string LOCAL_LOCALIZATION_PATH = "/localization.dat";
	/** < 本地缓存的 国家代码 -> 编码格式 的匹配表 > */
	protected const string LOCAL_STRING_TABLE_PATH = "/stringtable.dat";

	//-----------------------------------------------------------------------------------------------------
	public LocalizationProxy() : base("proxy_localization") {

	}

	//-----------------------------------------------------------------------------------------------------
	protected string LOCAL_CACHED_TEXT_PATH {
		get {
			// Cache files live under Application.persistentDataPath, which stays writable between
			// runs.
			return Application.persistentDataPath + LOCAL_LOCALIZATION_PATH;
		}
	}

	//-----------------------------------------------------------------------------------------------------
	protected string LOCAL_CACHED_STRING_TABLE_PATH {
		get {
			return Application.persistentDataPath + LOCAL_STRING_TABLE_PATH;
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public void UpdateLocalizationText(string url, string md5) {
		if(string.IsNullOrEmpty(url)) {
			return;
		}
		string localMd5 = null;
		string cachedPath = LOCAL_CACHED_TEXT_PATH;
		bool isFileExists = File.Exists(cachedPath);
		// With no cache yet, the bundled asset is hashed instead, so a build that already ships
		// the current file downloads nothing.
		if(!isFileExists) {
			TextAsset ta = Resources.Load<TextAsset>("Localization");
			localMd5 = MD5Tool.GetMD5(ta.bytes);
		} else {
			byte[] cachedBytes = File.ReadAllBytes(cachedPath);
			localMd5 = MD5Tool.GetMD5(cachedBytes);
		}
		// The hashes are compared as exact, case-sensitive strings, so md5 must use the same text
		// form that MD5Tool.GetMD5 returns.
		if(localMd5 != md5) {
			// Req
			GameFacade.Instance.DownloadFile(url, onLocalizationTextDownloadDone);
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public void UpdateStringTableText(string url, string md5) {
		if(string.IsNullOrEmpty(url)) {
			return;
		}
		string localMd5 = null;
		string cachedPath = LOCAL_CACHED_STRING_TABLE_PATH;
		bool isFileExists = File.Exists(cachedPath);
		// This follows the same path as UpdateLocalizationText, but for the bundled StringTable
		// asset and its own cache file.
		if(!isFileExists) {
			TextAsset ta = Resources.Load<TextAsset>("StringTable");
			localMd5 = MD5Tool.GetMD5(ta.bytes);
		} else {
			byte[] cachedBytes = File.ReadAllBytes(cachedPath);
			localMd5 = MD5Tool.GetMD5(cachedBytes);
		}
		if(localMd5 != md5) {
			// Req
			GameFacade.Instance.DownloadFile(url, onLocalizationStringTableDownloadDone);
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public void LoadCachedText() {
		string cachedPath = LOCAL_CACHED_TEXT_PATH;
		// With no cache file, nothing is loaded and the current in-memory text is left as it is.
		if(File.Exists(cachedPath)) {
			byte[] cachedBytes = File.ReadAllBytes(cachedPath);
			applyLocalizationText(cachedBytes);
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public bool LoadCachedStringTable() {
		string cachedPath = LOCAL_CACHED_STRING_TABLE_PATH;
		// True means only that the cache file existed and was read; the result of applyStringTable
		// is not checked.
		if(File.Exists(cachedPath)) {
			byte[] cachedBytes = File.ReadAllBytes(cachedPath);
			applyStringTable(cachedBytes);
			return true;
		}
		return false;
	}

	//-----------------------------------------------------------------------------------------------------
	protected void onLocalizationTextDownloadDone(WWW www) {
		// A failed request leaves both the cache and the loaded data unchanged.
		if(!string.IsNullOrEmpty(www.error)) {
			return;
		}
		// Loading comes before writing, so bytes that fail to decrypt or load never replace the
		// cached file.
		bool isDataValid = applyLocalizationText(www.bytes);
		if(isDataValid) {
			File.WriteAllBytes(LOCAL_CACHED_TEXT_PATH, www.bytes);
		}
	}

	//-----------------------------------------------------------------------------------------------------
	protected void onLocalizationStringTableDownloadDone(WWW www) {
		if(!string.IsNullOrEmpty(www.error)) {
			return;
		}
		bool isDataValid = applyStringTable(www.bytes);
		if(isDataValid) {
			File.WriteAllBytes(LOCAL_CACHED_STRING_TABLE_PATH, www.bytes);
		}
	}

	//-----------------------------------------------------------------------------------------------------
	protected bool applyLocalizationText(byte[] encryptLocalizationText) {
		// Any exception from decryption or loading is turned into a false result.
		try {
			byte[] localizationText = EncryptTool.Decryptor(encryptLocalizationText);
			Localization.LoadCSV(localizationText, false);
		} catch(Exception) {
			return false;
		}
		return true;
	}

	//-----------------------------------------------------------------------------------------------------
	protected bool applyStringTable(byte[] encryptStringTableText) {
		try {
			byte[] stringTable = EncryptTool.Decryptor(encryptStringTableText);
			// The decrypted bytes are read as UTF-16 little-endian text, because Encoding.Unicode
			// uses that form.
			string stringTableText = System.Text.Encoding.Unicode.GetString(stringTable);
			StringTable.Load(stringTableText);
		} catch(Exception) {
			return false;
		}
		return true;
	}
}
