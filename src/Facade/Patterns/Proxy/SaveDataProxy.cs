/*
 * Serializes the whole AllSaveData tree to UTF-8 XML and keeps the bytes in ObscuredPrefs under a
 * key built from the static account id. The order is SetAccount, then Read to fetch the bytes,
 * then Load. Load builds the XmlSerializer that SyncSavedata, Save and deserializeSaver use. It
 * falls back to a fresh AllSaveData when the bytes are missing or unreadable. Deserializing tries
 * the raw bytes first, then a copy with U+FFFD characters removed.
 */
using System;
using UnityEngine;
using PureMVC.Patterns;
using System.IO;
using JsonFx.Json;
using System.Text;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Xml;
using CodeStage.AntiCheat.Storage;

public class SaveDataProxy : Proxy
{
    public AllSaveData m_allSavedata;
	protected byte[] m_buffer;
	protected XmlSerializer m_xmlSerializer;
	protected XmlSerializerNamespaces m_xmlSerializerNamespace;
	protected XmlWriterSettings m_xmlWriteSettings;
    protected double m_lastSaveTime;
    /// <summary>
    /// Static, so every instance shares it; an empty id gives the key "save_data".
    /// </summary>
    protected static string m_accountId = string.Empty;
    protected static bool m_uploadSaver;
	public new const string NAME = "proxy_save_data";
	public SaveDataProxy() : base ("proxy_save_data")
	{
        SAVE_DISABLE = false;
	}

    public static void SetAccount(string accoundId)
    {
        m_accountId = accoundId;
    }

    public static bool UPLOAD_SAVER
    {
        get {
            return m_uploadSaver;
        }
        set {
            m_uploadSaver = value;
        }
    }

	public void Read()
	{
		m_buffer = ObscuredPrefs.GetByteArray (SAVE_DATA_NAME);
	}

	public bool Load()
	{
		m_xmlSerializer = new XmlSerializer(typeof(AllSaveData));
		m_xmlSerializerNamespace = new XmlSerializerNamespaces ();
		m_xmlWriteSettings = new XmlWriterSettings();
		m_xmlWriteSettings.Encoding = Encoding.UTF8;
		// With no stored bytes a fresh save is created, and false tells the caller nothing was
		// loaded.
		if (m_buffer == null || m_buffer.Length == 0) {
			m_allSavedata = new AllSaveData ();
			return false;
		}
		m_allSavedata = deserializeSaver (m_buffer);
        if (m_allSavedata == null) {
			m_allSavedata = new AllSaveData ();
            return false;
		}
        return true;
	}

	public void Save()
    {
        // Recorded even when saving is disabled.
        m_lastSaveTime = m_allSavedata.m_profileVO.m_time;
        if (SAVE_DISABLE)
        {
            return;
        }
		// A changed device id is reported with the new id before being replaced; SyncSavedata
		// writes the current id anyway.
		if (!string.IsNullOrEmpty (m_allSavedata.m_deviceId) && !string.IsNullOrEmpty (SystemInfo.deviceUniqueIdentifier) && m_allSavedata.m_deviceId != SystemInfo.deviceUniqueIdentifier) {
			SendNotification ("17-01", new EventsInfo ("id_wes_001", SystemInfo.deviceUniqueIdentifier));
			m_allSavedata.m_deviceId = SystemInfo.deviceUniqueIdentifier;
		}
        ObscuredPrefs.SetByteArray(SAVE_DATA_NAME, SyncSavedata()); 
        ObscuredPrefs.Save();
	}

    public void Save(byte[] data)
    {
        // Null deletes the stored save rather than writing an empty array.
        if(data == null)
        {
            ObscuredPrefs.DeleteKey(SAVE_DATA_NAME);
        }
        else
        {
            ObscuredPrefs.SetByteArray(SAVE_DATA_NAME, data);
        }
        ObscuredPrefs.Save();
    }

    public void ApplySave(byte[] dat)
    {
        ObscuredPrefs.SetByteArray(SAVE_DATA_NAME, dat);
        ObscuredPrefs.Save();
    }

