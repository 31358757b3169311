/*
 * Holds remotely delivered settings as public fields and converts them to and from a line-based
 * text form. ToString writes one "fieldName:value" line per public field, with each value produced
 * by SerializeJson. TryParse reads such text back, and ParseToValue matches each line's key to a
 * field by name. Fields missing from the text keep the defaults set in the constructor, so partial
 * text still parses.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;

[Serializable]
public class RemoteConfig
{
	#region Properties

    public int m_announceNum;
    public Dictionary<string, string> m_announceText;
    public string m_annouceImageUrl;
    public List<RewardVO> m_announceReward;
    public DateTime m_announceTime;
    public List<string> m_announceLanguage;
    public List<string> m_announceVersion;

    public Dictionary<string, bool> m_remoteSwitcher;
    public Dictionary<string, int> m_remoteParam1;
    /// <summary>
    /// 语系-文本 配置
    /// </summary>
    public Dictionary<string, string> m_remoteText;

    public string m_minVersion;
    public string m_downloadUrl;
    public string m_downloadQrCodeUrl;
    public string m_downloadQrCodeMd5;
    public List<string> m_blacklist;
    /// <summary>
    /// Keyed by ad type. The constructor seeds "Interstitial" and "Video" with empty lists, but a
    /// parsed m_adWeightCfg line replaces the whole dictionary, so afterwards those keys exist only
    /// if the parsed value contains them.
    /// </summary>
    public Dictionary<string, List<Dictionary<string, int>>> m_adWeightCfg;

	//打点过滤
	public Dictionary<string, List<string>> m_logFilter;

    // 广告比例调整
    public Dictionary<string, string> m_cfgAdJust;
	#endregion

	/// <summary>
	/// Gives every field a non-null starting value. TryParse leaves fields that are absent from the
	/// text untouched, so callers still see empty collections rather than null. m_minVersion starts
	/// at "1.0.0".
	/// </summary>
	public RemoteConfig()
	{
	    m_announceNum = 0;
        m_announceText = new Dictionary<string, string>();
        m_annouceImageUrl = string.Empty;
        m_announceReward = new List<RewardVO>();
        // The default announcement time is the local time at which the instance is created, not a
        // fixed date.
        m_announceTime = DateTime.Now;
        m_announceLanguage = new List<string>();
        m_announceVersion = new List<string>();

        m_remoteSwitcher = new Dictionary<string, bool>();
        m_remoteParam1 = new Dictionary<string, int>();
        m_remoteText = new Dictionary<string, string>();
        
        m_minVersion = "1.0.0";
        m_downloadUrl = string.Empty;
        m_downloadQrCodeUrl = string.Empty;
        m_downloadQrCodeMd5 = string.Empty;

        m_blacklist = new List<string>();

        m_adWeightCfg = new Dictionary<string, List<Dictionary<string, int>>>();
        m_adWeightCfg["Interstitial"] = new List<Dictionary<string, int>>();
		m_adWeightCfg["Video"] = new List<Dictionary<string, int>>();

		m_logFilter = new Dictionary<string, List<string>>();

        m_cfgAdJust = new Dictionary<string, string>();
    }

    /// <summary>
    /// Reflection picks up the public fields, so a new public field is written without further
    /// code. Each field becomes one line ending in "\r\n", which is what TryParse splits on.
    /// TryParse matches keys by name, so the order in which fields come back does not matter.
    /// </summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        Type type = typeof(RemoteConfig);
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo field in fields)
        {
            if (field.IsPublic == true)
            {
                stringBuilder.AppendFormat("{0}:{1}\r\n", field.Name, SerializeJson(field.GetValue(this)));
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns false with config null when the text yields no lines or any known key fails to
    /// deserialize. Otherwise config is a new instance whose fields come from the text, laid over
    /// the constructor defaults.
    /// </summary>
    public static bool TryParse(string str, out RemoteConfig config)
    {
        RemoteConfig ret = new RemoteConfig();
        // ToString ends lines with "\r\n". When splitting on that gives null or no entries, the
        // text is split again on "\n" alone.
        string[] lines = FastSplit.StringSplit(str, "\r\n");
        if (lines == null || lines.Length == 0)
        {
            lines = FastSplit.StringSplit(str, "\n");
        }
        if (lines == null || lines.Length == 0)
        {
            config = null;
            return false;
        }
        for (int i = 0; i < lines.Length; ++i)
        {
            string line = lines[i];
            // Skips blank entries, such as the one that can follow the final "\r\n".
            if (string.IsNullOrEmpty(line))
            {
                continue;
            }
            // Only the first colon separates key from value, because a value may itself contain
            // colons. For example, m_remoteSwitcher:{"a":true} gives the key "m_remoteSwitcher"
            // and the value {"a":true}. A line without any colon is skipped.
            int splitIndex = line.IndexOf(":");
            if (splitIndex != -1)
            {
                string key = line.Substring(0, splitIndex);
                string serializeString = line.Substring(splitIndex + 1);

                // One bad value rejects the whole text rather than returning a partly filled
                // config.
                if (!ParseToValue(ret, key, serializeString))
                {
                    Debug.Log("Config parse fail ====>" + key + " - " + serializeString);
                    config = null;
                    return false;
                }
            }
        }
        config = ret;
        return true;
    }

    /// <summary>
    /// Assigns the deserialized value to the field named by key and returns true. A key with no
    /// matching case is ignored and still returns true. Any exception thrown while deserializing
    /// returns false. Every public field has a case here, matching what ToString writes.
    /// </summary>
    private static bool ParseToValue(RemoteConfig config, string key, string value)
    {
        try
        {
            switch (key)
            {
                case "m_announceNum":
                    {
                        config.m_announceNum = DeserializeJson<int>(value);
                        break;
                    }
                case "m_announceText":
                    {
                        config.m_announceText = DeserializeJson<Dictionary<string, string>>(value);
                        break;
                    }
                case "m_annouceImageUrl":
                    {
                        config.m_annouceImageUrl = DeserializeJson<string>(value);
                        break;
                    }
                case "m_announceReward":
                    {
                        config.m_announceReward = DeserializeJson<List<RewardVO>>(value);
                        break;
                    }
                case "m_announceTime":
                    {
                        config.m_announceTime = DeserializeJson<DateTime>(value);
                        break;
                    }
                case "m_announceLanguage":
                    {
                        config.m_announceLanguage = DeserializeJson<List<string>>(value);
                        break;
                    }
                case "m_announceVersion":
                    {
                        config.m_announceVersion = DeserializeJson<List<string>>(value);
                        break;
                    }
                case "m_remoteSwitcher":
                    {
                        config.m_remoteSwitcher = DeserializeJson<Dictionary<string, bool>>(value);
                        break;
                    }
                case "m_remoteParam1":
                    {
                        config.m_remoteParam1 = DeserializeJson<Dictionary<string, int>>(value);
                        break;
                    }
                case "m_minVersion":
                    {
                        config.m_minVersion = DeserializeJson<string>(value);
                        break;
                    }
                case "m_downloadUrl":
                    {
                        config.m_downloadUrl = DeserializeJson<string>(value);
                        break;
                    }
                case "m_downloadQrCodeUrl":
                    {
                        config.m_downloadQrCodeUrl = DeserializeJson<string>(value);
                        break;
                    }
                case "m_downloadQrCodeMd5":
                    {
                        config.m_downloadQrCodeMd5 = DeserializeJson<string>(value);
                        break;
                    }
                case "m_blacklist":
                    {
                        config.m_blacklist = DeserializeJson<List<string>>(value);
                        break;
                    }
                case "m_adWeightCfg":
                    {
                        config.m_adWeightCfg = DeserializeJson<Dictionary<string, List<Dictionary<string, int>>>>(value);
                        break;
                    }
                case "m_logFilter":
                    {
                        config.m_logFilter = DeserializeJson<Dictionary<string, List<string>>>(value);
                        break;
                    }
                case "m_cfgAdJust":
                    {
                        config.m_cfgAdJust = DeserializeJson<Dictionary<string, string>>(value);
                        break;
                    }
                case "m_remoteText":
                    {
                        config.m_remoteText = DeserializeJson<Dictionary<string, string>>(value);
                        break;
                    }
            }
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Both helpers go through JsonTool, so ToString and ParseToValue use the same value format.
    /// </summary>
    protected static T DeserializeJson<T>(string json)
    {
        return JsonTool.Deserialize<T>(json);
    }

    protected static string SerializeJson(System.Object obj)
    {
        return JsonTool.Serialize(obj);
    }
}
