/*
 * Drives the doctor handbook screen as a PureMVC mediator. On its open notification it adds
 * high-rarity doctors to the proxy's handbook list and loads one icon per purple and orange doctor
 * into the "Container" loader. It also shows collection progress with plaque images and scrolls to
 * the first icon whose DoctorIcon returns true. Clicking an icon opens the detail screen and moves
 * that doctor's id from HANDBOOK_NEWDOCTORS into HANDBOOK_DISDOCTORS; closing the detail screen
 * resumes this one and reloads the icons. On "01-08" while visible, onReturn does that move for
 * the whole list, then closes the screen and shows a full-screen ad.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;
using UnityEngine;

public class DoctorHandbookMediator : BaseMediator
{
    public DoctorHandbookMediator(GameObject viewComponent) : base("DoctorHandbookUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    /// <summary>
    /// Only these three names reach HandleNotification; a new case there also needs its name added
    /// to this list.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            MsgEnums.MSG_ON_DOCTOR_HANDBOOK_UI,
            MsgEnums.MSG_OFF_DOCTOR_HANDBOOK_DETAIL_UI,
            "01-08",
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case MsgEnums.MSG_ON_DOCTOR_HANDBOOK_UI:
                SendNotification(MsgEnums.MSG_NOTIFICATION_KTPLAY, "doctorhandbook");
                showUI(true, true);
                SendNotification(MsgEnums.MSG_SAVE_HANDBOOK_PROGRESS);

                // Every doctor in DOCTOR_LIST rated HERO or higher is added to HANDBOOK_DOCTORS;
                // the Contains check keeps the list free of duplicates when the screen is opened
                // again.
                foreach (DoctorVO iDoctor in m_pxDoctor.DOCTOR_LIST)
                {
                    if (iDoctor.m_rare >= DoctorRareDegree.HERO && !m_pxDoctor.HANDBOOK_DOCTORS.Contains(iDoctor.m_uniqueID))
                    {
                        m_pxDoctor.HANDBOOK_DOCTORS.Add(iDoctor.m_uniqueID);
                    }
                }

                // Handbook ids are then removed from DOCTOR_HAVE_SEE, so after this loop no id is
                // in both lists; onReturn and onClickDoctorIcon check each list separately.
                foreach (string hbd in m_pxDoctor.HANDBOOK_DOCTORS)
                {
                    if (m_pxDoctor.DOCTOR_HAVE_SEE.Contains(hbd))
                    {
                        m_pxDoctor.DOCTOR_HAVE_SEE.Remove(hbd);
                    }
                }
                // HANDBOOKNUM, firstnew and indexnum are reset before loading so the progress and
                // the scroll target are worked out fresh for this opening; indexnum stays -1
                // unless onSetHandBookItem gets true from some SetDoctorIcon call.
                m_pxDoctor.HANDBOOKNUM = 0;
                firstnew = false;
                indexnum = -1;

                // The item count is orange plus purple, the same two lists onSetHandBookItem joins
                // (purple first, then orange) into handbookDoctors, so each index maps straight
                // into that list.
                m_ui.GetWidget<Loader>("Container").Load(
                    m_pxDoctor.ALL_HIRED_UNHIRED_ORANGE_DOCTORS.Count + m_pxDoctor.ALL_HIRED_UNHIRED_PURPLE_DOCTORS.Count,
                    onSetHandBookItem);
                
                // Runs after Load because it reads handbookDoctors.Count, and that list is only
                // created by the first onSetHandBookItem call.
                SetHandbookUI();

                m_ui.GetWidget<UIScrollView>("Container").ResetPosition();
                // The offset moves down in whole groups of four items at 260 units each, less 75;
                // e.g. indexnum 9 gives 9/4 = 2 in integer division, so 2*260-75 = 445.
                if (indexnum != -1)
                {
                    m_ui.GetWidget<UIScrollView>("Container").MoveRelative(new Vector3(0, ((indexnum/4)*260-75), 0));
                }

                break;

            case "01-08":
                // Acts only while this screen is shown and not hidden behind the detail screen
                // that onClickDoctorIcon opens.
                if (m_isShow && !m_isHide)
                {
                    onReturn();
                    m_pxAd.ShowFullScreenAd();
                }

                break;

            case MsgEnums.MSG_OFF_DOCTOR_HANDBOOK_DETAIL_UI:
                // Reloads the icons after the detail screen closes so each one is redrawn from the
                // current handbook lists; progress, firstnew and indexnum are not recomputed here.
                resumeUI();
                m_ui.GetWidget<Loader>("Container").Load(
                    m_pxDoctor.ALL_HIRED_UNHIRED_ORANGE_DOCTORS.Count + m_pxDoctor.ALL_HIRED_UNHIRED_PURPLE_DOCTORS.Count,
                    onSetHandBookItem);


                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy(new string[] { ProxyName.RECRUIT_PROXY, ProxyName.DOCTOR_PROXY , ProxyName.AD_PROXY });
    }

    /// <summary>
    /// Purple doctors followed by orange ones; built on the first onSetHandBookItem call and kept
    /// afterwards, and used by the icon indices, SetHandbookUI and onReturn.
    /// </summary>
    protected List<DoctorVO> handbookDoctors;

    protected void onReturn()
    {
        // notInHandbook stays true unless one of the HANDBOOK_DOCTORS ids resolves through
        // GetDoctorById to a doctor with the same id; ids that resolve to null are skipped.
        foreach (DoctorVO doctorVO in handbookDoctors)
        {
            List<string> dus = m_pxDoctor.HANDBOOK_DOCTORS;
            bool notInHandbook = true;
            foreach (string du in dus)
            {
                DoctorVO dv = m_pxDoctor.GetDoctorById(du);
                if (dv == null) continue;
                if (dv.m_uniqueID == doctorVO.m_uniqueID)
                {
                    notInHandbook = false;
                    break;
                }
            }
            // A doctor outside the handbook is moved only if it is in DOCTOR_HAVE_SEE, while a
            // handbook doctor is always moved: its id leaves HANDBOOK_NEWDOCTORS and is added to
            // HANDBOOK_DISDOCTORS at most once.
            if (notInHandbook)
            {
                if (m_pxDoctor.DOCTOR_HAVE_SEE.Contains(doctorVO.m_uniqueID))
                {
                    if (m_pxDoctor.HANDBOOK_NEWDOCTORS.Contains(doctorVO.m_uniqueID))
                    {
                        m_pxDoctor.HANDBOOK_NEWDOCTORS.Remove(doctorVO.m_uniqueID);
                    }

                    if (!m_pxDoctor.HANDBOOK_DISDOCTORS.Contains(doctorVO.m_uniqueID))
                    {
                        m_pxDoctor.HANDBOOK_DISDOCTORS.Add(doctorVO.m_uniqueID);
                    }
                }
            }
            else
            {
                if (m_pxDoctor.HANDBOOK_NEWDOCTORS.Contains(doctorVO.m_uniqueID))
                {
                    m_pxDoctor.HANDBOOK_NEWDOCTORS.Remove(doctorVO.m_uniqueID);
                }

                if (!m_pxDoctor.HANDBOOK_DISDOCTORS.Contains(doctorVO.m_uniqueID))
                {
                    m_pxDoctor.HANDBOOK_DISDOCTORS.Add(doctorVO.m_uniqueID);
                }
            }
            // Purges null-like entries through CheckNull; this runs once for each doctor in the
            // loop.
            m_pxDoctor.HANDBOOK_NEWDOCTORS.RemoveAll(CheckNull);
        }
        // The new-flag update is sent only after every list change, then the screen closes with
        // MSG_OFF_DOCTOR_HANDBOOK_UI.
        SendNotification(MsgEnums.MSG_UPDATE_NEW_FLAG);

        returnUI(MsgEnums.MSG_OFF_DOCTOR_HANDBOOK_UI,true);
    }

    public void SetHandbookUI()
    {
        // Ratio of HANDBOOKNUM to the handbook size; e.g. 9 of 20 gives 0.45, shown as "45%",
        // which turns on JZ2 but not JZ3, since JZ3 needs 0.9, i.e. 18 of 20.
        float progress = (float)m_pxDoctor.HANDBOOKNUM/(float)handbookDoctors.Count;
        m_ui.GetWidget<UILabel>("getProgress").text = Mathf.RoundToInt(progress*100)+"%";
        if (progress >= 0.45f)
        {
            m_ui.GetWidget<UITexture>("JZ2").gameObject.SetActive(true);
        }
        else
        {
            m_ui.GetWidget<UITexture>("JZ2").gameObject.SetActive(false);
        }

        if (progress >= 0.9f)
        {
            m_ui.GetWidget<UITexture>("JZ3").gameObject.SetActive(true);
        }
        else
        {
            m_ui.GetWidget<UITexture>("JZ3").gameObject.SetActive(false);
        }
        // Plaque textures follow the language: "PRC" and "ROC" each get their own images, and any
        // other language gets the "_eng" set.
        if (Localization.language == "PRC")
        {
            m_ui.GetWidget<UITexture>("JZ1").mainTexture = ResourceCache.Instance.LoadResource<Texture>("Images/plaque_1_prc");
            m_ui.GetWidget<UITexture>("JZ2").mainTexture = ResourceCache.Instance.LoadResource<Texture>("Images/plaque_2_prc");
            m_ui.GetWidget<UITexture>("JZ3").mainTexture = ResourceCache.Instance.LoadResource<Texture>("Images/plaque_3_prc");
        }
        else if (Localization.language == "ROC")
        {
            m_ui.GetWidget<UITexture>("JZ1").mainTexture = ResourceCache.Instance.LoadResource<Texture>("Images/plaque_1_roc");
            m_ui.GetWidget<UITexture>("JZ2").mainTexture = ResourceCache.Instance.LoadResource<Texture>("Images/plaque_2_roc");
            m_ui.GetWidget<UITexture>("JZ3").mainTexture = ResourceCache.Instance.LoadResource<Texture>("Images/plaque_3_roc");

        }
        else
        {
            m_ui.GetWidget<UITexture>("JZ1").mainTexture = ResourceCache.Instance.LoadResource<Texture>("Images/plaque_1_eng");
            m_ui.GetWidget<UITexture>("JZ2").mainTexture = ResourceCache.Instance.LoadResource<Texture>("Images/plaque_2_eng");
            m_ui.GetWidget<UITexture>("JZ3").mainTexture = ResourceCache.Instance.LoadResource<Texture>("Images/plaque_3_eng");
        }
    }

    protected void onSetHandBookItem(GameObject go, int index)
    {
        if (handbookDoctors == null)
        {
            handbookDoctors = new List<DoctorVO>();
            handbookDoctors.AddRange(m_pxDoctor.ALL_HIRED_UNHIRED_PURPLE_DOCTORS);
            handbookDoctors.AddRange(m_pxDoctor.ALL_HIRED_UNHIRED_ORANGE_DOCTORS);
        }
        var doctorIcon = go.GetComponent<DoctorIcon>();
        // The first index for which SetDoctorIcon returns true is stored in indexnum; firstnew
        // stops later indices overwriting it, so the scroll in HandleNotification targets the
        // first such icon the loader filled.
        if (doctorIcon.SetDoctorIcon(index, handbookDoctors[index], m_pxDoctor.HANDBOOK_DOCTORS))
        {
            if(!firstnew)
            {
                indexnum = index;
                firstnew = true;
            }
        }
        // The click handler is set again on every fill, so a reused item object always calls
        // onClickDoctorIcon.
        doctorIcon.EVENT_CLICK_ICON = onClickDoctorIcon;
    }

    private bool firstnew = false;
    private int indexnum = -1;

    /// <summary>
    /// Opens the detail screen only for a doctor in DOCTOR_HAVE_SEE or HANDBOOK_DOCTORS; hideUI
    /// runs first, which sets the hidden state that the "01-08" case checks.
    /// </summary>
    public void onClickDoctorIcon(DoctorVO _doctorVO)
    {

        List<string> dus = m_pxDoctor.HANDBOOK_DOCTORS;
        if (m_pxDoctor.DOCTOR_HAVE_SEE.Contains(_doctorVO.m_uniqueID))
        {
            hideUI();
            SendNotification(MsgEnums.MSG_ON_DOCTOR_HANDBOOK_DETAIL_UI, _doctorVO);
            // Same bookkeeping as onReturn, for one doctor: drop the id from HANDBOOK_NEWDOCTORS,
            // add it once to HANDBOOK_DISDOCTORS, then notify and purge null-like entries.
            if (m_pxDoctor.HANDBOOK_NEWDOCTORS.Contains(_doctorVO.m_uniqueID))
            {
                m_pxDoctor.HANDBOOK_NEWDOCTORS.Remove(_doctorVO.m_uniqueID);
            }
            if (!m_pxDoctor.HANDBOOK_DISDOCTORS.Contains(_doctorVO.m_uniqueID))
            {
                m_pxDoctor.HANDBOOK_DISDOCTORS.Add(_doctorVO.m_uniqueID);
            }

            SendNotification(MsgEnums.MSG_UPDATE_NEW_FLAG);
            m_pxDoctor.HANDBOOK_NEWDOCTORS.RemoveAll(CheckNull);
		}
		else
		{
			// An unseen doctor outside HANDBOOK_DOCTORS returns here with no screen change and no
			// list updates.
			if (!dus.Contains(_doctorVO.m_uniqueID))
			{
				return;
			}

			hideUI();
			SendNotification(MsgEnums.MSG_ON_DOCTOR_HANDBOOK_DETAIL_UI, _doctorVO);
			if (m_pxDoctor.HANDBOOK_NEWDOCTORS.Contains(_doctorVO.m_uniqueID))
			{
				m_pxDoctor.HANDBOOK_NEWDOCTORS.Remove(_doctorVO.m_uniqueID);
			}

			if (!m_pxDoctor.HANDBOOK_DISDOCTORS.Contains(_doctorVO.m_uniqueID))
			{
				m_pxDoctor.HANDBOOK_DISDOCTORS.Add(_doctorVO.m_uniqueID);
			}

			SendNotification(MsgEnums.MSG_UPDATE_NEW_FLAG);
            m_pxDoctor.HANDBOOK_NEWDOCTORS.RemoveAll(CheckNull);
        }

    }

    /// <summary>
    /// True for null, empty and the three listed spellings of "null"; other casings such as "nULL"
    /// return false and are kept.
    /// </summary>
    private static bool CheckNull(string s)
    {
        if (string.IsNullOrEmpty(s) || s.Equals("null") || s.Equals("Null") || s.Equals("NULL"))
        {
            return true;
        }

        return false;
    }

}
