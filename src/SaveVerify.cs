/*
 * Parses a save's XML bytes into AllSaveData. If parsing works and a profile is present, it copies
 * out the saving device, player id, play time and version for checking. A caller may then add gems
 * with AddGem and get the changed save back as bytes from ApplySave. Both use m_saveData directly,
 * so they need a successful parse.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// 存档校验：读出存档（AllSaveData 的 XML）里的设备、玩家 ID、游戏时间与版本
/// </summary>
public class SaveVerify
{
    public bool isPorcessed;        //存档是否读取成功
    public string serial;           //保存存档的设备（AllSaveData.m_deviceId）
    public string deviceId;         //玩家 ID（ProfileVO.m_deviceID）
    public double gameTime;
    public string gameVersion;

    protected AllSaveData m_saveData;

    public SaveVerify(byte[] save)
    {
        XmlReaderSettings readSetting = new XmlReaderSettings();
        // With character checking off, saves that hold characters invalid in XML still load.
        readSetting.CheckCharacters = false;
        try
        {
            using (XmlReader reader = XmlReader.Create(new MemoryStream(save), readSetting))
            {
                m_saveData = new XmlSerializer(typeof(AllSaveData)).Deserialize(reader) as AllSaveData;
            }
        }
        catch (Exception e)
        {
            Debug.Log("[SaveVerify]: " + e.Message);
            m_saveData = null;
        }

        isPorcessed = m_saveData != null && m_saveData.m_profileVO != null;
        if (isPorcessed)
        {
            serial = m_saveData.m_deviceId;
            deviceId = m_saveData.m_profileVO.m_deviceID;
            gameTime = m_saveData.m_profileVO.m_time;
            gameVersion = m_saveData.m_gameVersion;
        }
    }

    //加钻石，同时更新防作弊的 m_safetyBelt（同 ProfileProxy.AddGem）
    public void AddGem(int count)
    {
        ProfileVO profile = m_saveData.m_profileVO;
        profile.m_gem += count;
        // The guard value is recomputed from the new total; for example, 10 gems give 13.75642.
        profile.m_safetyBelt = profile.m_gem * 1.375642f;
    }

    //修改后的存档数据
    public byte[] ApplySave()
    {
        XmlWriterSettings writeSettings = new XmlWriterSettings();
        writeSettings.Encoding = Encoding.UTF8;
        MemoryStream buffer = new MemoryStream();
        using (XmlWriter writer = XmlWriter.Create(buffer, writeSettings))
        {
            new XmlSerializer(typeof(AllSaveData)).Serialize(writer, m_saveData, new XmlSerializerNamespaces());
        }
        // ToArray runs after the writer is disposed, so all output has been flushed into the
        // buffer.
        return buffer.ToArray();
    }
}
