/*
 * Shows the greeting for a sickroom's patient before it is built: the illness's opening line, the
 * building cost and a live patient avatar. The patient VO comes in the notification body and the
 * sickroom id in its type, and both drive refreshUI. Cancel or turn-back returns the avatar to the
 * object pool and leaves the screen. Build marks the sickroom to check its first patient, then
 * requests the building.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;

public class HelloPatientMediator : BaseMediator
{
    protected PatientVO m_patientVO;
    protected string m_sickroomId;
    protected Patient m_patient;

    public HelloPatientMediator(GameObject viewComponent) : base("HelloPatientUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string> {
			MsgEnums.MSG_ON_HELLO_PATIENT,
            MsgEnums.MSG_TURN_BACK
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case MsgEnums.MSG_ON_HELLO_PATIENT:
                showUI();
                m_patientVO = notification.Body as PatientVO;
                m_sickroomId = notification.Type;
                refreshUI();
                break;
            case MsgEnums.MSG_TURN_BACK:
                // onBack destroys m_patient, so it only runs while the screen is showing and a
                // patient exists.
                if (m_isShow)
                {
                    onBack();
                }
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI(false, true);
        initProxy(
            PatientProxy.NAME,
            ProxyName.SICK_PROXY,
            ProxyName.SICKROOM_PROXY
        );
    }

    protected void onBack()
    {
        ObjectPool.SharedInstance.DestroyGO(m_patient.gameObject);
        m_patient = null;
        returnUI("11-26");
    }

    protected void refreshUI()
    {
        SickVO sickVO = m_pxSick.GetSickById(m_pxSickroom.GetSickroomById(m_sickroomId).m_sickName);
		// Any TypewriterEffect left from an earlier greeting is removed before the new text is
		// set, and a fresh one is added so the typing plays again.
		TypewriterEffect typeWriter = m_ui.GetWidget<TypewriterEffect> ("txtTalk");
		if(typeWriter != null)
			UnityEngine.Object.Destroy(typeWriter);

		bool isEastAsiaLanguage = LocalizeMgr.SharedInstance.IsEastAsiaLanguage;
        m_ui.GetWidget("txtTalk").SetValue(sickVO.m_initTalk);
        typeWriter = m_ui.GetWidget<Transform>("txtTalk").gameObject.AddComponent<TypewriterEffect>();
        // East Asian languages type at 35 characters per second, others at 105.
        typeWriter.charsPerSecond = isEastAsiaLanguage ? 35 : 105;
        typeWriter.fadeInTime = GameDefines.TW_WORDS_FADEIN_TIME;

        // PureMVC delivers notifications synchronously, so CREATED_PATIENT holds the patient made
        // for this sickroom once the send returns.
        SendNotification(MsgEnums.MSG_CREATE_PATIENT, "GameUI", m_sickroomId);
        m_patient = m_pxBridge.CREATED_PATIENT;
        m_patient.transform.parent = m_ui.GetWidget<Transform>("AvatarContainer");
        // Only the x scale takes m_defaultFace; y and z stay at 1.
        m_patient.transform.localScale = new Vector3(m_patientVO.m_defaultFace, 1, 1);
        m_patient.transform.localPosition = Vector3.zero;
        m_patient.SetZOrder(1);

        GameUtils.BlackSpriteRenderGo(m_patient.gameObject, false);
        m_ui.GetWidget("txtCost").SetValue(m_pxSickroom.GetSickroomById(m_sickroomId).m_buildingCoin.ToString());

        m_ui.GetWidget("btnCancel").SetButtonCallback(onBack);
        m_ui.GetWidget("btnBuild").SetButtonCallback(
            delegate ()
            {
                SickroomStatusVO sickroomStatusVO = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
                // The flag is set before the build notification is sent.
                sickroomStatusVO.m_checkFirstPatient = true;
                SendNotification(MsgEnums.MSG_BUILDING_SICKROOM, null, m_sickroomId);
                onBack();
            }
        );
    }
}
