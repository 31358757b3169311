/*
 * Assigns a doctor to a sickroom, or removes one, and keeps the doctor's working state, the room's
 * assigned doctor and the room's misdiagnosis rate in step. Execute reads the room id from the
 * notification type. It treats a null body as a cancel and a DoctorVO body as a dispatch. A doctor
 * already in the Office state must be confirmed through a dialog, and only confirming calls
 * onDispatch; the ids are kept in fields so that the later callback can still read them.
 * onDispatch frees both the room's current doctor and the chosen doctor's other room before
 * linking the two and recomputing the rate.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PELTARO;

public class DispatchDoctorCmd : SimpleCommand {
  protected string m_sickroomId;
  protected string m_doctorId;

  public DispatchDoctorCmd() {
  }

  public override void Execute(INotification notification) {
    // Init
    DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
    SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
    m_sickroomId = notification.Type;
    SickroomStatusVO sickroomStatus = pxSickroom.GetSickroomStatusById(m_sickroomId);

    // Cancel dispatch
    if (notification.Body == null) {
      // Cancelling a room with no doctor does nothing; otherwise the doctor goes back to Idle and
      // the room falls back to its disease's base misdiagnosis rate before a 06-09 carrying the
      // room id is sent.
      if (!string.IsNullOrEmpty(sickroomStatus.m_doctor)) {
        SickProxy pxSick = Facade.RetrieveProxy("proxy_sick") as SickProxy;
        SickroomVO sickroom = pxSickroom.GetSickroomById(m_sickroomId);
        SickVO sick = pxSick.GetSickById(sickroom.m_sickName);
        DoctorVO doctor = pxDoctor.GetDoctorById(sickroomStatus.m_doctor);
        doctor.m_workingStatues = DoctorStates.Idle;
        sickroomStatus.m_doctor = string.Empty;
        sickroomStatus.m_misdiagnosisRate = sick.m_misdiagnosisRate;
        SendNotification("06-09", null, sickroomStatus.m_id);
      }
      return;
    }

    // Dispatch doctor
    m_doctorId = (notification.Body as DoctorVO).m_id;

    // Dispatch the same
    if (m_doctorId == sickroomStatus.m_doctor) {
      // Dispatching the doctor already in this room returns with no change.
      return;
    }

    // Confirm if the doctor is a mutli-task doctor
    DoctorVO touchedDoctor = pxDoctor.GetDoctorById(m_doctorId);
    // A doctor in Office is held by another room, so the move needs a confirmation naming that
    // room; choosing the second button leaves both rooms as they were.
    if (touchedDoctor.m_workingStatues == DoctorStates.Office) { //==2
      string otherRoom = pxSickroom.GetSickroomWithDoctor(m_doctorId);
      SickroomVO otherSickroom = pxSickroom.GetSickroomById(otherRoom);
      SendNotification("11-17", new MsgBoxInfo(
        Localization.Get("text_188"),
        string.Format(Localization.Get("text_189"), otherSickroom.m_displayName),
        delegate {
          onDispatch();
        }, delegate {
          // Do nothing   
        }, false).SetButtonsText(Localization.Get("text_190"), Localization.Get("text_191")));
      return;
    }

    // Dispatch doctor
    onDispatch();
  }

  /// <summary>
  /// Starts from the disease's base rate, which is returned unchanged when there is no doctor. A
  /// doctor skilled in the disease removes 90%, 60% or 30% of the base by experience tier, then
  /// intellect subtracts intellect/20 percentage points, with a floor of 0.01. Example: base 0.2,
  /// specialist experience and intellect 40 give 0.2 - 0.18 - 0.02 = 0.0, which is raised to 0.01.
  /// </summary>
  public static float CalculateMisdiagnosisRate(string doctorId, string sickId) {
    float resultRate = 0.01f;
    DoctorProxy pxDoctor = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
    SickProxy pxSick = GameFacade.Instance.RetrieveProxy("proxy_sick") as SickProxy;
    SickVO sick = pxSick.GetSickById(sickId);
    resultRate = sick.m_misdiagnosisRate;
    if (!string.IsNullOrEmpty(doctorId)) {
      DoctorVO doctor = pxDoctor.GetDoctorById(doctorId);
      if (doctor.m_skilledSick.Contains(sick.m_id)) {
        // Reads the experience entry for this disease; onDispatch adds an entry keyed by the
        // room's sick name, starting at 0, before calling here.
        int exp = doctor.m_sickExp[sick.m_id];
        if (exp >= sick.m_skillExpSpecialist) {
          resultRate -= sick.m_misdiagnosisRate * 0.9f;
        }
        else if (exp >= sick.m_skillExpAdept) {
          resultRate -= sick.m_misdiagnosisRate * 0.6f;
        }
        else {
          resultRate -= sick.m_misdiagnosisRate * 0.3f;
        }
      }
      resultRate -= doctor.m_intellect / 20f * 0.01f;
      if (resultRate < 0.01f) {
        resultRate = 0.01f;
      }
    }
    return resultRate;
  }

  /// <summary>
  /// Runs either straight from Execute or later from the confirm dialog, using the room and doctor
  /// ids stored in the fields.
  /// </summary>
  protected void onDispatch() {
    DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
    SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
    SickProxy pxSick = Facade.RetrieveProxy("proxy_sick") as SickProxy;
    SickroomVO sickroom = pxSickroom.GetSickroomById(m_sickroomId);
    SickVO sick = pxSick.GetSickById(sickroom.m_sickName);
    SickroomStatusVO sickroomStatus = pxSickroom.GetSickroomStatusById(m_sickroomId);

    // Make sure this room doctor is idle
    if (!string.IsNullOrEmpty(sickroomStatus.m_doctor)) {
      DoctorVO doctor = pxDoctor.GetDoctorById(sickroomStatus.m_doctor);
      doctor.m_workingStatues = DoctorStates.Idle;
      sickroomStatus.m_doctor = string.Empty;
      sickroomStatus.m_misdiagnosisRate = sick.m_misdiagnosisRate;
    }

    DoctorVO touchedDoctor = pxDoctor.GetDoctorById(m_doctorId);
    // A doctor still in Office here is assigned to another room; that room is emptied, reset to
    // its own disease's base rate and sent a 06-09 with its id.
    if (touchedDoctor.m_workingStatues == DoctorStates.Office) { //==2
      string otherRoom = pxSickroom.GetSickroomWithDoctor(m_doctorId);
      SickroomStatusVO otherStatus = pxSickroom.GetSickroomStatusById(otherRoom);
      touchedDoctor.m_workingStatues = DoctorStates.Idle;
      otherStatus.m_doctor = string.Empty;
      otherStatus.m_misdiagnosisRate = pxSick.GetSickById(pxSickroom.GetSickroomById(otherRoom).m_sickName).m_misdiagnosisRate;
      SendNotification("06-09", null, otherRoom);
    }

    // Set this room doctor
    touchedDoctor.m_workingStatues = DoctorStates.Office;
    sickroomStatus.m_doctor = m_doctorId;
    if (!touchedDoctor.m_sickExp.ContainsKey(sickroom.m_sickName))
      touchedDoctor.m_sickExp.Add(sickroom.m_sickName, 0);
    sickroomStatus.m_misdiagnosisRate = CalculateMisdiagnosisRate(touchedDoctor.m_id, sick.m_id);
    // After the state change come a message naming doctor and room, a 06-09 for this room, then a
    // mission status refresh and the room's star refresh.
    SendNotification("17-04", null, string.Format(Localization.Get("text_167"), touchedDoctor.GetDisplayName(), sickroom.m_displayName));
    SendNotification("06-09", null, sickroomStatus.m_id);
    SendNotification("10-06");
    MissionProxy pxMission = Facade.RetrieveProxy("proxy_mission") as MissionProxy;
    pxMission.RefreshMissionStatus();
    pxSickroom.RefreshSickroomStar(m_sickroomId);
  }
}
