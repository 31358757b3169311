/*
 * Drives the east city status panel through PureMVC notifications. When the open message arrives,
 * its Type string is taken as a city name, Init fills the widgets from the mission proxy, and the
 * panel is then shown. The "01-08" notification closes the panel via returnUI. Init reads m_ui and
 * m_pxEastWorldMissionProxy but never assigns them itself, so it relies on OnRegister having run.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;
using UnityEngine;

public class EastCityStateMediator : BaseMediator
{
    public EastCityStateMediator(GameObject viewComponent) : base("EastCityStateUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
		    MsgEnums.MSG_ON_EAST_CITY_STATE_UI,
            "01-08",
        };
    }
    
    public override void OnRegister()
    {
        initUI();
        initProxy(new string[] { ProxyName.SAVE_DATA_PROXY, ProxyName.EASTWORLD_MISSION_PROXY });
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {

            case MsgEnums.MSG_ON_EAST_CITY_STATE_UI:
                // Init runs before showUI so the panel appears already holding this city's values.
                Init(notification.Type);
                showUI();
                break;

            case "01-08":
                OnReturn();
                break;

            default:
                break;
        }
    }

    protected void OnReturn()
    {
        returnUI(MsgEnums.MSG_OFF_EAST_CITY_STATE_UI);
    }

    protected void Init(string _cityName)
    {
		// enterTime is the status value, shown both as four digits and as slider progress.
		int StatusValue = m_pxEastWorldMissionProxy.GetCityStatusbyName(_cityName).enterTime;
		int curLevel, nextNeed;
		m_pxEastWorldMissionProxy.GetCityStatusLevelByName(_cityName,out curLevel, out nextNeed);

        // Splits the value into decimal digits, ones first: 1234 gives num1=4, num2=3, num3=2 and
        // num4=1. A value above 9999 shows only its last four digits.
        m_ui.GetWidget("num1").SetValue((StatusValue % 10).ToString());
        m_ui.GetWidget("num2").SetValue((StatusValue % 100 / 10).ToString());
        m_ui.GetWidget("num3").SetValue((StatusValue % 1000 / 100).ToString());
        m_ui.GetWidget("num4").SetValue((StatusValue % 10000 / 1000).ToString());

        m_ui.GetWidget("Tips").SetValue(string.Format(Localization.Get("ew_9"),curLevel));


        // A nextNeed of -1 marks the top level, so the label reads Max and the slider is full.
        // Otherwise 30 toward 120 shows "30/120" and a slider value of 0.25.
        if (nextNeed != -1)
        {
            m_ui.GetWidget("slideLabel").SetValue(StatusValue + "/" + nextNeed);
            m_ui.GetWidget<UISlider>("slide").value = StatusValue / (float)nextNeed;
        }
        else
        {
            m_ui.GetWidget("slideLabel").SetValue("Max");
            m_ui.GetWidget<UISlider>("slide").value = 1.0f;

        }

        CityInfoVO cityVO = m_pxEastWorldMissionProxy.GetCityByName(_cityName);
        m_ui.GetWidget<UISprite>("CityIcon").spriteName = m_pxEastWorldMissionProxy.GetCityByName(_cityName).m_Image;
        m_ui.GetWidget<UISprite>("CityIcon").MakePixelPerfect();

        // A city that IsShowCity rejects gets a dark grey icon, a masked title and the alternate
        // description in place of the details.
        if (!m_pxEastWorldMissionProxy.IsShowCity(_cityName))
        {
            m_ui.GetWidget("detailInfo").SetEnable(false);
            m_ui.GetWidget("Description2").SetEnable(true);
            m_ui.GetWidget<UISprite>("CityIcon").color = new Color(0x32 / 255f, 0x32 / 255f, 0x32 / 255f);
            m_ui.GetWidget("Title").SetValue("? ? ? ?");
        }
        else
        {
            m_ui.GetWidget("detailInfo").SetEnable(true);
            m_ui.GetWidget("Description2").SetEnable(false);
            m_ui.GetWidget<UISprite>("CityIcon").color = Color.white;
            m_ui.GetWidget("Title").SetValue(cityVO.m_Name);
        }
    }
	
}
