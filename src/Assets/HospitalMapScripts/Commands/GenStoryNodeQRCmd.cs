/*
 * Takes a notification whose type is a story node id and whose body is a DateTime, stores that
 * time on the bridge proxy, and sends the node's swap record as text.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class GenStoryNodeQRCmd : SimpleCommand
{
	public override void Execute ( INotification notification )
	{
        BridgeProxy bp = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;

        System.DateTime t = (System.DateTime)notification.Body;

        SwapStoryNodeVO snVO = new SwapStoryNodeVO();
        snVO.m_storyNodeId = notification.Type;
        // The expiry is converted to UTC, while NET_TIME keeps the time as given.
        snVO.m_expireTime = t.ToUniversalTime();
        bp.NET_TIME = t;

        SendNotification("11-40", notification.Type, snVO.ToText());
    }
}