    public bool SAVE_DISABLE
    {
        get;
        set;
    }

    public byte[] SyncSavedata(bool noDeviceId = false)
    {
		m_allSavedata.m_version = GameDefines.SAVE_DATA_VERSION;
        if (noDeviceId)
        {
            // Blanks the id in the live data as well as in the returned bytes.
            m_allSavedata.m_deviceId = string.Empty;    
        }
        else
        {
            m_allSavedata.m_deviceId = SystemInfo.deviceUniqueIdentifier;
        }
        m_allSavedata.m_gameVersion = Application.version;
		MemoryStream buffer = new MemoryStream ();
		// Disposing the writer before ToArray flushes all buffered XML into the stream.
		using (XmlWriter writer = XmlWriter.Create(buffer, m_xmlWriteSettings))
		{
			m_xmlSerializer.Serialize(writer, m_allSavedata, m_xmlSerializerNamespace);
		}
		return buffer.ToArray ();
    }

    public string GetSaverGameVersion(byte[] saver)
    {
        // Needs the serializer from Load; without it, or with unreadable or versionless data, the
        // result is "1.0.0".
        AllSaveData allSavedata = deserializeSaver(saver);
        if (allSavedata == null || string.IsNullOrEmpty(allSavedata.m_gameVersion))
        {
            return "1.0.0";
        }
        return allSavedata.m_gameVersion;
    }

    protected string SAVE_DATA_NAME
    {
        get
        {
            return "save_data" + m_accountId;
        }
    }

	protected AllSaveData deserializeSaver(byte[] saverByte)
	{
		AllSaveData allSavedata = null;
		MemoryStream checkSaverBuffer = new MemoryStream();
		XmlReaderSettings readSetting = new XmlReaderSettings();
		// saverByte must not be null, since this copy runs outside the try.
		checkSaverBuffer.Write(saverByte, 0, saverByte.Length);
		checkSaverBuffer.Position = 0;
		checkSaverBuffer.Flush();
		// With CheckCharacters off the reader accepts characters XML forbids instead of throwing.
		readSetting.CheckCharacters = false;
		try
		{
			using (XmlReader reader = XmlReader.Create(checkSaverBuffer, readSetting))
			{
				allSavedata = m_xmlSerializer.Deserialize(reader) as AllSaveData;
			}
		}
		catch (Exception)
		{
			allSavedata = null;
		}
		// If this second pass also fails the result is null.
		if (allSavedata == null)
		{
			try
			{
				allSavedata = safeDeserializeSaver(saverByte);
			}
			catch (Exception)
			{
				allSavedata = null;
			}
		}
		return allSavedata;
	}

	protected AllSaveData safeDeserializeSaver(byte[] saverByte)
	{
        Debug.Log("[SaveDataProxy]: safeDeserializeSaver");
		AllSaveData allSavedata = null;
		// Bytes that are not valid UTF-8 decode to U+FFFD, which is removed before re-encoding.
		string xmlString = System.Text.Encoding.UTF8.GetString(saverByte);
		string validXml = stripNonValidXMLCharacters(xmlString);
		byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(validXml);
		MemoryStream checkSaverBuffer = new MemoryStream();
		XmlReaderSettings readSetting = new XmlReaderSettings();
		checkSaverBuffer.Write(byteArray, 0, byteArray.Length);
		checkSaverBuffer.Position = 0;
		checkSaverBuffer.Flush();
		readSetting.CheckCharacters = false;
		using (XmlReader reader = XmlReader.Create(checkSaverBuffer, readSetting))
		{
			allSavedata = m_xmlSerializer.Deserialize(reader) as AllSaveData;
		}
		return allSavedata;
	}

	protected string stripNonValidXMLCharacters(string text)
	{
		if (string.IsNullOrEmpty(text)) return string.Empty;
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			// Only U+FFFD is dropped: "a", U+FFFD, "b" becomes "ab".
			if (ch == '\uFFFD') continue;
			stringBuilder.Append(ch);

		}
		return stringBuilder.ToString();
	}
}
