/*
 * Handles catching the spy dog at a drop position. It plays a sound and a map effect, restarts the
 * dog, and triggers mission 10. Then it either drops coins or, with about a 30% chance, unlocks a
 * story node picked at random by weight. When no nodes can drop, it falls back to coins.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class CatchSpyDogCmd : SimpleCommand{
	public override void Execute(INotification notification){
		SpyProxy pxSpy = Facade.RetrieveProxy("proxy_spy") as SpyProxy;
		SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
		TimelineProxy pxTimeline = Facade.RetrieveProxy("proxy_timeline") as TimelineProxy;

		DropInfo dropInfo = notification.Body as DropInfo;
		
		AudioMgr.SharedInstance.PlayButtonKillSpySE();
		SendNotification("12-04", new WaittingArea(dropInfo._gridX, dropInfo._gridY, 0), "Prefabs/Effect/MapShow");
		pxSpy.RestartSpyDog(false);
		
		SendNotification("22-01", new MissionTriggerVO(10, 1));

		bool getCoin = true;
		System.Collections.Generic.List<int> nodeWeights = null;
		System.Collections.Generic.List<StoryNodeVO> droppableNodes = null;
		// Random.value is in [0, 1], so values up to 0.3 choose the story branch.
		if(UnityEngine.Random.value <= 0.3f) {
			getCoin = false;
			droppableNodes = pxTimeline.CURRENT_DROPABLE_STORY_NODE;
			nodeWeights = new System.Collections.Generic.List<int>();
			for(int i = 0; i < droppableNodes.Count; i++) {
				nodeWeights.Add(droppableNodes[i].m_weight);
			}
		}

        // The || short-circuits, so droppableNodes, which is null on the coin branch, is only read
        // when the story branch was chosen.
        if (getCoin||droppableNodes.Count <= 0) {
            // The integer Random.Range excludes its upper bound: with 3 unlocked sickrooms the
            // drop is 1 to 299 coins.
            var coinCount = UnityEngine.Random.Range(1, 100 * pxSickroom.UNLOCKED_SICKROOMS.Count);
            dropInfo._coin = coinCount;
            SendNotification("06-10", dropInfo);
        }
        else {
            // Weights were collected in the same order as the nodes, so the returned index selects
            // the matching node.
            string nodeId = droppableNodes[GameUtils.GetRandomIndexByWeights(nodeWeights)].m_id;
            pxTimeline.UnlockStoryNode(nodeId);
            SendNotification("06-12", dropInfo, nodeId);
            SendNotification("22-01", new MissionTriggerVO(MissionTriggerType.TimelineEvent, nodeId));
            SendNotification("17-01", new EventsInfo("UnlockStoryNode", nodeId));
        }
    }
}
