/*
 * Packs a story node id and an expiry time into one encrypted string and reads it back, also
 * accepting an older form that holds only the id.
 */
using System;
using LitJson;
using UnityEngine;

public class SwapStoryNodeVO
{
    public string m_storyNodeId;
    public DateTime m_expireTime;
    protected bool m_isOldVersion = false;

    public SwapStoryNodeVO()
    {

    }

    /// <summary>
    /// Joins the id and the expiry's tick count with '&amp;' before encrypting, e.g. id "N1" with
    /// 5000 ticks becomes "N1&amp;5000"; CreateFromText splits on that same character.
    /// </summary>
    public string ToText()
    {
        string originText = this.m_storyNodeId + "&" + this.m_expireTime.Ticks;
        return EncryptTool.Encryptor(originText);//字符本身就是压缩和加密的，不需要在做处理
    }

    public static SwapStoryNodeVO CreateFromText(string text)
    {
        SwapStoryNodeVO swapInfo = null;
        try
        {
            string srcCode = EncryptTool.Decryptor(text);
            swapInfo = new SwapStoryNodeVO();
            if (srcCode.Contains("&"))
            {
                string[] parts = srcCode.Split('&');
                swapInfo.m_storyNodeId = parts[0];
                swapInfo.m_expireTime = new DateTime(long.Parse(parts[1]));
            }
            else //before ver 2.7.3
            {
                // Text without '&' is read as a bare id and gets the current local time as its
                // expiry.
                swapInfo.m_storyNodeId = srcCode;
                swapInfo.m_expireTime = DateTime.Now;
            }
        }
        catch (Exception)
        {
            return null;
        }
        return swapInfo;
    }
}
