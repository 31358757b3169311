/*
 * Fills one handbook icon for a doctor and reports whether that doctor is marked new. The star and
 * name colour change only for HERO and EPIC, so other rarities keep whatever the prefab or a
 * previous call set. A seen doctor is drawn bright; an unseen one missing from HANDBOOK_DOCTORS is
 * blacked out with its name hidden; an unseen one in that list is counted in HANDBOOKNUM. A click
 * passes the stored VO to EVENT_CLICK_ICON when a handler is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Robust;

public class DoctorIcon : MonoBehaviour
{
    //星级
    public UISprite star;
    //名称
    public UILabel uiname;
    //new
    public GameObject newflag;
    //人物形象
    public DoctorUI mDoctorUI;
    //index
    public int mIndex;
    //图鉴VO
    public DoctorVO mDoctorVO;
    //点击事件
    public Action<DoctorVO> EVENT_CLICK_ICON = null;

    public bool SetDoctorIcon(int _index, DoctorVO _doctorVO, List<string> _hiredoctor)
    {
        DoctorProxy doctorproxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        mIndex = _index;
        mDoctorVO = _doctorVO;
        if (_doctorVO.m_rare == DoctorRareDegree.HERO)
        {
            star.spriteName = "icon_rare_doctor3";
            uiname.color = NGUIText.ParseColor("FF7900");
        }
        else if (_doctorVO.m_rare == DoctorRareDegree.EPIC)
        {
            star.spriteName = "icon_rare_doctor4";
            uiname.color = NGUIText.ParseColor("F43AFF");
        }

        //显示名字
        uiname.text = _doctorVO.GetDisplayName();
        mDoctorUI.gameObject.SetActive(true);
        mDoctorUI.SetAvatar(_doctorVO);
        if (doctorproxy.DOCTOR_HAVE_SEE.Contains(_doctorVO.m_uniqueID))
        {
            //是否拥有医生(亮色)
            GameUtils.TransSpriteRenderGo(mDoctorUI.gameObject, true);
        }
        else
        {
            if (!doctorproxy.HANDBOOK_DOCTORS.Contains(_doctorVO.m_uniqueID))
            {
                GameUtils.BlackSpriteRenderGo(mDoctorUI.gameObject, true);
                uiname.text = "? ? ?";
            }
            else
            {
                // The counter lives on the shared proxy and is not reset here, so it grows by one
                // on every call for such a doctor.
                doctorproxy.HANDBOOKNUM++;
            }
        }
        //显示new标志
        newflag.SetActive((doctorproxy.HANDBOOK_NEWDOCTORS.Contains(mDoctorVO.m_uniqueID)) ? true : false);
        // The caller gets the same answer that drives the new flag.
        return (doctorproxy.HANDBOOK_NEWDOCTORS.Contains(mDoctorVO.m_uniqueID));
    }

    public void OnClickDoctorIcon()
    {
        if (EVENT_CLICK_ICON != null)
        {
            EVENT_CLICK_ICON(mDoctorVO);
        }
    }
}
