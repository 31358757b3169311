/*
 * PureMVC mediator for the scanner screen. MSG_ON_SCANNER shows the UI and fills it from the
 * map-region, sickroom and profile proxy fields. The scan button checks that a sick entry can be
 * scanned, then plays the scanning animation and sends MSG_SCAN_NEW_SICK. When the UI invokes
 * ON_CALLBACK, the mediator returns to the sickroom and requests the scene animation.
 */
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
            MsgEnums.MSG_ON_SCANNER,
            MsgEnums.MSG_TURN_BACK,
            MsgEnums.MSG_ON_MESSAGE_BOX,  
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case MsgEnums.MSG_ON_SCANNER:
                {
                    SendNotification(MsgEnums.MSG_NOTIFICATION_KTPLAY, "scanner");

                    showUI(true, true);
                    this.loadScaner();
                }
                break;
            // MSG_ON_MESSAGE_BOX shares the back path, so a message box sent while the scanner is
            // shown closes it. This includes the boxes onScan sends.
            case MsgEnums.MSG_TURN_BACK:
            case MsgEnums.MSG_ON_MESSAGE_BOX:
                {
                    // The m_isShow guard means these notifications do nothing while the scanner is
                    // hidden, so the sickroom is not re-shown.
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
        initProxy(ProxyName.MAP_REGION_PROXY, ProxyName.SICKROOM_PROXY, ProxyName.PROFILE_PROXY, ProxyName.REMOTE_CONFIG_PROXY);
    }

    #region control
    protected void onBack()
    {
        this.returnUI(MsgEnums.MSG_OFF_SCANNER, true);
        SendNotification(MsgEnums.MSG_SHOW_SICKROOM);
    }
    #endregion

    #region load
    protected void loadScaner()
    {
        m_ui.GetWidget<UIWidget>("ui").alpha = 1f;
        FlowerVO _flower = m_pxMapRegion.GetFlowerByIndex(m_pxMapRegion.CUR_MAX_REGION);
        LeafVO _sick = m_pxMapRegion.GetNextUnscanedSick();
        m_ui.GetWidget("txtAreaName").SetValue(_flower.m_displayName);
        m_ui.GetWidget("txtPopulation").SetValue(string.Format(Localization.Get("text_100"), ChineseNumberConvert.Convert(_flower.m_maxPopulation)));//仳众总数
        // Percentage example: 250 scanned of a 1000 maximum gives 250 * 100f / 1000 = 25. The 100f
        // makes this float division.
        m_ui.GetWidget("txtScanedPopulation").SetValue(string.Format(Localization.Get("text_101"), ChineseNumberConvert.Convert(m_pxMapRegion.SCANED_POPULATION), m_pxMapRegion.SCANED_POPULATION * 100f / _flower.m_maxPopulation));//扫描仳众
        m_ui.GetWidget("txtFindSick").SetValue(string.Format(Localization.Get("text_102"), m_pxSickroom.UNLOCKED_SICKROOMS.Count));//发现病患

        float _progress = m_pxMapRegion.RESEARCH_PROGRESS;
        m_ui.GetWidget("progressScan").SetProgress(_progress);
        // Both the label text and the button state depend on the progress reaching 1: below 1
        // picks text_93, and 1 or more picks text_94.
        m_ui.GetWidget("labelNoEnoughButter").SetValue(((_progress < 1f) ? string.Format(Localization.Get("text_93"), GameDefines.BUTTER_NAME) : string.Format(Localization.Get("text_94"), GameDefines.BUTTER_NAME)));
        // A null result means there is no next unscanned entry, so the research-point target is
        // shown as ???.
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
        // The callback is reassigned on every load, and onScanDone runs whenever the UI invokes
        // it.
        m_ui.ON_CALLBACK = onScanDone;
    }
    #endregion

    #region event
    protected void onScan()
    {
        LeafVO _sickInfo = m_pxMapRegion.GetNextScanableSick();
        if (_sickInfo == null)
        {
            // Example: with CUR_MAX_REGION 4 and TOTAL_USER_AREA 5, 4 + 1 >= 5 picks the
            // text_117/text_118 box; a lower region picks text_225/text_598.
            if (m_pxMapRegion.CUR_MAX_REGION + 1 >= GameDefines.TOTAL_USER_AREA)
            {
                SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_117"), Localization.Get("text_118"), null));
            }
            else
            {
                SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_598"), null));
            }

            return;
        }

        if (!m_pxMapRegion.IsNextScannableSickOpen())
        {
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_117"), Localization.Get("text_655"), null));
            return;
        }

        // The button is disabled before the animation starts, and only loadScaner turns it back
        // on.
        m_ui.GetWidget("btnScan").SetButtonEnable(false);
        m_ui.GetWidget<Transform>("AnimationBg").GetComponent<PlayScaningAnim>().Play();
        SendNotification(MsgEnums.MSG_SCAN_NEW_SICK);
        SendNotification("13-06");
    }

    /// <summary>
    /// onBack runs first, so the scanner is closed and the sickroom shown before the scene
    /// animation is requested.
    /// </summary>
    protected void onScanDone()
    {
        onBack();
        SendNotification(MsgEnums.MSG_PLAY_SCENE_ANIMATION);
    }
    #endregion
}
