/*
 * Shows a read-only handbook view of a doctor. A "11-64" notification carries the DoctorVO in its
 * Body. SetHandbookDetail uses it to fill the info, skill and property widgets and bind the return
 * button. The return button and "01-08" both leave via returnUI("11-65").
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using Hospital;

//图鉴浏览医生详情UI
public class DoctorHandBookDetailMediator : BaseMediator
{

    protected DoctorVO   mDoctorVO;

    public DoctorHandBookDetailMediator(GameObject viewComponent) : base("DoctorHandbookDetailUI", viewComponent)
        {
            m_viewObject = viewComponent;
        }


        //列出所关注的消息
        public override IList<string> ListNotificationInterests()
        {
            return new List<string>()
            {
                "11-64",    //图鉴医生详情
                "01-08"     //退出
            };
        }

        //获取消息推送
        public override void HandleNotification(INotification notification)
        {
            switch (notification.Name)
            {
                case "11-64": //医生详情
                    showUI(true, true);
                    mDoctorVO = notification.Body as DoctorVO;
                    SetHandbookDetail(mDoctorVO);
                break;

                case "01-08": // 退出医生详情
                // Exits whenever the UI is shown; unlike the doctor detail UI, it does not also
                // check the hidden state.
                if (m_isShow)
                {
                    onReturn();
                }
                break;

                default:
                break;
            }
        }

        //注册完毕
        public override void OnRegister()
        {
            initUI(false, true);
            // 初始化Proxy
            initProxy(new string[] { "proxy_recruit", "proxy_doctor"});
        }

        //设置详情内容
        public void SetHandbookDetail( DoctorVO _doctorVO)
        {
            //info
            UICommonMethod.SetHandbookDoctorInfos(m_ui, _doctorVO);
            //skill
            m_ui.GetWidget<SkilledField>("SkilledField").SetHandBookDoctorSkill2(_doctorVO,false);
            //property
            m_ui.GetWidget<PropertyField>("PropertyField").SetHandbookDoctorProperty(_doctorVO);
            // The return callback is rebound every time a doctor is shown.
            m_ui.GetWidget("btnReturn").SetButtonCallback(new EventDelegate.Callback(onReturn));

        }

        //return 
        protected void onReturn()
        {
            returnUI("11-65", true);
        }

}
