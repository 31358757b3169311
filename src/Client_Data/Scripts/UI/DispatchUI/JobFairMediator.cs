/*
 * Screen mediator for recruiting doctors. Opening on "11-11" wires the buttons and fills the list;
 * while the screen is shown, three notifications refresh it and "01-08" closes it through onBack.
 * A hire checks for free doctor slots and then for coins before sending "09-04". A new round uses
 * a recruit ticket when the profile holds one, and otherwise checks the price before sending
 * "19-01". Both actions refresh the screen right after sending.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

/// <summary>
/// 招聘会（11-11 打开，11-12 关闭）：列出应聘者并雇用（09-04），开始新一轮招聘（19-01），扩充医生位（09-07）与应聘人数（09-09）
/// </summary>
public class JobFairMediator : BaseMediator
{
    public JobFairMediator(GameObject viewComponent)
        : base("JobFairUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-11", "01-08", "10-06", "09-10", "09-11",
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-11":
                showUI(true);
                m_ui.GetWidget("btnBack").SetButtonCallback(onBack);
                m_ui.GetWidget("btnRecruit").SetButtonCallback(onRecruit);
                m_ui.GetWidget("btnExpandDoctor").SetButtonCallback(() => SendNotification("09-07"));
                m_ui.GetWidget("btnExpandRecruit").SetButtonCallback(() => SendNotification("09-09"));
                refreshUI();
                break;
            case "10-06":
            case "09-10":
            case "09-11":
                // Ignored while the screen is hidden, so a closed screen is not redrawn.
                if (m_isShow)
                {
                    refreshUI();
                }
                break;
            case "01-08":
                if (m_isShow)
                {
                    onBack();
                }
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy("proxy_profile", "proxy_doctor", "proxy_recruit", "proxy_save_data");
    }

    protected void onBack()
    {
        returnUI("11-12", true);
    }

    // 当前可用的招聘方式：第一个已解锁的
    protected HireTypeVO currentHireType()
    {
        // The order of RECRUIT_TYPE decides which unlocked type is used; the result is null when
        // every type is locked.
        foreach (HireTypeVO vo in m_pxRecruit.RECRUIT_TYPE)
        {
            if (!m_pxRecruit.IsLockedRecruit(vo.m_id))
            {
                return vo;
            }
        }
        return null;
    }

    protected void refreshUI()
    {
        // The list is empty when no round is running or there are no applicants, so the loader
        // then shows no rows.
        List<DoctorVO> applicant = m_pxRecruit.InRecruit() && m_pxRecruit.APPLICANT != null ? m_pxRecruit.APPLICANT : new List<DoctorVO>();
        m_ui.GetWidget<Loader>("Container").Load(applicant.Count, (go, index) =>
        {
            DoctorVO dv = applicant[index];
            go.transform.Find("txtName").GetComponent<UILabel>().text = dv.GetDisplayName();
            go.transform.Find("txtPrice").GetComponent<UILabel>().text = dv.m_hirePrice.ToString();
            UIButton btn = go.transform.Find("btnHire").GetComponent<UIButton>();
            // Each row's handler captures that row's own doctor, so a tap hires the doctor shown
            // there; clearing first leaves a reloaded row with a single handler.
            btn.onClick.Clear();
            btn.onClick.Add(new EventDelegate(() => onHire(dv)));
        });

        HireTypeVO type = currentHireType();
        // Shows "x1" when a ticket is held, because onRecruit spends a ticket before any money;
        // otherwise it shows the current type's price.
        m_ui.GetWidget("txtRecruitCost").SetValue(m_pxProfile.PROFILE_VO.m_recruitTicket > 0 ? "x1" : type.GetPrice().ToString());
        m_ui.GetWidget("txtDoctorCount").SetValue(m_pxDoctor.HIRED_DOCTORS.Count + "/" + m_pxProfile.PROFILE_VO.m_maxDoctor);
    }

    protected void onHire(DoctorVO dv)
    {
        // The slot check comes first, so a full roster shows the full message even when coins are
        // also short.
        if (m_pxDoctor.HIRED_DOCTORS.Count >= m_pxProfile.PROFILE_VO.m_maxDoctor)
        {
            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_195"), Localization.Get("jobfair_full")));
            return;
        }
        // Hire prices are coin only (unit 0); a true result ends the hire, with the message built
        // here.
        if (GameUtils.CheckIfMoneyInsufficient(m_pxProfile, new Price(dv.m_hirePrice, 0),
            new MsgBoxInfo(Localization.Get("text_192"), string.Format(Localization.Get("jobfair_no_coin"), dv.m_hirePrice + GameDefines.COIN_NAME))))
        {
            return;
        }
        SendNotification("09-04", dv);
        refreshUI();
    }

    protected void onRecruit()
    {
        HireTypeVO type = currentHireType();
        // The candidate check comes before the ticket or the price is considered.
        if (!StartRecruitCmd.IfHasCandidate(type))
        {
            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("jobfair_no_candidate")));
            return;
        }
        if (m_pxProfile.PROFILE_VO.m_recruitTicket > 0)
        {
            SendNotification("19-01", type, GameEvents.RECRUIT_USE_TICKET);
        }
        else
        {
            Price price = type.GetPrice();
            // A coin shortfall names the amount through the jobfair_no_coin text; any other unit
            // shows the shared text_193 message.
            if (GameUtils.CheckIfMoneyInsufficient(m_pxProfile, price,
                new MsgBoxInfo(Localization.Get("text_192"), price._unit == 0 ? string.Format(Localization.Get("jobfair_no_coin"), price.ToString()) : Localization.Get("text_193"))))
            {
                return;
            }
            SendNotification("19-01", type, GameEvents.RECRUIT_USE_MONEY);
        }
        refreshUI();
    }
}
