/*
 * Holds the login app id from global settings. Applying it copies the id onto the LoginManager
 * singleton and then has the manager save its config data.
 */
using System;
using UnityEngine;

namespace PELTARO
{
    /// <summary>
    /// 登录系统全局配置文件
    /// </summary>
    [Serializable]
    public class LoginManagerGlobalConfig
    {
        public string Login_AppId;

        public LoginManagerGlobalConfig()
        {
            
        }
        
        public void ApplyGlobalConfig()
        {
            SingletonMonoBehaviourClass<LoginManager>.instance.AppId = Login_AppId;
            SingletonMonoBehaviourClass<LoginManager>.instance.SaveConfigData();
        }
    }
}
