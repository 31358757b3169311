/*
 * Spawns the patient tied to a sickroom, whose id arrives as the notification type, and flags it
 * as the first patient. It sets this patient up with no VIP status, a blank name, an enabled
 * collider, a surprise notation and a click finger. The Patient component is left on the bridge
 * proxy's CREATED_PATIENT.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class CreateFirstPatientCmd : SimpleCommand {
  public CreateFirstPatientCmd() {
  }

  public override void Execute(INotification notification) {
    BridgeProxy pxBridge = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
    SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
    SickProxy pxSick = Facade.RetrieveProxy("proxy_sick") as SickProxy;
    PatientProxy pxPatient = Facade.RetrieveProxy("proxy_patient") as PatientProxy;

    string sickroomId = notification.Type;
    // The patient id is reached in three steps: the sickroom gives its sick name, the sick record
    // gives its patient id, and that id selects the PatientVO.
    string patientId = pxSick.GetSickById(pxSickroom.GetSickroomById(sickroomId).m_sickName).m_patientID;
    PatientVO patientVO = pxPatient.GetPatientById(patientId);

    GameObject patientGO = ObjectPool.SharedInstance.CreateGO("Prefabs/Patient/" + patientVO.m_prefabName, "Hospital");
    Patient patient = patientGO.GetComponent<Patient>();
    patient.Init();
    patient.m_patientVO = patientVO;
    patient.m_sickroomId = sickroomId;
    // Init runs before these assignments, so the values set here are the ones the patient keeps.
    patient.m_isFirstPatient = true;
    patient.IS_VIP = false;
    patient.showVIP = false;
    patient.m_name = string.Empty;
    patient.EnableCollider(true);
    patient.ShowNotation(true, new string[] { "surprise" });
    patient.ShowClickFinger();
    // The speed is randomised around 700. For example, a roll of 0.75 gives 525 and a roll of 1.25
    // gives 875.
    patient.m_velocity = 700f * UnityEngine.Random.Range(0.75f, 1.25f);
    pxBridge.CREATED_PATIENT = patient;
  }
}
