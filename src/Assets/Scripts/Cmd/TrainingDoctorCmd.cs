/*
 * Runs one training session on the doctor whose id arrives as the notification type, taking costs,
 * odds and stat gains from the TrainingVO body. It stops with a message box when money is short or
 * when all three stats already reach their final values. Otherwise it rolls failure, success or
 * big success, charges the cost, and computes clamped gains, which it stores on BridgeProxy with a
 * result text and two flags. The gains are applied to the doctor and the training time is stamped.
 * If the doctor works in a sickroom, that room's misdiagnosis rate is recomputed, and the game is
 * saved before the notifications go out.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System;
using UnityEngine;
public class TrainingDoctorCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        var doctorProxy = Facade.RetrieveProxy(DoctorProxy.NAME) as DoctorProxy;
        var profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;
        var bridgeProxy = Facade.RetrieveProxy(BridgeProxy.NAME) as BridgeProxy;
        var saveDataProxy = Facade.RetrieveProxy(SaveDataProxy.NAME) as SaveDataProxy;
        var sickroomProxy = Facade.RetrieveProxy(SickroomProxy.NAME) as SickroomProxy;

        var doctorId = notification.Type;
        var trainingVO = notification.Body as TrainingVO;
        var doctorVO = doctorProxy.GetDoctorById(doctorId);
        doctorVO.CheckDoctorProperty();
        var cost = new Price(0, 0);

        // A positive coin cost takes precedence. Only when it is zero or less does the session
        // charge m_costGem in gems.
        if (trainingVO.m_costCoin > 0)
        {
            cost._unit = 0;
            cost._value = trainingVO.m_costCoin;
        }
        else
        {
            cost._unit = Price.PriceType.GEM;
            cost._value = trainingVO.m_costGem;
        }
        if (GameUtils.CheckIfMoneyInsufficient(
                profileProxy, cost,
                new MsgBoxInfo(Localization.Get("text_192"), Localization.Get("text_205"))))
        {
            return;
        }

        // A stat counts as capped once its current value reaches its GetFinal value. A capped stat
        // gets an adjust of 0 below, and when all three are capped the session is refused before
        // any charge.
        var dontIntellectBoost = doctorVO.m_intellect >= doctorVO.GetFinalIntellect();
        var dontPopularBoost = doctorVO.m_popular >= doctorVO.GetFinalPopular();
        var dontStrengthBoost = doctorVO.m_strength >= doctorVO.GetFinalStrength();

        if (dontIntellectBoost && dontPopularBoost && dontStrengthBoost)
        {
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX,
            new MsgBoxInfo(Localization.Get("text_192"), Localization.Get("text_206")));
            return;
        }

        LabelString[] text = null;
        float successTime = 0;

        // Random.value lies in [0,1] and is compared with cumulative thresholds. With failure 0.2
        // and super success 0.1, values below 0.2 fail, values from 0.2 up to 0.3 are big
        // successes, and the rest are plain successes, giving multipliers 0, 2 and 1.
        var randomValue = UnityEngine.Random.value;
        if (randomValue < trainingVO.m_probabilityFailure)
        {
            text = trainingVO.m_textFailure;
            successTime = 0;
        }
        else if (randomValue < trainingVO.m_probabilityFailure + trainingVO.m_probabilitySuperSuccess)
        {
            text = trainingVO.m_textSuperSuccess;
            successTime = 2f;
        }
        else
        {
            text = trainingVO.m_textSuccess;
            successTime = 1f;
        }

        // Money is spent only after both refusal checks, so a refused session costs nothing, while
        // a failed roll is still charged.
        profileProxy.SpendMoney(cost);

        var popularityAdjust = dontPopularBoost ? 0f : 1f;
        var intellectAdjust = dontIntellectBoost ? 0f : 1f;
        var strengthAdjust = dontStrengthBoost ? 0f : 1f;
        // A stat past its maturity value but below its cap has a positive gain cut to 35 percent.
        if (!dontPopularBoost && doctorVO.m_popular >= doctorVO.m_popularMaturity) popularityAdjust = 0.35f;
        if (!dontIntellectBoost && doctorVO.m_intellect >= doctorVO.m_intellectMaturity) intellectAdjust = 0.35f;
        if (!dontStrengthBoost && doctorVO.m_strength >= doctorVO.m_strengthMaturity) strengthAdjust = 0.35f;

        // Positive upgrades are scaled by the adjust factor. Zero or negative ones ignore it, so a
        // capped or mature stat takes the full loss. Example: an upgrade of 10 with a big success
        // past maturity gives floor(2 × 0.35 × 10) = 7.
        if (trainingVO.m_upgradePopularity > 0)
        {
            bridgeProxy.POPULARITY_INC = Mathf.FloorToInt(successTime * popularityAdjust * trainingVO.m_upgradePopularity);
        }
        else
        {
            bridgeProxy.POPULARITY_INC = Mathf.FloorToInt(successTime * trainingVO.m_upgradePopularity);
        }

        if (trainingVO.m_upgradeIntellect > 0)
        {
            bridgeProxy.INTELLECT_INC = Mathf.FloorToInt(successTime * intellectAdjust * trainingVO.m_upgradeIntellect);
        }
        else
        {
            bridgeProxy.INTELLECT_INC = Mathf.FloorToInt(successTime * trainingVO.m_upgradeIntellect);
        }

        if (trainingVO.m_upgradeStrength > 0)
        {
            bridgeProxy.STRENGTH_INC = Mathf.FloorToInt(successTime * strengthAdjust * trainingVO.m_upgradeStrength);
        }
        else
        {
            bridgeProxy.STRENGTH_INC = Mathf.FloorToInt(successTime * trainingVO.m_upgradeStrength);
        }


        // Each gain is then limited to the room left under the final value. With the 7 above and a
        // stat 5 below its cap, the increase becomes 5.
        bridgeProxy.POPULARITY_INC = Mathf.Min(bridgeProxy.POPULARITY_INC, doctorVO.GetFinalPopular() - doctorVO.m_popular);
        bridgeProxy.INTELLECT_INC = Mathf.Min(bridgeProxy.INTELLECT_INC, doctorVO.GetFinalIntellect() - doctorVO.m_intellect);
        bridgeProxy.STRENGTH_INC = Mathf.Min(bridgeProxy.STRENGTH_INC, doctorVO.GetFinalStrength() - doctorVO.m_strength);
        // One of the outcome's texts is picked at random. Random.Range with int bounds excludes
        // text.Length, so the index stays in range.
        bridgeProxy.TRAINING_TEXT = (string)text[UnityEngine.Random.Range(0, text.Length)];
        bridgeProxy.TRANING_FAIL = successTime == 0 ? true : false;
        bridgeProxy.TRANING_BIG_SUCCESS = successTime == 2 ? true : false;

        doctorVO.CheckDoctorProperty();
        // A loss that would push a stat below zero is trimmed so the stat lands on 0. The stored
        // increase then records the amount actually lost.
        if ((doctorVO.m_popular + bridgeProxy.POPULARITY_INC) >= 0)
        {
            doctorVO.m_popular += bridgeProxy.POPULARITY_INC;
        }
        else
        {
            bridgeProxy.POPULARITY_INC = -doctorVO.m_popular;
            doctorVO.m_popular = 0;
        }
        if ((doctorVO.m_intellect + bridgeProxy.INTELLECT_INC) >= 0)
        {
            doctorVO.m_intellect += bridgeProxy.INTELLECT_INC;
        }
        else
        {
            bridgeProxy.INTELLECT_INC = -doctorVO.m_intellect;
            doctorVO.m_intellect = 0;
        }
        if ((doctorVO.m_strength + bridgeProxy.STRENGTH_INC) >= 0)
        {
            doctorVO.m_strength += bridgeProxy.STRENGTH_INC;
        }
        else
        {
            bridgeProxy.STRENGTH_INC = -doctorVO.m_strength;
            doctorVO.m_strength = 0;
        }
        doctorVO.CheckDoctorProperty();

        doctorVO.m_lastTrainingTime = profileProxy.PROFILE_VO.m_time;

        // Only a doctor placed in a sickroom affects a misdiagnosis rate, so an empty room id
        // skips the recompute.
        var roomId = sickroomProxy.GetSickroomWithDoctor(doctorVO.m_id);
        if (!string.IsNullOrEmpty(roomId))
        {
            var roomVO = sickroomProxy.GetSickroomById(roomId);
            var roomStatus = sickroomProxy.GetSickroomStatusById(roomId);
            roomStatus.m_misdiagnosisRate = DispatchDoctorCmd.CalculateMisdiagnosisRate(doctorVO.m_id, roomVO.m_sickName);
        }

        // The save comes after every change and before the notifications, so the new stats and
        // training time are saved together.
        saveDataProxy.Save();

        SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_TRAINING, trainingVO.m_id));
        SendNotification(MsgEnums.MSG_MISSION_TRIGGER, new MissionTriggerVO(MissionTriggerType.TrainingDoctor, doctorVO.m_id));
        if(cost._unit == Price.PriceType.GEM)
        {
            SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_USEGEM_TRAINING, cost._value.ToString(), (int)cost._value));
        }
        // The updated doctor is sent as the notification body.
        SendNotification("10-05", doctorVO);

	}
}
