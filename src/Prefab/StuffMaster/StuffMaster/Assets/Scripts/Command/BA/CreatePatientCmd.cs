/*
 * Spawns an ordinary patient for a sickroom, whose id arrives as the notification type. The body
 * names where the patient is created, either "Hospital" or "GameUI". Only hospital patients can
 * become VIP. The first VIP of a sickroom that has not yet recorded one triggers a broadcast
 * notice and a recorded sound. The patient gets a random name and a randomised speed, and its
 * leftover pop emoji children are sent back to the pool.
 */
using UnityEngine;
using PureMVC.Interfaces;
using System;
using PureMVC.Patterns;

public class CreatePatientCmd : SimpleCommand {
  public CreatePatientCmd() {
  }

  public override void Execute(INotification notification) {
    PatientProxy pxPatient = Facade.RetrieveProxy("proxy_patient") as PatientProxy;
    SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
    SickProxy pxSick = Facade.RetrieveProxy("proxy_sick") as SickProxy;
    BridgeProxy pxBridge = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
    NameProxy pxName = Facade.RetrieveProxy("proxy_name") as NameProxy;

    string sickroomId = notification.Type;
    string patientId = pxSick.GetSickById(pxSickroom.GetSickroomById(sickroomId).m_sickName).m_patientID;
    // The body must be a string. Any other type makes this null, and the null is then passed to
    // CreateGO.
    string where = notification.Body as string;

    PatientVO patientVO = pxPatient.GetPatientById(patientId);
    Patient patient = null;
    // Instantiate Patient
    GameObject patientGO = null;
    bool isVIP = false;
    patientGO = ObjectPool.SharedInstance.CreateGO("Prefabs/Patient/" + patientVO.m_prefabName, where);
    SickroomStatusVO sickroomStatus = pxSickroom.GetSickroomStatusById(sickroomId);
    SickroomVO sickroomVO = pxSickroom.GetSickroomById(sickroomId);

    // The VIP chance grows with how satisfied the room is. For example, a probability of 0.2 with
    // satisfaction 50 out of a maximum of 100 gives 0.2 × 50 / 100 = 0.1, which is a 10% chance.
    if (where == "Hospital" && UnityEngine.Random.value < patientVO.m_vipProbability * sickroomStatus.m_satisfaction / sickroomVO.m_maxSatisfaction) {
      isVIP = true;
      // This command only reads m_foundVIP and never sets it.
      if (!sickroomStatus.m_foundVIP) {
        SendNotification("17-05", null, Localization.Get("text_166"));
        AudioMgr.SharedInstance.PlayRecord(ResourceCache.Load<AudioClip>("Sounds/Record/boardcast_02"));
      }
    }
    patient = patientGO.GetComponent<Patient>();
    patient.Init();
    patient.m_hasGift = false;
    patient.m_patientVO = patientVO;
    patient.m_sickroomId = sickroomId;
    patient.m_isFirstPatient = false;
    patient.IS_VIP = isVIP;
    patient.showVIP = isVIP;
    // LITE_MODE is changed only for GameUI patients. Hospital patients keep whatever value Init
    // left.
    if (where == "GameUI")
      patient.LITE_MODE = false;
    patient.m_velocity = 700f * UnityEngine.Random.Range(0.75f, 1.25f);
    patient.m_name = pxName.GetRandomName();
    pxBridge.CREATED_PATIENT = patient;

    // Destroy pop emoji nodes;
    Transform emojiNode = patientGO.GetComponent<StaticItemPopEmoji>().m_popNode;
    // Each child under the pop node is passed to the pool's DestroyGO, and the finish emoji
    // reference is cleared afterwards.
    if (emojiNode.childCount > 0) {
      for (int i = 0; i < emojiNode.childCount; i++) {
        GameObject emojiGO = emojiNode.GetChild(i).gameObject;
        ObjectPool.SharedInstance.DestroyGO(emojiGO);
      }
    }
    patient.m_finishEmojiObject = null;
  }
}
