/*
 * Applies a batch of RewardVO from the notification body to the game's proxies, with one switch
 * case per reward type, and collects a localized line for each granted reward into a text summary.
 * After the loop the save data is written once. Unless a case cleared showPopup, the summary is
 * then sent on "11-32" as a message box. The box's close callback sends "13-05" and, when a
 * sickroom was newly unlocked, "06-13". The notification type serves as the gem source label and,
 * when it is "missp", is forwarded with the message box.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class GetRewardsCmd : SimpleCommand
{
	public override void Execute (INotification notification)
	{
		RewardVO[] rewards = notification.Body as RewardVO[];

		// An empty batch, or one holding only a NONE reward, returns with no save and no popup. A
		// larger batch that contains NONE still runs in full, since NONE reaches the default case
		// and adds nothing.
		if( rewards.Length == 0 || (rewards.Length == 1 && rewards[0].m_rewardType == RewardType.NONE)){
			return;
		}

		// Every proxy is fetched up front, even though a given batch may use only a few of them.
		ProfileProxy pp = Facade.RetrieveProxy ("proxy_profile") as ProfileProxy;
		SickroomProxy sp = Facade.RetrieveProxy ("proxy_sickroom") as SickroomProxy;
		DoctorProxy dp = Facade.RetrieveProxy ("proxy_doctor") as DoctorProxy;
		RecruitProxy rp = Facade.RetrieveProxy ("proxy_recruit") as RecruitProxy;
		MissionProxy mp = Facade.RetrieveProxy ("proxy_mission") as MissionProxy;
        DealProxy dealp = Facade.RetrieveProxy("proxy_deal") as DealProxy;
        SpyProxy spyp = Facade.RetrieveProxy("proxy_spy") as SpyProxy;
        TimelineProxy tp = Facade.RetrieveProxy("proxy_timeline") as TimelineProxy;
        MapRegionProxy mrp = Facade.RetrieveProxy("proxy_map_region") as MapRegionProxy;
        EventProxy ep = Facade.RetrieveProxy("proxy_event") as EventProxy;
        SaveDataProxy saveP = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        IAPProxy iapP = Facade.RetrieveProxy("proxy_iap") as IAPProxy;
		HospitalProxy hp = Facade.RetrieveProxy("proxy_hospital") as HospitalProxy;
		EastWorldMissionProxy eastMissionProxy = Facade.RetrieveProxy ("proxy_eastworld_mission") as EastWorldMissionProxy;

		StringBuilder sb = new StringBuilder ();
		// Every summary starts with this fixed tag, placed before the reward lines.
		sb.Append ("[FFF7D0]");

        // These locals are shared across iterations. sv keeps the last sickroom this batch newly
        // unlocked and is read later by the popup callback. dv and ssv are scratch values reused
        // by several cases.
        SickroomVO sv = null;
        SickroomStatusVO ssv = null;
        DoctorVO dv = null;

        // One case can clear this flag, and then no popup is shown for the whole batch, although
        // every reward is still applied and saved.
        bool showPopup = true;

		for (int i = 0; i < rewards.Length; i++) {
			RewardVO reward = rewards [i];
			switch (reward.m_rewardType) {
			case RewardType.REWARD_COIN:
				pp.UpdateCoin (reward.m_count);
				// Each localized text here is a format string that takes the count as its first
				// argument.
				sb.AppendLine (string.Format(Localization.Get ("leo_051"), reward.m_count));
				// Coin and butter grants also send a "22-01" mission trigger carrying the same
				// count.
				SendNotification ("22-01", new MissionTriggerVO (MissionTriggerType.COIN, reward.m_count));
				break;
			case RewardType.REWARD_GEM:

				// Negative counts take gems away, so a count of -5 calls ReduceGem(5). Zero and
				// positive counts are added, labelled with the notification type, or "REWARDS"
				// when that is empty.
				if (reward.m_count >= 0) {
					pp.AddGem (reward.m_count,string.IsNullOrEmpty(notification.Type)?"REWARDS":notification.Type);
				} else {
					pp.ReduceGem (-reward.m_count);
				}

				// Only a count of exactly 1 uses the singular text, which takes no count. Every
				// other value, including zero and negatives, goes through the formatted text.
				if(reward.m_count == 1){
					sb.AppendLine (Localization.Get ("leo_053_ODD"));
				}else{
					sb.AppendLine (string.Format(Localization.Get ("leo_053"), reward.m_count));
				}
				break;
			case RewardType.REWARD_BUTTER:
				pp.UpdateButter (reward.m_count);
				sb.AppendLine (string.Format(Localization.Get ("leo_052"), reward.m_count));
				SendNotification ("22-01", new MissionTriggerVO (MissionTriggerType.BUTTER, reward.m_count));
				break;
			case RewardType.UNLOCK_SICKROOM:
				// Id-based cases read their id from the target through GetOriginalString.
				string sickroomId = reward.m_target.GetOriginalString();

                ssv = sp.GetSickroomStatusById(sickroomId);
                // Only a room still at DONT_UNLOCK changes. An already unlocked room gets no
                // status change, no notification and no summary line.
                if (ssv.m_status == SickroomStatusVO.DONT_UNLOCK)
                {
                    sp.ChangeSickroomStatus(sickroomId, SickroomStatusVO.UNLOCK);
                    sv = sp.GetSickroomById(sickroomId);
                    SendNotification("06-01");
                    sb.AppendLine(Localization.Get("text_154"));
                    // Unlocking Sickroom4 also sets the profile's misdiagnosis rate factor to 1.
                    if (sickroomId == "Sickroom4")
                    {
                        pp.PROFILE_VO.m_misdiagnosisRateFactor = 1f;
                    }
                }
				break;
			case RewardType.UNLOCK_TRAIING:
				string trainingId = reward.m_target.GetOriginalString();
				// The line is added only when UnlockTraining returns true, so a training that was
				// already unlocked adds nothing.
				if (dp.UnlockTraining (trainingId)) {
					TrainingVO tv = dp.GetTrainById(trainingId);
					sb.AppendLine (string.Format(Localization.Get ("text_155"), tv.m_displayName));
				}
				break;
			case RewardType.UNLOCK_DIALOG:
				// The target is appended as it stands, without localization.
				sb.AppendLine ((string)reward.m_target);
				break;
			case RewardType.SLOT_INCREASE:
				// The count is passed to UpdateDoctorLimitation and echoed in the line.
				pp.UpdateDoctorLimitation (reward.m_count);
				sb.AppendLine (string.Format(Localization.Get ("text_156"), reward.m_count));
				break;
			case RewardType.UNLOCK_HIRE_TYPE:
				string hireTypeId = reward.m_target.GetOriginalString();
				// As with trainings, a line is written only when the unlock returns true.
				if (rp.UnlockHireType (hireTypeId)) {
					sb.AppendLine (Localization.Get ("text_405"));
				}
				break;
			case RewardType.RECRUIT_TICKET:
				// Ticket rewards add the count straight onto the matching profile counter, and no
				// mission trigger is sent for them.
				pp.PROFILE_VO.m_recruitTicket += reward.m_count;
				sb.AppendLine (string.Format(Localization.Get ("text_521"), reward.m_count));
				break;
			case RewardType.SHORT_SLEEP_TICKET:
				pp.PROFILE_VO.m_shortSleepTicket += reward.m_count;
				sb.AppendLine (string.Format(Localization.Get ("text_525"), reward.m_count));
				break;
			case RewardType.LONG_SLEEP_TICKET:
				pp.PROFILE_VO.m_longSleepTicket += reward.m_count;
				sb.AppendLine (string.Format(Localization.Get ("text_526"), reward.m_count));
				break;
			case RewardType.SHORT_HARVEST_TICKET:
				pp.PROFILE_VO.m_shortHarvestTicket += reward.m_count;
				sb.AppendLine (string.Format(Localization.Get ("text_527"), reward.m_count));
				break;
			case RewardType.LONG_HARVEST_TICKET:
				pp.PROFILE_VO.m_longHarvestTicket += reward.m_count;
				sb.AppendLine (string.Format(Localization.Get ("text_528"), reward.m_count));
				break;
			case RewardType.EXPAND_DOCTOR_LIMIT_TICKET:
				pp.PROFILE_VO.m_expandDoctorLimitTicket += reward.m_count;
				sb.AppendLine (string.Format(Localization.Get ("text_530"), reward.m_count));
				break;
			case RewardType.BEGGAR_TICKET:
				pp.PROFILE_VO.m_beggarTicket += reward.m_count;
				sb.AppendLine (string.Format(Localization.Get ("text_533"), reward.m_count));
				break;
			case RewardType.RESET_TICKET:
				pp.PROFILE_VO.m_resetDoctorTiekct += reward.m_count;
				sb.AppendLine (string.Format (Localization.Get ("text_634"), reward.m_count));
				break;
			case RewardType.RENAME_TICKET:
				pp.PROFILE_VO.m_renameDoctorTicket += reward.m_count;
				sb.AppendLine (string.Format (Localization.Get ("text_635"), reward.m_count));
				break;
			case RewardType.NO_AD:
				// The flag is set regardless of the count.
				pp.PROFILE_VO.m_noAd = true;
				sb.AppendLine (Localization.Get ("text_543"));
				break;
            case RewardType.UNLOCK_CHAT:
                // This type is accepted, but it changes nothing and adds no line.
                break;
            case RewardType.SPECIAL_DOCTOR:
                string doctorId = reward.m_target.GetOriginalString();
                // addSpecialDoctor adds the doctor with origin PAIDORFREE. If the recruit proxy
                // maps the doctor to a system hire type, the origin is overwritten to HIRETYPE
                // with that id.
                dv = addSpecialDoctor(doctorId);
                string id = rp.GetDoctorSystemHireID(dv);
                if (!string.IsNullOrEmpty(id))
                {
                    dv.m_comeFrom = (int)DoctorVO.COMEFROM.HIRETYPE;
                    dv.m_comeFromID = id;
                }
                // The rarity shown to the player is m_rare plus one.
                sb.AppendLine(string.Format(Localization.Get("leo_274"), dv.GetDisplayName(), dv.m_rare + 1));
                break;
            case RewardType.NEW_DEAL:
                // The unlock comes before StartNewDeal, the same order the spy dog case uses with
                // RestartSpyDog.
                dealp.UnlockDeal();
                dealp.StartNewDeal(true);
                sb.AppendLine(Localization.Get("leo_152"));
                break;
            case RewardType.UNLOCK_SPY:
                spyp.UnlockSpyDog();
                spyp.RestartSpyDog(true);
                sb.AppendLine(Localization.Get("leo_151"));
                break;
            case RewardType.UNLOCK_TIMELINE:
                // The timeline and urgency unlocks use neither the count nor the target.
                tp.UnlockTimeline();
                sb.AppendLine(Localization.Get("leo_150"));
                break;
            case RewardType.UNLOCK_URGENCY:
                mp.UnlockUrgencyMission();
                sb.AppendLine(Localization.Get("leo_149"));
                break;
            case RewardType.UNLOCK_MAP_REGION:
                // The count is one-based. For example, a count of 3 unlocks area index 2 and
                // triggers event 1 with the string "3".
                mrp.UnlockArea(reward.m_count - 1);
                SendNotification("10-04");
                ep.TriggerEvent(1, reward.m_count.ToString());
                sb.AppendLine(Localization.Get("leo_147"));
                break;
            case RewardType.UPGRADE_SCANNER:
                // This case only produces text. The count plus one picks the area name, so a count
                // of 2 reads the key area_003.
                sb.AppendLine(getScannerUpgradeText(reward.m_count + 1));
                break;
            case RewardType.SPECIAL_DOCTOR_RANDOM:
                // The count is CreateRandomDoctor's first argument, and the doctor is marked
                // SYSTEM with an empty source id.
                dv = GameUtils.CreateRandomDoctor(reward.m_count, string.Empty, string.Empty);
                dv.m_comeFrom = (int)DoctorVO.COMEFROM.SYSTEM;
                dv.m_comeFromID = string.Empty;
                // No unique id is passed here, unlike addSpecialDoctor and HireDoctorCmd, which
                // pass m_uniqueID.
                dp.AddIdleDoctor(dv, null, true,true);
                sb.AppendLine(string.Format(Localization.Get("leo_274"), dv.GetDisplayName(), dv.m_rare + 1));
                break;
            case RewardType.UNLOCK_PACK3_ITEM:
                string productId = reward.m_target.GetOriginalString();
                // ProcessPurchasedItem runs for every product id, before the check below.
                iapP.ProcessPurchasedItem(productId);
                // One specific product id gets its own line. Any other id turns the popup off for
                // the entire batch.
                if (productId == "com.peltaro.ch.giftpack3")
                {
                    sb.AppendLine(Localization.Get("text_649"));
                }
                else
                {
                    showPopup = false;
                }
                break;
            case RewardType.UNLOCK_CLOTHING:
                string clothingType = reward.m_target.GetOriginalString();
                // A clothing already in the list is not added again and static data is not
                // rebuilt, but the summary line is still written.
                if (!dp.UNLOCKED_CLOTHING_LIST.Contains(clothingType))
                {
                    dp.UNLOCKED_CLOTHING_LIST.Add(clothingType);
                    dp.BuildStaticData(true);
                }
                sb.AppendLine(string.Format(Localization.Get("leo_315"), dp.GetClothingGroupByID(clothingType).m_displayName));
                break;
            case RewardType.UNLOCK_FACE:
                string faceType = reward.m_target.GetOriginalString();
                // Faces follow the same pattern as clothing.
                if (!dp.UNLOCKED_FACE_LIST.Contains(faceType))
                {
                    dp.UNLOCKED_FACE_LIST.Add(faceType);
                    dp.BuildStaticData(true);
                }
                sb.AppendLine(string.Format(Localization.Get("leo_314"), dp.GetFaceByID(faceType).m_displayName));
                break;
			case RewardType.UNLOCK_CAN:
				string canId = reward.m_target.GetOriginalString();
				BuildVO build = saveP.m_allSavedata.m_buildVO;
				// The can id is stored in the save data's build record, and HospitalProxy then
				// rebuilds its static data.
				if (!build.m_itemNeedCan.Contains (canId)) {
					build.m_itemNeedCan.Add (canId);
					hp.BuildStaticData(true);
				}
				// The line is written whether or not the can was new.
				ItemGarnishVO item=hp.GetItemGarnishByID(canId);
				sb.AppendLine (string.Format (Localization.Get ("leo_316"),item.m_displayName));
                break;
            case RewardType.SPECIAL_DOCTOR_FREE_10:
                // The first claim uses 4 as the argument and clears m_firstFetchDoctor. Later
                // claims pick 4 or 3 through GetRandomValue, and "10-14" is sent after either
                // branch.
                if (pp.PROFILE_VO.m_firstFetchDoctor)
                {
                    dv = GameUtils.CreateRandomDoctor(4, string.Empty, string.Empty);
                    dv.m_comeFrom = (int)DoctorVO.COMEFROM.SYSTEM;
                    dv.m_comeFromID = string.Empty;
                    dp.AddIdleDoctor(dv, null, true, true);

                    pp.PROFILE_VO.m_firstFetchDoctor = false;
                    sb.AppendLine(string.Format(Localization.Get("leo_274"), dv.GetDisplayName(), dv.m_rare + 1));
                }
                else
                {
                    dv = GameUtils.CreateRandomDoctor(GameUtils.GetRandomValue(new int[] { 4, 3 }), string.Empty, string.Empty);
                    dv.m_comeFrom = (int)DoctorVO.COMEFROM.SYSTEM;
                    dv.m_comeFromID = string.Empty;
                    dp.AddIdleDoctor(dv, null, true, true);
                    sb.AppendLine(string.Format(Localization.Get("leo_274"), dv.GetDisplayName(), dv.m_rare + 1));
                }
                SendNotification("10-14");
                break;
            case RewardType.TICKET_STUB:
                pp.PROFILE_VO.m_ticketStub += reward.m_count;
                // Ticket stub counts are also sent on "10-24". Sock counts below only go to the
                // profile.
                SendNotification("10-24", reward.m_count);
                sb.AppendLine(string.Format(Localization.Get("text_670"), reward.m_count));
                break;
            case RewardType.CHRISTMAS_SOCK:
                pp.PROFILE_VO.m_christmasSock += reward.m_count;
                sb.AppendLine(string.Format(Localization.Get("text_678"), reward.m_count));
                break;
            case RewardType.POPULAR_SCROLL_SMALL:
                pp.PROFILE_VO.m_popularBookSmall += reward.m_count;
                // From here on, item rewards use the reward's own name string as the format, with
                // the count as {0}.
                sb.AppendLine(string.Format(reward.GetNameString(),reward.m_count));
                break;
            case RewardType.POPULAR_SCROLL_MID:
                pp.PROFILE_VO.m_popularBookMid += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.POPULAR_SCROLL_BIG:
                pp.PROFILE_VO.m_popularBookBig += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.POPULAR_FRUIT:
                pp.PROFILE_VO.m_popularFruit += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.INTELLEGENT_SCROLL_SMALL:
                pp.PROFILE_VO.m_intellectBookSmall += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.INTELLEGENT_SCROLL_MID:
                pp.PROFILE_VO.m_intellectBookMid += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.INTELLEGENT_SCROLL_BIG:
                pp.PROFILE_VO.m_intellectBookBig += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.INTELLECT_FRUIT:
                pp.PROFILE_VO.m_intellectFruit += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.STRENGTH_SCROLL_SMALL:
                pp.PROFILE_VO.m_strengthBookSmall += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.STRENGTH_SCROLL_MID:
                pp.PROFILE_VO.m_strengthBookMid += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.STRENGTH_SCROLL_BIG:
                pp.PROFILE_VO.m_strengthBookBig += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.STRENGTH_FRUIT:
                pp.PROFILE_VO.m_strengthFruit += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.POPULAR_MOONCAKE:
                pp.PROFILE_VO.m_popularMooncake += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.INTELLECT_MOONCAKE:
                pp.PROFILE_VO.m_intellectMooncake += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.STRENGTH_MOONCAKE:
                pp.PROFILE_VO.m_strengthMooncake += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.POPULAR_CHRISTMAS:
                pp.PROFILE_VO.m_popularChristmas += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.INTELLECT_CHRISTMAS:
                pp.PROFILE_VO.m_intellectChristmas += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.STRENGTH_CHRISTMAS:
                pp.PROFILE_VO.m_strengthChristmas += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.POPULAR_CHOCOLATE:                
                pp.PROFILE_VO.m_popularChocolate += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(),reward.m_count));
                break;
            case RewardType.REWARD_CLOTHING_DOCTOR_TICKET:
                pp.PROFILE_VO.m_clothingDoctorTicket += reward.m_count;
                sb.AppendLine(string.Format(Localization.Get("yemi_ct"),reward.m_count));
                break;
            case RewardType.PATIENT_GIFT:
                // This case fetches its proxy through GameFacade.Instance rather than the
                // command's Facade.
                PatientGiftProxy pgp = GameFacade.Instance.RetrieveProxy("proxy_patient_gift") as PatientGiftProxy;
                // The gift is added once, and the line is formatted with 1 whatever the count is.
                pgp.AddGift(reward.m_target.GetOriginalString(),false);
                CollectibleGiftVO cgv = pgp.GetCollectibleGiftById(reward.m_target.GetOriginalString());
                sb.AppendLine(string.Format(reward.GetNameString(), 1));
                break;
            case RewardType.UNLOCK_BEGGAR_NOTE:
                Debug.Log(tp.AVAILABLE_BEGGAR_STORY_NODE.Count);
                List<StoryNodeVO> availableBeggarNode = tp.AVAILABLE_BEGGAR_STORY_NODE;
                // An empty list unlocks nothing and adds a fixed literal line instead.
                if (availableBeggarNode.Count > 0)
                {
                    // Random.Range with ints excludes the upper bound, so r is a valid index from
                    // 0 to Count - 1.
                    int r = Random.Range(0, availableBeggarNode.Count);
                    string nodeId = availableBeggarNode[r].m_id;
                    tp.UnlockStoryNode(nodeId);
                    sb.AppendLine(string.Format(Localization.Get("leo_339"), availableBeggarNode[r].m_displayName));
                    // The unlocked node id goes both to the mission trigger and to an EventsInfo
                    // sent on "17-01".
                    SendNotification("22-01", new MissionTriggerVO(MissionTriggerType.TimelineEvent, nodeId));

                    SendNotification("17-01", new EventsInfo("UnlockStoryNode", nodeId));
                }
                else
                {
                    sb.AppendLine("已经没有新的故事碎片啦");
                }
                break;
            case RewardType.MATERIAL_REWARD_SMALL:
                int starIndexSmall = reward.m_count;
                // The count goes in as a star index, and the out parameter overwrites it with the
                // star GeneratePuzzlePiece returns. A return of -1 collects nothing, and a fixed
                // literal line showing that star index is written instead.
                int puzzleIndexSmall = eastMissionProxy.GeneratePuzzlePiece(starIndexSmall, out starIndexSmall);
                if (puzzleIndexSmall != -1)
                {
                    eastMissionProxy.CollectNewPuzzlePiece(starIndexSmall, puzzleIndexSmall);
                    // The success line shows the original count, not the possibly changed star
                    // index.
                    sb.AppendLine(string.Format(reward.GetNameString(),reward.m_count));
                }
                else
                {
                    sb.AppendLine(string.Format("你找到一块已有拼图 {0}", starIndexSmall));
                }
                break;
            case RewardType.MATERIAL_REWARD_MIDDLE:
                int starIndexMid;
                int puzzleIndexMid;

                // Counts above 100 pack star and piece as star*100+piece, so 305 gives star 3 and
                // piece 5. Counts up to and including 100 use the count as the star and parse the
                // piece from the target string, and int.Parse throws on non-numeric text.
                if (reward.m_count > 100)
                {
                    starIndexMid = reward.m_count / 100;
                    puzzleIndexMid = reward.m_count % 100;
                }
                else
                {
                    starIndexMid = reward.m_count;
                    puzzleIndexMid = int.Parse(reward.m_target.STRING);
                }

                // Both encodings carry one-based piece numbers, so piece 5 is collected as index
                // 4.
                eastMissionProxy.CollectNewPuzzlePiece(starIndexMid, puzzleIndexMid - 1);
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_REWARD_BIG:
                int cityIndexBig = reward.m_count;
                // The count is the city id. It is used as a string both to unlock the city and to
                // look up the city name, which is shown in brackets after the reward name.
                eastMissionProxy.AddCityUnlock(cityIndexBig.ToString());
                string outText = string.Format("{0}[{1}]",reward.GetNameString(),eastMissionProxy.GetCityById(cityIndexBig.ToString()).m_Name);
                sb.AppendLine(outText);
                break;
            case RewardType.SPECIAL_DOCTOR_RANDOM_PROP:
                int doctorID=reward.m_count;
                // The count is passed to UnlockDoctor as the doctor id, and the name string is
                // appended without formatting.
                string doctorSystemID=rp.UnlockDoctor(doctorID);
                sb.AppendLine(reward.GetNameString());
                break;
            case RewardType.VOLUNTEER_TICKET_SMALL:
                pp.PROFILE_VO.m_volunteerTicketSmall += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.VOLUNTEER_TICKET_MIDDLE:
                pp.PROFILE_VO.m_volunteerTicketMiddle += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.VOLUNTEER_TICKET_BIG:
                pp.PROFILE_VO.m_volunteerTicketBig += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_BLUE_PRINT_PIECE_1:
                // Blueprint pieces and materials add the count to the east-world mission proxy's
                // MaterialDropped counters rather than to the profile.
                eastMissionProxy.MaterialDropped.m_numBlueprintPiece1 += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_BLUE_PRINT_PIECE_2:
                eastMissionProxy.MaterialDropped.m_numBlueprintPiece2 += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_BLUE_PRINT_PIECE_3:
                eastMissionProxy.MaterialDropped.m_numBlueprintPiece3 += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_BLUE_PRINT_PIECE_4:
                eastMissionProxy.MaterialDropped.m_numBlueprintPiece4 += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_BLUE_PRINT_PIECE_5:
                eastMissionProxy.MaterialDropped.m_numBlueprintPiece5 += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_BLUE_PRINT_PIECE_6:
                eastMissionProxy.MaterialDropped.m_numBlueprintPiece6 += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_ROCK:
                eastMissionProxy.MaterialDropped.m_numMaterialRock += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_WOOD:
                eastMissionProxy.MaterialDropped.m_numMaterialWood += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_METAL:
                eastMissionProxy.MaterialDropped.m_numMaterialMetal += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_JADE:
                eastMissionProxy.MaterialDropped.m_numMaterialJade += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_NANMU:
                eastMissionProxy.MaterialDropped.m_numMaterialNanmu += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_JEWEL:
                eastMissionProxy.MaterialDropped.m_numMaterialJewel += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_SUCKER:
                eastMissionProxy.MaterialDropped.m_numMaterialSucker += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_HAIR:
                eastMissionProxy.MaterialDropped.m_numMaterialHair += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_FLUID:
                eastMissionProxy.MaterialDropped.m_numMaterialFluid += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_COLORFUL_CLASS:
                eastMissionProxy.MaterialDropped.m_numMaterialColorfulGlass += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_PAINT_WHITE:
                eastMissionProxy.MaterialDropped.m_numMaterialPaintWhite += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_PAINT_BLACK:
                eastMissionProxy.MaterialDropped.m_numMaterialPaintBlack += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_PAINT_RED:
                eastMissionProxy.MaterialDropped.m_numMaterialPaintRed += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_PAINT_YELLOW:
                eastMissionProxy.MaterialDropped.m_numMaterialPaintYellow += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            case RewardType.MATERIAL_DROP_MATERIAL_PAINT_BLUE:
                eastMissionProxy.MaterialDropped.m_numMaterialPaintBlue += reward.m_count;
                sb.AppendLine(string.Format(reward.GetNameString(), reward.m_count));
                break;
            // Types without a case here, NONE included, are skipped without a line.
            default:
                break;
			}
        }

		// Saving happens once, after every reward is applied and before the popup, so state is
		// stored even when showPopup is false.
		saveP.Save ();

        if(showPopup)
        {
            // Both branches build the same message box. "missp" only adds the type as the
            // notification's third argument.
            if (notification.Type == "missp")
            {
                SendNotification("11-32",
                    new MsgBoxInfo(string.Empty,
                    sb.ToString(),
                    delegate()
                    {
                        SendNotification("13-05");
                        // sv is read when the callback runs, so it holds the last sickroom this
                        // batch newly unlocked, and its id goes out as the notification type.
                        if (sv != null)
                        {
                            SendNotification("06-13", null, sv.m_id);
                        }
                    },
                    null, false), "missp");
            }
            else
            {
                SendNotification("11-32",
                new MsgBoxInfo(string.Empty,
                sb.ToString(),
                delegate()
                {
                    SendNotification("13-05");
                    if(sv!=null)
                    {
                        SendNotification("06-13",null,sv.m_id);
                    }
                },
                null, false));
            }
        }
    }

    /// <summary>
    /// Scans the special doctors settings file in order for the first entry whose m_uniqueID equals
    /// uid. The match is added as an idle doctor with origin PAIDORFREE, "10-14" is sent, and the
    /// doctor is returned. When nothing matches, it returns null and adds nothing.
    /// </summary>
    protected DoctorVO addSpecialDoctor(string uid)
    {
        GameDataProxy gdp = Facade.RetrieveProxy("proxy_game_data") as GameDataProxy;
        List<DoctorVO> group = gdp.LoadSettingFile("Settings/DefaultDoctors_Sprcial", typeof(List<DoctorVO>)) as List<DoctorVO>;
        foreach (DoctorVO dv in group)
        {
            if (dv.m_uniqueID == uid)
            {
                DoctorProxy dp = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;

                dv.m_comeFrom = (int)DoctorVO.COMEFROM.PAIDORFREE;
                dv.m_comeFromID = string.Empty;
                // Epic doctors start locked, as in HireDoctorCmd.
                if (dv.m_rare == DoctorRareDegree.EPIC)
                {
                    dv.m_isLock = true;    
                }
                // The unique id is passed as the second argument, where SPECIAL_DOCTOR_RANDOM
                // passes null.
                dp.AddIdleDoctor(dv, dv.m_uniqueID, true,false);
                SendNotification("10-14");
                return dv;
            }
        }

        return null;
    }

    protected string getScannerUpgradeText(int index)
    {
        // Pads index to three digits for the area key (for example, 7 gives area_007) and formats
        // that area name into the upgrade text.
        return string.Format(Localization.Get("leo_148"), Localization.Get("area_" + index.ToString("000")));
    }
}
