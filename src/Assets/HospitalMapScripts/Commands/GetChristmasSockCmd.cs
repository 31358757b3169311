/*
 * Sends a one-item batch holding a single Christmas sock reward on "07-02", then sends "10-25".
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class GetChristmasSockCmd : SimpleCommand
{
	public override void Execute ( INotification notification )
	{
		RewardVO[] rewards = new RewardVO[]{
			new RewardVO(RewardType.CHRISTMAS_SOCK, 1, null)
		};

		SendNotification ("07-02",rewards);

		SendNotification ("10-25");
	}
}
