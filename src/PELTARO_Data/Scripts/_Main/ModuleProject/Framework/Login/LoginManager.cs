/*
 * Runs account login on top of per-platform login SDKs and the game's account server. Each public
 * action (Login, AutoLogin, Switch, Bind, BindOrTransfer, Transfer, UnBind, GetAccount) starts a
 * coroutine. That coroutine gets a token or result from the SDK through a CommonSDKcall where
 * needed, then polls a server request object once per frame until IsDone. It then updates the
 * shared m_logindata record and persists it with SaveAccount. Outcomes are never returned; they
 * arrive as status strings such as "success", "err_cancel", "err_relogin", "err_sdkerr" and
 * "err_failed" through the OnLogin, OnBind, OnSwitch and related delegate fields. InitManager
 * loads the saved account first, InitWithSDK initialises the chosen SDKs, and the public OnSDK*
 * methods relay SDK-originated events to the matching C# events.
 */
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PELTARO
{
    [MacroDependency("LOG_CISLOGIN")]
    [MacroDependency("EDITOR_AUTH")]
    public class LoginManager : BaseManager<LoginManager, LoginSDKInfo, LoginSDKEnum>
    {

        #region userdata
        #region consts
        /// <summary>
        /// Hashtable keys for data exchanged with SDKs; within this class only KEY_TOKEN is read,
        /// to take the bind token out of an SDK Bind result.
        /// </summary>
        internal const string KEY_ID = "id";
        internal const string KEY_USER_ID = "userid";
        internal const string KEY_TOKEN = "token";
        internal const string KEY_PROVIDER = "provider";
        internal const string KEY_PAYLOAD = "payload";
        #endregion consts

        #region returndata
        /// <summary>
        /// The one account record every flow reads and writes: success paths call SetAccountData
        /// and failure paths call ClearAccountData, each followed by SaveAccount so the stored copy
        /// matches. _Init replaces this instance with the result of LoadAccountData.
        /// </summary>
        private LoginData m_logindata = new LoginData();

        internal const string DATA_KEY = "_CISLOGINDATA";
        #endregion

        public const string CUSTOM_UI = "CUSTOM_UI";
        /// <summary>
        /// Key under which _Switch puts the account id held before the switch into the success
        /// Hashtable given to OnSwitch.
        /// </summary>
        public const string PREV_ACCOUNT = "PREV_ACCOUNT";

        #endregion

        /// <summary>
        /// Persisted and restored by SaveLoadCustomFunc under the "Login_AppId" entry.
        /// </summary>
        public string AppId;
        /// <summary>
        /// Host-supplied hooks set through the Set* methods. IsInGame throws when mCheckInGame is
        /// unset, while OnSDKdisplayToast falls back to Debug.Log when mAndroidToastAction is
        /// unset.
        /// </summary>
        System.Action mReloadGameAction;
        System.Func<bool> mCheckInGame;
        Action<string> mAndroidToastAction;
        #region en
        #region 登录回调
        /// <summary>
        /// Replaces the SDK-side events with fresh no-op delegates, which drops every subscriber.
        /// The result delegates (OnLogin and the rest) and OnSDKmessage keep their handlers.
        /// Assigning a non-null delegate keeps raising these events safe without null checks.
        /// </summary>
        public void ClearAllDeleagate()
        {
            SDKswitchAccount = delegate ()
            {

            };

            SDKexit = delegate ()
            {

            };

            SDKautoLogin = delegate (LoginSDKInfo a, Hashtable b)
            {

            };

            SDKquery = delegate (string s, Action<bool> b)
            {

            };

            SDKtip = delegate (LoginSDKInfo a, string b, Action callback)
            {

            };

            SDKcustomEvent = delegate (LoginSDKInfo a, string b, Hashtable c, Action<Hashtable> callback)
            {

            };

            Debug.Log("login manager clearDelegate");
        }

        /// <summary>
        /// Result callbacks: each coroutine calls exactly one of these with a status string and,
        /// for some outcomes, a Hashtable. They are plain public fields, not events, so assigning
        /// one replaces any earlier handler. The empty default lets a flow report before anyone has
        /// subscribed.
        /// </summary>
        public LoginSDKDel OnLogin = delegate (string nouse, Hashtable nouse1)
        {

        };
        public LoginSDKDel OnBind = delegate (string nouse, Hashtable nouse1)
        {

        };
        public LoginSDKDel OnUnbind = delegate (string nouse, Hashtable nouse1)
        {

        };
        public LoginSDKDel OnBindOrTransfer = delegate (string nouse, Hashtable nouse1)
        {

        };
        public LoginSDKDel OnTransfer = delegate (string nouse, Hashtable nouse1)
        {

        };
        public LoginSDKDel OnGetAccount = delegate (string nouse, Hashtable nouse1)
        {

        };
        /// <summary>
        /// Receives only _Switch results; on "success" the Hashtable holds PREV_ACCOUNT.
        /// </summary>
        public LoginSDKDel OnSwitch = delegate (string nouse, Hashtable nouse1)
        {

        };

        /// <summary>
        /// 某些SDK内部自动重新登录账号
        /// </summary>
        public event Action SDKswitchAccount = delegate ()
        {

        };

        /// <summary>
        /// 某些SDK内的登出按钮回调 sdk 出错、或者退出游戏后会调用这个事件
        /// </summary>
        public event Action SDKexit = delegate ()
        {
            
        };

        /// <summary>
        /// Raised by OnSDKAutoLogin with the SDK entry and its data; the empty initial handler
        /// means raising it needs no null check.
        /// </summary>
        public event Action<LoginSDKInfo, Hashtable> SDKautoLogin = delegate (LoginSDKInfo a, Hashtable b)
        {

        };

        /// <summary>
        /// 由SDK发送的自定义消息,需要MessageBox手动在底下部分添加Enum值才能收到
        /// </summary>
        public event Action<LoginSDKInfo, string, Hashtable, Action<Hashtable>> SDKcustomEvent = delegate (LoginSDKInfo a, string b, Hashtable c, Action<Hashtable> callback)
        {

        };

        /// <summary>
        /// Raised by OnSDKQuery; the answer only reaches the SDK if a handler calls the supplied
        /// Action&lt;bool&gt;, and the default empty handler never does.
        /// </summary>
        public event Action<string, Action<bool>> SDKquery = delegate (string a, Action<bool> b)
        {

        };

        /// <summary>
        /// 仅在安卓上起效果<para></para>
        /// 提示信息
        /// </summary>
        public event Action<LoginSDKInfo, string, Action> SDKtip = delegate (LoginSDKInfo a, string b, Action callback)
        {

        };

        /// <summary>
        /// SDK发送的消息
        /// </summary>
        public event Action<LoginSDKEnum, string, Hashtable, Action<Hashtable>> OnSDKmessage = delegate (LoginSDKEnum a, string b, Hashtable c, Action<Hashtable> callback)
        {

        };
        #endregion
#endregion


        public LoginManager()
        {
        }
        /// <summary>
        /// Keeps this object alive across scene loads, so coroutines started by the flows below are
        /// not stopped by a scene change.
        /// </summary>
        void Awake()
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }
        /// <summary>
        /// Base initialisation runs first, then _Init loads the saved account and clears SDK
        /// sessions if there is none.
        /// </summary>
        public override void InitManager()
        {
            base.InitManager();
            _Init();
        }
        #region Init
        /// <summary>
        /// 初始化传入的sdk枚举中设置在menu中选中的sdk
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="sdks"></param>
        /// <param name="callback"></param>
        /// <param name="option"></param>
        public void InitWithSDK(Hashtable arg, HashSet<LoginSDKEnum> sdks, Action<LoginSDKInfo, ResultEnum, Hashtable> callback, Dictionary<LoginSDKEnum, Hashtable> option = null)
        {
            // Init is given no callback, so the callback the SDKs receive is the one passed on to
            // InitSDKs together with the per-SDK options.
            Init(arg, sdks, null);
            InitSDKs(sdks, callback, option);
        }


        #endregion

#region 函数
        /// <summary>
        /// Reads through AccountData, which is null when no account is held, so use it only when
        /// IsLogin() is true.
        /// </summary>
        public string AccountID { get { return m_logindata.AccountData.AccountId; } }
        #region 增加登录方式的方法
        

        /// <summary>
        /// 登录 , 状态会设置为Login ,
        /// </summary>
        /// <param name="sdk"></param>
        /// <param name="extra"></param>
        public bool Login(LoginSDKEnum sdk, Hashtable extra = null)
        {
            // A false return means the SDK entry is missing or should not be active and nothing
            // was started. A true return only means the coroutine began; the real outcome comes
            // through OnLogin.
            if (verifySDKinfoActive(sdk))
            {
                StartCoroutine(_Login(GetSDKInfo(sdk),extra));
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// 自动登录，状态会直接设置为OnAutoLoginFinish，需配合 LoginSdkInfo.OnAutoLoginFinish方法使用
        /// </summary>
        /// <param name="sdk"></param>
        /// <param name="data"></param>
        public void AutoLogin(LoginSDKEnum sdk, Hashtable data)
        {
            // Unlike Login, there is no active check and no SDK login call: data is treated
            // directly as the SDK's login result and handed to _AutoLogin.
            StartCoroutine(_AutoLogin(GetSDKInfo(sdk), data));
        }

        public bool Switch(LoginSDKEnum sdk)
        {
            // Switching needs an existing account; _Switch reports "err_sdkerr" through OnSwitch
            // when there is none.
            if (verifySDKinfoActive(sdk))
            {
                StartCoroutine(_Switch(GetSDKInfo(sdk)));
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// 当前账号是否已经登录，与SDK无关
        /// </summary>
        /// <returns></returns>
        public bool IsLogin()
        {
            // Purely local: true when an account record is loaded, without asking the server or
            // any SDK whether it is still valid.
            if (m_logindata == null)
                return false;
            if (m_logindata.AccountData != null)
                return true;

            return false;
        }

        /// <summary>
        /// 绑定SDK，状态会设置为Bind
        /// </summary>
        /// <param name="sdk"></param>
        public bool Bind(LoginSDKEnum sdk)
        {
            Debug.Log("LoginManager bind");
            // The SDK entry is checked here, and _Bind also requires a logged-in account before it
            // asks the SDK to bind.
            if (verifySDKinfoActive(sdk))
            {
                StartCoroutine(_Bind(GetSDKInfo(sdk)));
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// 绑定账号，状态会设置为Bind。如果绑定的账号已存在，将进行账号转移
        /// </summary>
        /// <param name="sdk"></param>
        /// <param name="mainSDK">进行账号转移后切换到的账号</param>
        public bool BindOrTransfer(LoginSDKEnum sdk, LoginSDKEnum mainSDK)
        {
            Debug.Log("LoginManager bind");
            // Only sdk is checked here; mainSDK is checked for IsActive inside _BindOrTransfer,
            // which reports "err_relogin" if it is inactive.
            if (verifySDKinfoActive(sdk))
            {
                StartCoroutine(_BindOrTransfer(GetSDKInfo(sdk), GetSDKInfo(mainSDK)));
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// 账号转移，状态会设置为Transfer
        /// </summary>
        /// <param name="token">要转移到的平台Token，通过账户登录登出获取</param>
        public void Transfer(string token)
        {
            Debug.Log("LoginManager transfer");
            // On success only OnTransfer is raised; the locally held account record is left
            // unchanged.
            StartCoroutine(_Transfer(token));
        }


        /// <summary>
        /// 解除绑定SDK，状态会设置为Unbind
        /// </summary>
        /// <param name="sdk"></param>
        public bool UnBind(LoginSDKEnum sdk)
        {
            Debug.Log("LoginManager unbind");
            if (verifySDKinfoActive(sdk))
            {
                StartCoroutine(_Unbind(GetSDKInfo(sdk)));
                return true;
            }
            else return false;
        }


        /// <summary>
        /// 按平台类型解除绑定，状态会设置为Unbind
        /// </summary>
        /// <param name="sdk"></param>
        public bool UnBind(string sdk)
        {
            // No SDK check: the string is passed straight to the server as the platform type, and
            // true is returned as soon as the coroutine starts.
            StartCoroutine(_Unbind(sdk));
            return true;
        }


        /// <summary>
        /// 获取账号信息
        /// </summary>
        /// <param name="id"></param>
        public void GetAccount(string id)
        {
            // Whatever account the server returns for id replaces the local record, and a failed
            // lookup clears it.
            StartCoroutine(_GetAccount(id));
        }


        #endregion

        #region 基本方法


        public void Logout(bool clearSDKsession = true)
        {
            // Passing false clears only the local account and leaves SDK sessions in place; _Login
            // and _AutoLogin use this when saved data fails SDK verification.
            _Logout(clearSDKsession);
        }

        /// <summary>
        /// checksdk设置方法
        /// </summary>
        /// <param name="sdk"></param>
        /// <param name="data"></param>
        public void SetOption(LoginSDKEnum sdk, Hashtable data)
        {
            // Unknown or inactive SDKs are ignored without any feedback.
            LoginSDKInfo sdkinfo = GetSDKInfo(sdk);
            if (sdkinfo != null)
            {
                if (sdkinfo.IsActive)
                {
                    sdkinfo.SetOption(data);
                }
            }
        }
        #endregion

        #region 方法合集
        public LoginData GetLoginData()
        {
            return m_logindata;
        }

        public bool IsSDKForceLogin(LoginSDKEnum sdkenum)
        {
            // ForceVerify decides in _Login whether the SDK login runs before the saved account is
            // checked or only when there is no saved account.
            return GetSDKInfo(sdkenum).ForceVerify;
        }

        public List<LoginSDKEnum> AllSDKEnum
        {
            get
            {
                // Builds a new list on each access containing every LoginSDKEnum value.
                Array all = Enum.GetValues(typeof(LoginSDKEnum));

                List<LoginSDKEnum> res = new List<LoginSDKEnum>();
                foreach (var item in all)
                {
                    res.Add((LoginSDKEnum)item);
                }

                return res;
            }

        }

        public List<LoginSDKEnum> PreFetchSDKInfoEnum
        {
            get
            {
                // Always reads the Android list whatever the current platform. Each active entry's
                // Name is parsed back into LoginSDKEnum, so a Name that is not an enum member
                // makes Enum.Parse throw.
                List<LoginSDKInfo> all = PreFetchSDKInfos(PlatformEnum.Android);
                List<LoginSDKEnum> res = new List<LoginSDKEnum>();
                foreach (var item in all)
                {
                    if (item.IsActive)
                        res.Add((LoginSDKEnum)Enum.Parse(typeof(LoginSDKEnum), item.Name));
                }
                return res;
            }

        }
        #endregion

        #region 额外数据

        /// <summary>
        /// With no SDK entry it returns a new empty Hashtable, so callers always get a usable
        /// table.
        /// </summary>
        public Hashtable GetExtraData(LoginSDKInfo sdkinfo = null) { return sdkinfo == null ? new Hashtable() : sdkinfo.GetExtraData(); }

        #endregion

#endregion

        public override void SaveLoadCustomFunc(Dictionary<string, object> dic, bool isSerialize)
        {
            // Saving overwrites or adds "Login_AppId" and needs a non-null dic. Loading tolerates
            // a null dic or a missing key and then leaves AppId as it was.
            if (isSerialize)
            {
                if (dic.ContainsKey("Login_AppId"))
                    dic["Login_AppId"] = AppId;
                else
                    dic.Add("Login_AppId",AppId);
            }
            else
            {
                if (dic != null && dic.ContainsKey("Login_AppId"))
                    AppId = (string)dic["Login_AppId"];
            }
        }

        public void SetReloadGameAction(Action reloadGameAction)
        {
            mReloadGameAction = reloadGameAction;
        }
        
        public void SetCheckInGameAction(Func<bool> checkInGame)
        {
            mCheckInGame = checkInGame;
        }

        public void SetAndroidToaseAcion(Action<string> androidToast)
        {
            mAndroidToastAction = androidToast;
        }

        public bool IsInGame()
        {
            // This hook has no fallback, so the host must call SetCheckInGameAction before
            // anything asks IsInGame.
            if (mCheckInGame == null)
            {
                throw new Exception("login manager check in game action is not set!");
            }
            
            return mCheckInGame();
        }

        public void ReloadGame()
        {
            // Invokes the hook set by SetReloadGameAction.
            mReloadGameAction();
        }

        /// <summary>
        /// Walks the active, force-verify SDKs from the Android list in order. The first one whose
        /// IsUseSDKexit is true also has SDKonApplicationQuit called on it before true is returned,
        /// so this check has a side effect and stops at the first match.
        /// </summary>
        public bool IsUseSDKexit()
        {
            foreach (var loginenum in PreFetchSDKInfoEnum)
            {
                LoginSDKInfo sdkinfo = GetSDKInfo(loginenum);
                if (sdkinfo == null) continue;
                if (!sdkinfo.IsActive)continue;
                if(!sdkinfo.ForceVerify)continue;
                if (sdkinfo.IsUseSDKexit())
                {
                    sdkinfo.SDKonApplicationQuit();
                    return true;
                }
            }

            return false;
        }

        #region #### 

        /// <summary>
        /// Calls, including evaluation of their arguments, are removed at compile time unless
        /// LOG_CISLOGIN is defined.
        /// </summary>
        [System.Diagnostics.Conditional("LOG_CISLOGIN")]
        public static void Log(object info)
        {
            // Null is replaced with the text "Null" so the ToString call below cannot fail.
            info = info == null ? "Null" : info;

            Debug.Log(LOG_PREFIX + info.ToString());

        }
        #endregion ###

        #region ### internal

        private const string LOG_PREFIX = "[Login]";
        private const string LOG_FORMAT = "<color=green>{0}</color>";

        private bool m_isProcessing = false;

        private void OnHuaWeiLoginSDKInfoActiveChanged(LoginSDKInfo info)
        {
        }

        private void Init_WeChatLoginSDKInfo(Hashtable args, Action<LoginSDKInfo, ResultEnum, Hashtable> callback)
        {
        }

        private void ThirdPartyLogin_WeChatLoginSDKInfo(Hashtable args, Action<LoginSDKInfo, ResultEnum, Hashtable> callback)
        {
        }

        private void OnWeChatLoginSDKInfoActiveChanged(LoginSDKInfo info)
        {
        }
        #region ### en
        private void _Init()
        {
            // The saved account is loaded before anything else. When none exists, every SDK
            // registered for the current Platform has its session cleared, so no SDK session is
            // left behind without a matching account.
            m_logindata = LoginData.LoadAccountData();

            if (!IsLogin())
            {
                foreach (var loginSDK in SDKs[Platform])
                {
                    loginSDK.ClearSession();
                }
            }
        }
        private IEnumerator _Switch(LoginSDKInfo sdkinfo)
        {
            // A switch applies to an existing account; without one the flow ends at once.
            if (!IsLogin()) { OnSwitch("err_sdkerr"); yield break; }

            Hashtable sdkData = null;

            // Captured before the server reply replaces the record, so the success payload can
            // report which account was left.
            string lastAccountId = AccountID;

            bool refreshSucceeded = true;
            // Yielding the nested IEnumerator makes Unity run SDKrefreshUserInfo to completion
            // first. Its callback writes the captured locals, which are read on the next line.
            yield return SDKrefreshUserInfo(sdkinfo, (bool succeeded, Hashtable rdata) =>
            {
                refreshSucceeded = succeeded;
                sdkData = rdata;
            });
            if (!refreshSucceeded) { OnSwitch("err_cancel"); yield break; }


            // Uses the entry's fixed PTYPE, whereas _Login and _AutoLogin ask GetPTYPE with the
            // SDK data.
            SignUpRequest reqSignup = new SignUpRequest(sdkinfo.PTYPE, sdkinfo.GetToken(sdkData));
            reqSignup.Request();
            // The request object is polled once per frame; there is no timeout, so the coroutine
            // waits as long as IsDone stays false.
            while (!reqSignup.IsDone) { yield return new WaitForEndOfFrame(); }
            if (reqSignup.IsSuccess)
            {
                sdkinfo.LoginVerifyFinish(true);
                m_logindata.SetAccountData(reqSignup.returnData);
                Debug.Log(JsonConvert.SerializeObject(reqSignup.returnData));
                m_logindata.SaveAccount();

                Debug.Log("切换账号成功");

                Hashtable kv = new Hashtable();
                kv.Add(PREV_ACCOUNT, lastAccountId);

                OnSwitch("success", kv);
            }
            else
            {
                sdkinfo.LoginVerifyFinish(false);

                // Here ER_PleaseRelogin is reported as "err_sdkerr", and the previously held
                // account is not cleared.
                if (reqSignup.returnInfo == ReturnCode.ER_PleaseRelogin.ToString())
                {
                    Debug.LogError("切换账号被登出");
                    OnSwitch("err_sdkerr");
                }
                else
                {
                    Debug.Log("切换账号失败");

                    OnSwitch("err_failed");
                }
            }
            yield break;
        }
        private IEnumerator _Login(LoginSDKInfo sdkinfo = null,Hashtable extra = null)
        {
            Hashtable sdkData = null;
            // ForceVerify SDKs run their own login first, even when an account is saved. Example:
            // with a saved account and an SDK that is logged in but whose VerifyLoginData fails,
            // Logout(false) clears the local record, IsLogin() becomes false, and the flow signs
            // up again with the fresh token in sdkData.
            if (sdkinfo.ForceVerify)
            {
                bool refreshSucceeded = true;
                yield return SDKrefreshUserInfo(sdkinfo, (bool succeeded, Hashtable rdata) =>
                {
                    refreshSucceeded = succeeded;
                    sdkData = rdata;
                },extra);
                if (!refreshSucceeded) { OnLogin("err_cancel"); yield break; }

                if (IsLogin())
                {
                    // A saved account combined with an SDK that did not end up logged in is
                    // treated as a cancel, and the saved account is kept.
                    if (!sdkinfo.Logined)
                    {
                        OnLogin("err_cancel");
                        yield break;
                    }

                    if (!SDKverifyLogindata(sdkinfo, GetLoginData()))
                    {
                        LoginManager.instance.Logout(false);
                    }
                }

            }

            // With a saved account the server is asked for its current data. Any failure clears
            // the local record, with ER_PleaseRelogin reported as "err_relogin" and anything else
            // as "err_sdkerr".
            if (IsLogin())
            {
                GetAccountRequest reqGetAccount = new GetAccountRequest(AccountID);
                reqGetAccount.Request();
                while (!reqGetAccount.IsDone) { yield return new WaitForEndOfFrame(); }
                if (reqGetAccount.IsSuccess)
                {
                    sdkinfo.LoginVerifyFinish(true);
                    m_logindata.SetAccountData(reqGetAccount.returnData);
                    m_logindata.SaveAccount();
                    OnLogin("success");
                }
                else
                {
                    sdkinfo.LoginVerifyFinish(false);

                    if (reqGetAccount.returnInfo == ReturnCode.ER_PleaseRelogin.ToString())
                    {
                        m_logindata.ClearAccountData();
                        m_logindata.SaveAccount();
                        OnLogin("err_relogin");
                    }
                    else
                    {
                        m_logindata.ClearAccountData();
                        m_logindata.SaveAccount();
                        OnLogin("err_sdkerr");
                    }
                }

                yield break;
            }
            else
            {
                // SDKs without ForceVerify are only asked to log in at this point, when there is
                // no saved account. For ForceVerify SDKs the sdkData from the first call is
                // reused.
                if (!sdkinfo.ForceVerify)
                {
                    bool refreshSucceeded = true;
                    yield return SDKrefreshUserInfo(sdkinfo, (bool succeeded, Hashtable rdata) =>
                    {
                        refreshSucceeded = succeeded;
                        sdkData = rdata;
                    }, extra);
                    if (!refreshSucceeded) { OnLogin("err_cancel"); yield break; }
                }

                // Sign-up sends the platform type and token the entry derives from sdkData, and
                // the account record in the reply becomes the held account.
                SignUpRequest reqSignup = new SignUpRequest(sdkinfo.GetPTYPE(sdkData), sdkinfo.GetToken(sdkData));
                reqSignup.Request();
                while (!reqSignup.IsDone) { yield return new WaitForEndOfFrame(); }

                if (reqSignup.IsSuccess)
                {
                    sdkinfo.LoginVerifyFinish(true);
                    m_logindata.SetAccountData(reqSignup.returnData);
                    m_logindata.SaveAccount();
                    Debug.Log("注册账号成功");

                    OnLogin("success");
                }
                else
                {
                    sdkinfo.LoginVerifyFinish(false);

                    // ER_PleaseRelogin maps to "err_sdkerr" here; any other sign-up failure maps
                    // to "err_failed".
                    if (reqSignup.returnInfo == ReturnCode.ER_PleaseRelogin.ToString())
                    {
                        Debug.LogError("注册账号被登出");
                        OnLogin("err_sdkerr");
                    }
                    else
                    {
                        Debug.Log("注册账号失败");

                        OnLogin("err_failed");
                    }
                }

            }


        }
        private IEnumerator _AutoLogin(LoginSDKInfo sdkinfo, Hashtable data)
        {
            // The caller's data plays the role that the SDK login result plays in _Login.
            Hashtable sdkData = data;

            if (IsLogin())
            {
                // Same checks as the ForceVerify branch of _Login, except that no SDK login is
                // performed first.
                if (!sdkinfo.Logined)
                {
                    OnLogin("err_cancel");
                    yield break;
                }

                if (!SDKverifyLogindata(sdkinfo, GetLoginData()))
                {
                    LoginManager.instance.Logout(false);
                }
            }


            // Checked again because the verification above may have cleared the account.
            if (IsLogin())
            {
                GetAccountRequest reqGetAccount = new GetAccountRequest(AccountID);
                reqGetAccount.Request();
                while (!reqGetAccount.IsDone) { yield return new WaitForEndOfFrame(); }
                if (reqGetAccount.IsSuccess)
                {
                    sdkinfo.LoginVerifyFinish(true);
                    m_logindata.SetAccountData(reqGetAccount.returnData);
                    m_logindata.SaveAccount();
                    OnLogin("success");
                }
                else
                {
                    sdkinfo.LoginVerifyFinish(false);

                    if (reqGetAccount.returnInfo == ReturnCode.ER_PleaseRelogin.ToString())
                    {
                        m_logindata.ClearAccountData();
                        m_logindata.SaveAccount();
                        OnLogin("err_relogin");
                    }
                    else
                    {
                        m_logindata.ClearAccountData();
                        m_logindata.SaveAccount();
                        OnLogin("err_sdkerr");
                    }
                }


                yield break;
            }


            Debug.Log("无账号 " + sdkinfo.GetPTYPE(sdkData) + " | " + sdkinfo.GetToken(sdkData));
            // Reached only with no held account: sign-up uses the type and token derived from the
            // supplied data.
            SignUpRequest reqSignup = new SignUpRequest(sdkinfo.GetPTYPE(sdkData), sdkinfo.GetToken(sdkData));
            reqSignup.Request();
            while (!reqSignup.IsDone) { yield return new WaitForEndOfFrame(); }
            if (reqSignup.IsSuccess)
            {
                sdkinfo.LoginVerifyFinish(true);
                m_logindata.SetAccountData(reqSignup.returnData);
                Debug.Log(JsonConvert.SerializeObject(reqSignup.returnData));


                m_logindata.SaveAccount();

                Debug.Log("注册账号成功");

                OnLogin("success");
            }
            else
            {
                sdkinfo.LoginVerifyFinish(false);

                if (reqSignup.returnInfo == ReturnCode.ER_PleaseRelogin.ToString())
                {
                    Debug.LogError("注册账号被登出");
                    OnLogin("err_sdkerr");
                }
                else
                {
                    Debug.Log("注册账号失败");

                    OnLogin("err_failed");
                }
            }


        }
        /// <summary>
        /// There is no IsLogin check, so this can load an account into an empty record as well as
        /// refresh the current one.
        /// </summary>
        private IEnumerator _GetAccount(string accountId)
        {
            GetAccountRequest reqGetAccount = new GetAccountRequest(accountId);
            reqGetAccount.Request();
            while (!reqGetAccount.IsDone) { yield return new WaitForEndOfFrame(); }
            if (reqGetAccount.IsSuccess)
            {
                Debug.Log("服务器验证成功");
                m_logindata.SetAccountData(reqGetAccount.returnData);
                m_logindata.SaveAccount();
                OnGetAccount("success");
            }
            else
            {
                // Both failure branches clear and save the local record; only the status string
                // differs.
                if (reqGetAccount.returnInfo == ReturnCode.ER_PleaseRelogin.ToString())
                {
                    Debug.Log("服务器验证relogin");
                    m_logindata.ClearAccountData();
                    m_logindata.SaveAccount();
                    OnGetAccount("err_relogin");
                }
                else
                {
                    Debug.Log("服务器验证失败");
                    m_logindata.ClearAccountData();
                    m_logindata.SaveAccount();
                    OnGetAccount("err_sdkerr");
                    yield break;
                }
            }
        }
        private IEnumerator _Bind(LoginSDKInfo sdkinfo)
        {
            Debug.Log("LoginManager _bind");
            // Binding attaches a social account to the held account, so one must exist.
            if (!IsLogin()) { OnBind("err_relogin"); yield break; }
            Debug.Log("拉起绑定");

            Hashtable returnData = null;
            //得到绑定后返回的数据，并发送信息到服务器
            ResultEnum returnRes = ResultEnum.Failed;
            // Runs the SDK's Bind through CommonSDKcall. The delegate stores its result in the
            // locals, which are read once IsDone is true.
            CommonSDKcall call = new CommonSDKcall(sdkinfo.Bind, null, delegate (LoginSDKInfo sdk, ResultEnum result, Hashtable data)
            {

                returnData = data;
                returnRes = result;
            });
            while (!call.IsDone) { yield return new WaitForEndOfFrame(); }
            // Only ResultEnum.Failed counts as a cancel; any other result continues to the server
            // step.
            if (returnRes == ResultEnum.Failed) { Debug.Log("绑定 取消"); OnBind("err_cancel"); yield break; };

            // The SDK's bind result must contain KEY_TOKEN; its value is what the server verifies.
            string bindData = returnData[KEY_TOKEN].ToString();

            Debug.Log("发送服务器验证");

            
            BindSocialRequest reqBind = new BindSocialRequest(m_logindata.AccountData.AccountId, sdkinfo.PTYPE, bindData);

            Debug.Log(m_logindata.AccountData.AccountId + " " + sdkinfo.PTYPE + "  " + bindData);

            reqBind.Request();
            while (!reqBind.IsDone) { yield return new WaitForEndOfFrame(); }

            Debug.Log("bind info " + reqBind.returnInfo);

            if (reqBind.IsSuccess)
            {
                m_logindata.SetAccountData(reqBind.returnData);

                m_logindata.SaveAccount();

                OnBind("success");
            }
            else
            {
                // Only ER_PleaseRelogin clears the account. ER_SocialAccountNotAvaliable and other
                // errors leave it in place with distinct status strings.
                if (reqBind.returnInfo == ReturnCode.ER_PleaseRelogin.ToString())
                {
                    m_logindata.ClearAccountData();
                    m_logindata.SaveAccount();
                    OnBind("err_relogin");
                }
                else if (reqBind.returnInfo == ReturnCode.ER_SocialAccountNotAvaliable.ToString())
                {
                    OnBind("err_binNotAvaliable");
                }
                else
                {
                    OnBind("err_sdkerr");
                }
            }
            yield return null;
        }
        private IEnumerator _BindOrTransfer(LoginSDKInfo sdkinfo, LoginSDKInfo mainSDKinfo)
        {
            // The main SDK is checked before login, so an inactive main SDK reports "err_relogin"
            // even when an account is held.
            if (!mainSDKinfo.IsActive) { Debug.Log("main loginsdk error"); OnBindOrTransfer("err_relogin"); yield break; }

            Debug.Log("LoginManager _bindOrTransfer");
            if (!IsLogin()) { OnBindOrTransfer("err_relogin"); yield break; }
            Debug.Log("拉起绑定");

            Hashtable returnData = null;
            //得到绑定后返回的数据，并发送信息到服务器
            ResultEnum returnRes = ResultEnum.Failed;
            CommonSDKcall call = new CommonSDKcall(sdkinfo.Bind, null, delegate (LoginSDKInfo sdk, ResultEnum result, Hashtable data)
            {

                returnData = data;
                returnRes = result;
            });
            while (!call.IsDone) { yield return new WaitForEndOfFrame(); }
            if (returnRes == ResultEnum.Failed) { Debug.Log("绑定 取消"); OnBindOrTransfer("err_cancel"); yield break; };

            string bindData = returnData[KEY_TOKEN].ToString();

            Debug.Log("发送服务器验证");

            string mainType = mainSDKinfo.PTYPE;
            // For YiJieLoginSDKInfo the server gets the channel-specific platform type instead of
            // the entry's PTYPE.
            if (mainSDKinfo is YiJieLoginSDKInfo)
            {
                mainType = (mainSDKinfo as YiJieLoginSDKInfo).GetChannelPTYPE;
            }
            BindSocialOrTransferRequest reqBindorTransfer = new BindSocialOrTransferRequest(m_logindata.AccountData.AccountId, sdkinfo.PTYPE, bindData, mainType);
            reqBindorTransfer.Request();
            while (!reqBindorTransfer.IsDone) { yield return new WaitForEndOfFrame(); }

            Debug.Log("bindOrTransfer info " + reqBindorTransfer.returnInfo);

            if (reqBindorTransfer.IsSuccess)
            {
                // A non-empty returnToken means the server transferred instead of binding: the
                // token is handed to the handler under KEY_TOKEN and the local record is not
                // updated.
                if (!string.IsNullOrEmpty(reqBindorTransfer.returnToken))//转移成功
                {
                    Hashtable kvpair = new Hashtable();
                    kvpair.Add(KEY_TOKEN, reqBindorTransfer.returnToken);
                    OnBindOrTransfer("success", kvpair);
                }
                else if (reqBindorTransfer.returnData == null)//出错
                {
                    Debug.LogError("服务器出错");
                }
                else//绑定成功
                {
                    // Plain bind success: the server's updated account replaces the local record.
                    m_logindata.SetAccountData(reqBindorTransfer.returnData);

                    m_logindata.SaveAccount();

                    OnBindOrTransfer("success");
                }
            }
            else
            {
                if (reqBindorTransfer.returnInfo == ReturnCode.ER_PleaseRelogin.ToString())
                {
                    m_logindata.ClearAccountData();
                    m_logindata.SaveAccount();
                    OnBindOrTransfer("err_relogin");
                }
                else if (reqBindorTransfer.returnInfo == ReturnCode.ER_AccountTransferConflict.ToString())
                {
                    OnBindOrTransfer("err_AccountTransferConflict");
                }
                else
                {
                    OnBindOrTransfer("err_sdkerr");
                }
            }

            yield return null;
        }
        private IEnumerator _Transfer(string token)
        {
            if (!LoginManager.instance.IsLogin()) { OnTransfer("err_relogin"); yield break; }
            // Sends the held account id with the caller's token; no SDK is involved.
            TransferRequest reqTransfer = new TransferRequest(m_logindata.AccountData.AccountId, token);

            reqTransfer.Request();
            while (!reqTransfer.IsDone) { yield return new WaitForEndOfFrame(); }

            if (reqTransfer.IsSuccess)
            {
                OnTransfer("success");
            }
            else
            {
                // Only ER_PleaseRelogin clears the local account; other failures just report
                // "err_sdkerr".
                if (reqTransfer.returnInfo == ReturnCode.ER_PleaseRelogin.ToString())
                {
                    m_logindata.ClearAccountData();
                    m_logindata.SaveAccount();
                    OnTransfer("err_relogin");
                }
                else
                {
                    OnTransfer("err_sdkerr");
                    yield break;
                }
            }
        }
        private IEnumerator _Unbind(LoginSDKInfo sdkinfo)
        {
            // Delegates to the string overload with the entry's PTYPE, so both UnBind overloads
            // share one server flow.
            yield return _Unbind(sdkinfo.PTYPE);
        }
        private IEnumerator _Unbind(string ptype)
        {
            // Reads AccountData directly, so an account must already be held when this runs.
            UnbindSocialRequest reqUnbind = new UnbindSocialRequest(m_logindata.AccountData.AccountId, ptype);
            reqUnbind.Request();
            while (!reqUnbind.IsDone) { yield return new WaitForEndOfFrame(); }

            if (!reqUnbind.IsSuccess)
            {
                if (reqUnbind.returnInfo == ReturnCode.ER_PleaseRelogin.ToString())
                {
                    m_logindata.ClearAccountData();
                    m_logindata.SaveAccount();
                    OnUnbind("err_relogin");
                    yield break;
                }
                else
                {
                    OnUnbind("err_sdkerr");
                    yield break;
                }

            }


            // After a successful unbind the account is fetched again so the local record reflects
            // the removed binding. If that fetch fails, the record is cleared and "err_relogin" is
            // reported whatever the error was.
            GetAccountRequest reqGetAccount = new GetAccountRequest(m_logindata.AccountData.AccountId);
            reqGetAccount.Request();
            while (!reqGetAccount.IsDone) { yield return new WaitForEndOfFrame(); }
            if (reqGetAccount.IsSuccess)
            {
                m_logindata.SetAccountData(reqGetAccount.returnData);
                m_logindata.SaveAccount();
                OnUnbind("success");
                yield break;
            }
            else
            {
                m_logindata.ClearAccountData();
                m_logindata.SaveAccount();
                OnUnbind("err_relogin");
                yield break;

            }
        }

        /// <summary>
        /// 清除账号数据,clearSDKsession为true时同时登出所有SDK
        /// </summary>
        /// <param name="clearSDKsession"></param>
        private void _Logout(bool clearSDKsession)
        {
            // The local record is always cleared and saved. SDK logout happens only when
            // clearSDKsession is true and covers every SDK registered for the current Platform.
            m_logindata.ClearAccountData();
            m_logindata.SaveAccount();

            if (clearSDKsession)
            {
                foreach (var loginSDK in SDKs[Platform])
                {
                    loginSDK.Logout();
                }
            }
        }
        #endregion ## -



        #region 设置

        private void InitSDKs(HashSet<LoginSDKEnum> sdks, Action<LoginSDKInfo, ResultEnum, Hashtable> cb, Dictionary<LoginSDKEnum, Hashtable> option = null)
        {
            // Inactive entries are skipped. An active entry gets its option table only when option
            // has a non-null value for it; otherwise it is initialised with null options.
            foreach (var item in sdks)
            {
                LoginSDKInfo info = GetSDKInfo(item);
                if (info.IsActive)
                {
                    if (option != null && option.ContainsKey(item) && option[item] != null)
                    {
                        info.Init(option[item], cb);
                    }
                    else
                        info.Init(null, cb);
                }
            }
        }
        #endregion

        #region verify
        private bool verifySDKinfoActive(LoginSDKEnum sdk)
        {


            // True only when the entry exists and CheckSDKInfoShouldActive accepts it; every
            // guarded public action relies on this check.
            LoginSDKInfo sdkinfo = GetSDKInfo(sdk);
            if (sdkinfo == null) return false;

            if (!CheckSDKInfoShouldActive(sdkinfo)) { return false; }

            return true;
        }
        private IEnumerator SDKrefreshUserInfo(LoginSDKInfo sdkinfo, Action<bool, Hashtable> callback,Hashtable extra = null)
        {
            if (sdkinfo == null) { callback(false, null); yield return null; }

            ResultEnum result = ResultEnum.Failed;
            Hashtable returnData = null;
            // Wraps the SDK's Login, passing extra through, and waits frame by frame for
            // CommonSDKcall to finish.
            CommonSDKcall call = new CommonSDKcall(sdkinfo.Login, extra, delegate (LoginSDKInfo info, ResultEnum re, Hashtable data)
            {
                result = re;
                returnData = data;

            });
            while (!call.IsDone) { yield return new WaitForEndOfFrame(); }

            // Maps the SDK result to a bool: only ResultEnum.Failed becomes false, and the
            // returned data is forwarded in both cases.
            if (result == ResultEnum.Failed)
            {
                callback(false, returnData);

            }
            else
            {
                callback(true, returnData);

            }
            yield return null;
        }
        private bool SDKverifyLogindata(LoginSDKInfo sdkinfo, LoginData data)
        {
            // Fails without an entry or when the SDK reports it is not logged in; otherwise the
            // SDK decides whether the held account data matches its session.
            if (sdkinfo == null) { return false; }
            if (!sdkinfo.Logined) { return false; }

            return sdkinfo.VerifyLoginData(data);
        }
        #endregion
        #endregion



        public delegate void LoginCallback(LoginSDKInfo sdkinfo, ResultEnum result, Hashtable data);
        /// <summary>
        /// The optional data parameter lets flows report plain statuses such as OnLogin("success")
        /// with a null Hashtable.
        /// </summary>
        public delegate void LoginSDKDel(string info, Hashtable data = null);



        /// <summary>
        /// Entry points the SDKs call back into. The sdkinfo argument is dropped for switch, exit
        /// and query, and passed on for auto-login, tip and custom events.
        /// </summary>
        public void OnSDKSwitchAccount(LoginSDKInfo sdkinfo)
        {
            SDKswitchAccount();
        }

        public void OnSDKExit(LoginSDKInfo sdkinfo)
        {
            SDKexit();
        }

        public void OnSDKQuery(LoginSDKInfo sdkinfo, string info, Action<bool> callback)
        {
            SDKquery(info, callback);
        }
        public void OnSDKAutoLogin(LoginSDKInfo sdkinfo, Hashtable data)
        {
            SDKautoLogin(sdkinfo, data);
        }
        public void OnSDKtip(LoginSDKInfo sdkinfo, string info, Action callback)
        {
            SDKtip(sdkinfo, info, callback);
        }

        public void OnSDKdisplayToast(string info)
        {
            // Without a host toast hook the message goes to the log only.
            if(mAndroidToastAction != null)
            {
                mAndroidToastAction(info);
            } else { 
                Debug.Log("info:" + info);
            }
        }
        public void OnSDKcustomEvent(LoginSDKInfo sdkinfo, string type, Hashtable data, Action<Hashtable> callback)
        {
            SDKcustomEvent(sdkinfo, type, data, callback);
        }
        public void OnSDKmsg(LoginSDKEnum sdk, string msg, Hashtable data, Action<Hashtable> callback)
        {
            // Relays any SDK message, keyed by its enum value, to OnSDKmessage subscribers, which
            // can answer through the callback.
            OnSDKmessage(sdk, msg, data, callback);
        }
    }
}
