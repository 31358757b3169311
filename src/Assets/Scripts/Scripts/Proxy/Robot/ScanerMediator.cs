using UnityEngine;
using System.Collections;
using PureMVC.Interfaces;
using System.Collections.Generic;
using Brarevel;

/// <summary>
/// 扫描仪
/// </summary>
public class ScanerMediator : BaseMediator
{
    public ScanerMediator(GameObject viewComponent)
        : base("ScanerUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            NotificationDefines.OPEN_SCANER,
            NotificationDefines.UI_BACK_EVENT,
            NotificationDefines.NET_CALLBACK_FATAL_ERROR_MSG_BOX,  
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case NotificationDefines.OPEN_SCANER:
                {
                    SendNotification(NotificationDefines.ENABLE_3D_PART, "scanner");

                    showUI(true, true);
                    this.loadScaner();
                }
                break;
            case NotificationDefines.UI_BACK_EVENT:
            case NotificationDefines.NET_CALLBACK_FATAL_ERROR_MSG_BOX:
                {
                    if (m_isShow)
                    {
                        onBack();
                    }
                }
                break;
        }
    }

    public override void OnRegister()
    {
        this.initUI(false, true);
        initProxy(ProxyDefines.PROXY_MAP_REGION, ProxyDefines.PROXY_SICKROOM, ProxyDefines.PROXY_PROFILE, ProxyDefines.PROXY_REMOTE_CONFIG);
    }

    #region control
    protected void onBack()
    {
        this.returnUI(NotificationDefines.OPEN_SICK_ROOM, true);
        SendNotification(NotificationDefines.SHOW_SICKROOM);
    }
    #endregion

    #region load
    protected void loadScaner()
    {
        m_ui.GetWidget<UIWidget>("ui").alpha = 1f;
        FlowerVO _flower = m_pxMapRegion.GetFlowerByIndex(m_pxMapRegion.CUR_MAX_REGION) as FlowerVO;
        LeafVO _sick = m_pxMapRegion.GetNextUnscanedSick();
        m_ui.GetWidget("txtAreaName").SetValue(_flower.m_displayName);
        m_ui.GetWidget("txtPopulation").SetValue(string.Format(Localization.Get("text_100"), ChineseNumberConvert.Convert(_flower.m_maxPopulation)));//仳众总数
        m_ui.GetWidget("txtScanedPopulation").SetValue(string.Format(Localization.Get("text_101"), ChineseNumberConvert.Convert(m_pxMapRegion.SCANED_POPULATION), m_pxMapRegion.SCANED_POPULATION * 100f / _flower.m_maxPopulation));//扫描仳众
        m_ui.GetWidget("txtFindSick").SetValue(string.Format(Localization.Get("text_102"), m_pxSickroom.UNLOCKED_SICKROOMS.Count));//发现病患

        float _progress = m_pxMapRegion.RESEARCH_PROGRESS;
        m_ui.GetWidget("progressScan").SetProgress(_progress);
        m_ui.GetWidget("labelNoEnoughButter").SetValue(((_progress < 1f) ? string.Format(Localization.Get("text_93"), GameDefines.BUTTER_NAME) : string.Format(Localization.Get("text_94"), GameDefines.BUTTER_NAME)));
        if (_sick == null)
        {
            m_ui.GetWidget("txtProgressScan").SetValue(string.Format("{0:D} / ???", Mathf.RoundToInt(m_pxProfile.PROFILE_VO.m_researchPoint)));
        }
        else
        {
            m_ui.GetWidget("txtProgressScan").SetValue(string.Format("{0:D} / {1:D}", Mathf.RoundToInt(m_pxProfile.PROFILE_VO.m_researchPoint), _sick.m_rpCount));
        }

        m_ui.GetWidget("btnScan").SetButtonEnable((_progress >= 1f));
        m_ui.GetWidget("btnScan").SetButtonCallback(onScan);
        m_ui.ON_CALLBACK = onScanDone;
    }
    #endregion

    #region event
    protected void onScan()
    {
        LeafVO _sickInfo = m_pxMapRegion.GetNextScanableSick();
        if (_sickInfo == null)
        {
            if (m_pxMapRegion.CUR_MAX_REGION + 1 >= GameDefines.TOTAL_USER_AREA)
            {
                SendNotification(NotificationDefines.NET_CALLBACK_FATAL_ERROR_MSG_BOX, new MsgBoxInfo(Localization.Get("text_117"), Localization.Get("text_118"), null));
            }
            else
            {
                SendNotification(NotificationDefines.NET_CALLBACK_FATAL_ERROR_MSG_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_598"), null));
            }

            return;
        }

        if (!m_pxMapRegion.IsNextScannableSickOpen())
        {
            SendNotification(NotificationDefines.NET_CALLBACK_FATAL_ERROR_MSG_BOX, new MsgBoxInfo(Localization.Get("text_117"), Localization.Get("text_655"), null));
            return;
        }

        m_ui.GetWidget("btnScan").SetButtonEnable(false);
        m_ui.GetWidget<Transform>("AnimationBg").GetComponent<PlayScaningAnim>().Play();
        SendNotification(NotificationDefines.DO_RESEARCH_REQUEST);
        SendNotification("13-06");
    }

    protected void onScanDone()
    {
        onBack();
        SendNotification(NotificationDefines.PLAY_SCENE_ANI);
    }
    #endregion
}
