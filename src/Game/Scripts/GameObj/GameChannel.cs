/*
 * Before the first scene loads, reads the channel and sub-channel from a ChannelConfig JSON
 * resource into static fields. The game quits if either value is missing.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
public static class GameChannel
{
    public static string SubChannel;
    public static string Channel;
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InitGameChannel()
    {
      TextAsset channelTs =  Resources.Load<TextAsset>("ChannelConfig");
        // A missing resource logs an error and returns, leaving both fields null without quitting.
        if(channelTs==null)
        {
            Debug.LogError("Can't fin ChannelConfig");
            return;
        }
      var channelTable=  JsonConvert.DeserializeObject<System.Collections.Hashtable>(channelTs.text);
      if(channelTable!=null)
        {
            // "as string" gives null for a missing key or a non-string value, which the empty
            // check below then rejects.
            Channel = channelTable["GameChannel"] as string;
            SubChannel = channelTable["GameSubChannel"] as string;
        }
        if (SubChannel != null)
            SubChannel = SubChannel.Trim( new char[] { '_' });
        if(string.IsNullOrEmpty(Channel)|| string.IsNullOrEmpty(SubChannel))
        {
            Debug.Log("ChannelConfig error quit");
            // Application.Quit does not end this method; the log and unload below still run, and
            // in the editor Quit is ignored.
            Application.Quit();
        }
        Debug.Log("<Color=Green>Channel Init:" + Channel + "|" + SubChannel + "</Color>");
        Resources.UnloadAsset(channelTs);
    }
}
