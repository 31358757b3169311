/*
 * Drives third-party account login for a Unity game and then decides which save data the game
 * should load. Init configures the shared LoginManager and picks an SDK, preferring any that force
 * login. OnLogin subscribes OnLoginCallback and requests login. On success for a force-login
 * platform, AccountMgr fetches the server profile, and onGetProfileCallback chooses between
 * uploading a local save, downloading the remote one or starting fresh, writing the chosen bytes
 * under the "save_data" ObscuredPrefs key. Branches end either in StartLoad, which sets loginDone
 * after a short delay, or in clearing isOnProcessing and re-enabling the login button.
 */
using UnityEngine;
using System.Collections;
using PELTARO;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using ccU3DEngine;

/// <summary>
/// 登录SDK管理
/// </summary>
public class LoginMgr : SingletonMonoBehaviourClass<LoginMgr>
{
    /// <summary>
    /// Set to true only as the last step of Init, so GetThirdpartUserId returns null until the SDK
    /// choice is complete. ResetLogin clears it.
    /// </summary>
    public bool m_inited = false;
    
    /// <summary>
    /// Set to true only in DoLoading, immediately before the loading screen starts. Most failure
    /// dialogs set it back to false.
    /// </summary>
    public bool loginDone = false;

    /// <summary>
    /// Init sets this to SMSLoginSDKInfo, then overrides it with a force-login SDK if one exists.
    /// Guest mode resets it to SMSLoginSDKInfo. The SDK user id derived from it becomes the suffix
    /// of the per-user save key.
    /// </summary>
    public LoginSDKEnum loginSDK;
    public LoginSDKInfo loginSDKInfo;
    /// <summary>
    /// Holds the SDK list read in Init, sorted there with force-login SDKs first. ResetLogin sets
    /// it to null.
    /// </summary>
    public List<LoginSDKEnum> avaiableLoginSDK { get; private set; }

    /// <summary>
    /// Re-entrancy guard for a login attempt. OnLogin and the MSDK auto-login messages return early
    /// while it is true. Each end of the login and save flow sets it back to false.
    /// </summary>
    private bool isOnProcessing = false;

    /// <summary>
    /// Static, so it outlives ResetLogin callers' instances. Only LoginInOfflineMode sets it to
    /// true; ResetLogin clears it.
    /// </summary>
    public static bool isGuestMode = false;

    void Awake()
    {
        // Keeps this singleton alive across scene loads, so pending SDK, upload and download
        // callbacks still reach it after the scene changes.
        DontDestroyOnLoad(gameObject);

        // Log has an empty body, so this string is built and then discarded.
        Log("<Color=Red>Upgrade " + AccountMgr.Inst.IsThirdPartUpgraded + "</Color>");
    }

    /// <summary>
    /// Returns the flags and SDK list to their pre-Init state. loginSDK and the static
    /// isForceLoginPlatform keep their values until the next Init or guest login.
    /// </summary>
    public void ResetLogin()
    {
        loginDone = false;
        isOnProcessing = false;
        loginSDKInfo = null;
        avaiableLoginSDK = null;
        m_inited = false;
        isGuestMode = false;
    }

    public string GetThirdpartUserId()
    {
        // All three checks must pass for an id to be returned. Guest mode sets
        // isForceLoginPlatform to false, so a guest session always yields null here.
        if (!m_inited)
        {
            return null;
        }

        if (!LoginManager.instance.IsLogin())
        {
            return null;
        }

        if (!isForceLoginPlatform)
        {
            return null;
        }

        return LoginManager.instance.GetLoginData().GetSDKauthUserId(loginSDK);
    }

    public void Init()
    {
        // Clears the save account before any SDK setup. Guest login later sets it to "_guest".
        SaveDataProxy.SetAccount(string.Empty);
        // Drops delegates registered by an earlier Init, so a repeated Init does not stack
        // handlers.
        LoginManager.instance.ClearAllDeleagate();

        loginDone = false;

        // Fallback choice, used when none of the available SDKs forces login.
        loginSDK = LoginSDKEnum.SMSLoginSDKInfo;
        avaiableLoginSDK = LoginManager.instance.PreFetchSDKInfoEnum;

        // Copying into a HashSet removes duplicate SDK entries before they are passed to
        // InitWithSDK.
        HashSet<LoginSDKEnum> set = new HashSet<LoginSDKEnum>();

        foreach (var e in avaiableLoginSDK)
        {
            Log("avail:" + e);
            set.Add(e);
        }

        LoginManager.instance.SetAndroidToaseAcion((info) =>
        {
            AndroidToast.ShowToastNotification(info);
        });

        // Reports "in game" only when all of these hold: GameFacade exists, the "proxy_bridge"
        // proxy is registered, and its HOSPITAL_CREATE_DONE flag is set. Any missing piece returns
        // false.
        LoginManager.instance.SetCheckInGameAction(() =>
        {
            if (GameFacade.Instance == null)
            {
                return false;
            }
            if (!GameFacade.Instance.HasProxy("proxy_bridge"))
            {
                return false; 
            }
            if (!(GameFacade.Instance.RetrieveProxy("proxy_bridge") as BridgeProxy).HOSPITAL_CREATE_DONE)
            {
                return false;
            }
            return true;
        });

        // The result callback only logs failed SDKs by name. Init continues to the AppId and SDK
        // selection right after this call returns, without looking at any result.
        LoginManager.instance.InitWithSDK(null, set,
            (info, result, data) =>
            {
                if (result == ResultEnum.Failed)
                {
                    Debug.LogError(info.Name + "初始化失败");
                    return;
                }
            },
            null);

        string appId = LoginManager.instance.AppId;

        Debug.Log(">>>Get Appid:" + appId);

        // An empty or null AppId leaves ClientProtocol's app id unchanged.
        if (!string.IsNullOrEmpty(appId))
        {
            ClientProtocol.SetAppId(appId);
            Debug.Log("Set AppId done!:" + ClientProtocolHelper.appId);
        }

        // The comparer compares b's flag against a's, which sorts force-login SDKs before the
        // rest. For example, with [A(false), B(true)], comparing A to B gives
        // true.CompareTo(false) = 1, so A moves after B and the list becomes [B, A]. List.Sort is
        // unstable, so SDKs with equal flags may swap places.
        avaiableLoginSDK.Sort((a, b) =>
        {
            return LoginManager.instance.IsSDKForceLogin(b).CompareTo(LoginManager.instance.IsSDKForceLogin(a));
        });

        // Every force-login SDK overwrites loginSDK, so the last one in sorted order wins. For
        // example, with [B(true), C(true), A(false)], loginSDK ends as C. If no SDK forces login,
        // loginSDK keeps the SMSLoginSDKInfo default.
        foreach (var e in avaiableLoginSDK)
        {
            if (LoginManager.instance.IsSDKForceLogin(e))
            {
                loginSDK = e;
            }
        }

        loginSDKInfo = LoginManager.instance.GetSDKInfo(loginSDK);
        // Derived from the final choice. When it is false, a successful login skips the server
        // profile and save reconciliation entirely.
        isForceLoginPlatform = LoginManager.instance.IsSDKForceLogin(loginSDK);

        m_inited = true;
    }

    /// <summary>
    /// Handles string messages from an SDK. AutoLogin, AutoLoginAwake and initSwitchAccount are
    /// acted on only for the MSDK SDK. ShowButtons is honoured for any SDK, and unknown messages
    /// are ignored.
    /// </summary>
    private void SDKmessage(LoginSDKEnum sdk, string msg, Hashtable data, Action<Hashtable> callback)
    {
        Debug.Log("[debug]>>>receive sdk msg:" + msg);
        switch (msg)
        {
            case "AutoLogin":
                if (sdk == LoginSDKEnum.MsdkLoginSDKInfo)
                {
                    // A second AutoLogin arriving during an attempt is dropped, so only one
                    // OnLoginCallback subscription exists per attempt.
                    if (isOnProcessing)
                    {
                        return;
                    }
                    Debug.Log("调用自动登录");
                    isOnProcessing = true;

                    Login.Instance.SetLoginButtonState(false);

                    // The handler is subscribed before AutoLogin is called, so a result raised
                    // during the call is still received.
                    LoginManager.instance.OnLogin += OnLoginCallback;
                    LoginManager.instance.AutoLogin(sdk, data);
                }
                break;
            case "AutoLoginAwake":
                if (sdk == LoginSDKEnum.MsdkLoginSDKInfo)
                {
                    if (isOnProcessing)
                    {
                        return;
                    }
                    Debug.Log("拉起自动登录");
                    // OnLogin applies its own isOnProcessing guard and sets the flag. The
                    // "msdk_platform" entry is passed as a string and may be null.
                    OnLogin(data["msdk_platform"] as string);
                }
                break;
            case "initSwitchAccount":
                if (sdk == LoginSDKEnum.MsdkLoginSDKInfo)
                {
                    // Unboxes data["platformChange"] directly, so data must hold a bool under that
                    // key. Both branches report the user's choice through callback with "change"
                    // set to true for confirm and false for cancel; only the dialog text differs.
                    var platformChange = (bool)data["platformChange"];
                    Login.Instance.SetLoginButtonState(false);
                    if (platformChange)
                    {
                        Login.Instance.MessageBox("异平台状态 当前拉起的账号平台与你的本地账号平台不一致，是否要使用新账号登录?",
                        () =>
                        {
                            callback(new Hashtable { { "change", true } });
                        }, () =>
                        {
                            callback(new Hashtable { { "change", false } });
                        });
                    }
                    else
                    {
                        Login.Instance.MessageBox("异账号状态 当前拉起的账号与你的本地账号不一致，是否要使用新账号登录?",
                            () =>
                            {
                                callback(new Hashtable { { "change", true } });
                            }, () =>
                            {
                                callback(new Hashtable { { "change", false } });
                            });
                    }

                    
                }
                break;
            case "ShowButtons":
                Login.Instance.SetLoginButtonState(true);//登录按钮
                break;
        }
    }

    /// <summary>
    /// Only writes a debug line.
    /// </summary>
    private void SDKautoLoginCallback(LoginSDKInfo sdkinfo, Hashtable data)
    {
        Debug.Log("[debug]autologin");
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are compiled away unless the MSDK
    /// symbol is defined where they are made.
    /// </summary>
    [System.Diagnostics.Conditional("MSDK")]
    public void LoginInOfflineMode()
    {
        // Only the confirm action does anything; cancelling leaves all state unchanged.
        Login.Instance.MessageBox("以游客模式登录，存档可能会发生丢失，是否继续?", () =>
        {
			if(true == LoginManager.instance.IsLogin()) //如果已经登陆了，清空数据
			{
				// An existing logged-in session is cleaned out and logged out before switching, so
				// guest data does not mix with an SDK account.
				AccountMgr.Inst.Clean();
                Debug.Log("存在旧存档清理所有数据");
			    LoginManager.instance.Logout(true);
			    
			}
        
            isGuestMode = true;

            SaveDataProxy.SetAccount("_guest");// 游客名字以 "_"开头

            loginSDK = LoginSDKEnum.SMSLoginSDKInfo;
            loginSDKInfo = LoginManager.instance.GetSDKInfo(LoginSDKEnum.SMSLoginSDKInfo);

            // Guest mode bypasses LoginManager.Login and the profile fetch. It also never sets
            // isOnProcessing, and it goes straight to StartLoad.
            isForceLoginPlatform = false;
            StartLoad();

        }, () =>
        {

        });
    }

    public void OnLogin(string platform = null)
    {
        // Drops clicks while an attempt is running. The flag is cleared only by the dialogs at the
        // end of the flow.
        if (isOnProcessing)
        {
            return;
        }
        isOnProcessing = true;

        Debug.Log(">>>Login BtnClick: " + platform);
        // OnLoginCallback removes itself on entry, so each attempt holds exactly one subscription.
        LoginManager.instance.OnLogin += OnLoginCallback;
        Hashtable data = new Hashtable();

        if (!string.IsNullOrEmpty(platform))
        {
            //给MSDK预留的，如果需要指定登录平台（Facebook,IOS），可传相应参数
        }
        // When Login returns false, the same callback runs immediately with ERR_SDKERR, which
        // unsubscribes it and reports the failure through the usual dialog.
        if (!LoginManager.instance.Login(loginSDK, data))
            OnLoginCallback(LoginInfoCode.ERR_SDKERR, null);

        // Runs after the Login call in every case. The failure dialog's action is what re-enables
        // the button.
        Login.Instance.SetLoginButtonState(false);
    }

    private void OnLoginCallback(string info, Hashtable data)
    {
        // Unsubscribes before branching, so a later login result cannot reach this attempt's
        // handler.
        LoginManager.instance.OnLogin -= OnLoginCallback;

        if (info == "success")
        {
            // On a platform without forced login, success only shows a dialog and loads. No server
            // profile is fetched.
            if (!isForceLoginPlatform)
            {
                Login.Instance.MessageBox(Localization.Get("login_15", "登录成功"), () =>
                {
                    isOnProcessing = false;
                    StartLoad();
                });
                return;
            }

            // 有第三方登录对本地存档ID进行重置！
            if (!string.IsNullOrEmpty(AccountMgr.Inst.SaveAccountId) && AccountMgr.Inst.SaveAccountId != LoginManager.instance.AccountID)
            {
                // Reached only when a save account id is stored and differs from the newly
                // logged-in AccountID. The local save and its id are then wiped. An empty stored
                // id leaves the local save untouched.
                Log("存档id和当前账号id不匹配 清除存档" + AccountMgr.Inst.SaveAccountId);
                AccountMgr.Inst.ClearSave();
                AccountMgr.Inst.SetSaveAccountId(string.Empty);
            }

            // 凡是强等平台都获取存档
            Log("强等平台 登录成功");
            // isOnProcessing stays true until onGetProfileCallback reaches one of its terminal
            // dialogs.
            AccountMgr.Inst.GetProfile(LoginManager.instance.AccountID, onGetProfileCallback);

        }
        else
        {
            string msg = "登录失败";
            // err_cancel shows the XiaoMi-specific text only on that subchannel and plain text
            // otherwise. Any other failure code shows the localized network message.
            if (info == "err_cancel")
            {
                if (GameChannelMgr.SharedInstance.CurrentSubChannelID == SUBCHANNELS.XiaoMi.ToString())
                {
                    msg = "登录失败，请确认小米游戏App已经安装。";
                }
                else
                {
                    msg = "登录失败";
                }
                    
            }
            else
            {
                msg = Localization.Get("login_16", "登录失败，可能网络不稳定，请稍后再试。");
            }

            Debug.Log("loginMSG:" + msg + "-" + Login.Instance);

            // isOnProcessing is cleared and the button re-enabled only inside the dialog action,
            // so a retry is impossible until the message is dismissed.
            Login.Instance.MessageBox(msg, () =>
            {
                isOnProcessing = false;
                Login.Instance.SetLoginButtonState(true);//登录按钮
            });
        }
    }


    //获取SDK用户唯一ID
    string LoginSDKuserId
    {
        get
        {
            // Reads through the static singleton rather than this instance. The result is appended
            // to the save keys; for example, a user id "u1" gives "save_datau1" and the backup key
            // "save_datau1_bak".
            return LoginManager.instance.GetLoginData().GetSDKauthUserId(LoginMgr.instance.loginSDK);
        }
    }

    void UpdateSaveAccountIdAndProfileToken(string AccountId)
    {
        // Only an account change clears the profile token and records the new id. Logging in again
        // with the same id keeps the existing token.
        if (AccountId != AccountMgr.Inst.SaveAccountId)
        {
            AccountMgr.Inst.SetProfileToken(string.Empty);
            AccountMgr.Inst.SetSaveAccountId(AccountId);
        }
    }

    void onGetProfileCallback(bool succeed, string info, _profileDBTable_ profile, string error)
    {
        // A null profile means the server has no save, so a local one is considered for upload. A
        // non-null profile means the remote save is downloaded and reconciled with local data.
        // Failure logs out on a validation time error and offers a retry.
        if (succeed)
        {
            if (profile == null)
            {
                Debug.Log("服务器存档为空");
                //新账号
                Debug.Log("检测本地用户存档:" + "save_data" + LoginSDKuserId);
                // Checks the per-user save key first, before the shared "save_data" key.
                byte[] localUserSave = ObscuredPrefs.GetByteArray("save_data" + LoginSDKuserId);

                if (localUserSave != null && localUserSave.Length != 0)
                {
                    // SaveVerify parses the bytes. isPorcessed false is treated as an unreadable
                    // save.
                    SaveVerify v = new SaveVerify(localUserSave);
                    if (v.isPorcessed)
                    {
                        // Backs up the per-user save under the "_bak" key before anything is
                        // uploaded or cleared.
                        ObscuredPrefs.SetByteArray("save_data" + LoginSDKuserId + "_bak", localUserSave);
                        // Clears the profile token before uploading. The save is BZip2-compressed
                        // at level 4 and sent with the serial and device id read from it.
                        AccountMgr.Inst.SetProfileToken(string.Empty);
                        AccountMgr.Inst.UploadProfile(LoginManager.instance.AccountID, BZip2CompressTool.Compress(localUserSave, 4),
                            v.serial, v.deviceId,
                            (string uploadError, string uploadInfo) =>
                            {
                                Debug.Log("存档上传:" + uploadError + "|" + uploadInfo);
                                if (uploadError == "success")
                                {
                                    // After a successful upload, the per-user save becomes the
                                    // active shared save.
                                    ObscuredPrefs.SetByteArray("save_data", localUserSave);
                                    Login.Instance.MessageBox("存档升级成功，进入游戏", () =>
                                    {
                                        StartLoad();
                                        isOnProcessing = false;
                                        // Emptying the per-user key means a later login finds no
                                        // local user save and does not upload it again. StartLoad
                                        // only schedules loading, so clearing state after it still
                                        // happens first.
                                        ObscuredPrefs.SetByteArray("save_data" + LoginSDKuserId, new byte[0]);
                                        UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                                    });

                                }
                                else
                                {
                                    // A failed upload changes no prefs, so the same migration is
                                    // tried again on the next login.
                                    Login.Instance.MessageBox("存档升级失败，错误代码:" + uploadError, () =>
                                    {
                                        loginDone = false;
                                        isOnProcessing = false;

                                        Login.Instance.SetLoginButtonState(true);//登陆按钮
                                    });
                                }
                            }, false
                            );
                    }
                    else
                    {
                        Debug.Log("本地用户存档处理失败");
                        Login.Instance.MessageBox("本地存档读取错误", () =>
                        {
                            loginDone = false;
                            isOnProcessing = false;

                            Login.Instance.SetLoginButtonState(true);//登陆按钮
                        });
                    }
                }
                else
                {
                    Debug.Log("本地用户存档为空");
                    // When the SDK info's AlterSave is false, the shared "save_data" save is
                    // migrated to the account. When it is true, the shared save is wiped and a new
                    // game starts.
                    if (!LoginManager.instance.GetSDKInfo(loginSDK).AlterSave)
                    {
                        byte[] saveData = ObscuredPrefs.GetByteArray("save_data");
                        // Null or zero-length shared data means a brand-new player. Only the
                        // account id is recorded before loading.
                        if (saveData == null || saveData.Length == 0)
                        {
                            Debug.Log("新用户");
                            Login.Instance.MessageBox("登录成功,开始新游戏", () =>
                            {
                                isOnProcessing = false;
                                UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                                StartLoad();
                            });
                        }
                        else
                        {
                            SaveVerify v = new SaveVerify(saveData);
                            if (v.isPorcessed)
                            {
                                AccountMgr.Inst.SetProfileToken(string.Empty);
                                // Same upload as the per-user case but with the shared save. No
                                // backup is written and no key is cleared afterwards.
                                AccountMgr.Inst.UploadProfile(LoginManager.instance.AccountID, BZip2CompressTool.Compress(saveData, 4),
                                    v.serial, v.deviceId,
                                    (string uploadError, string uploadInfo) =>
                                    {
                                        Debug.Log("upload info:" + uploadError + "|" + uploadInfo);

                                        if (uploadError == "success")
                                        {
                                            ObscuredPrefs.SetByteArray("save_data", saveData);
                                            Login.Instance.MessageBox("存档升级成功", () =>
                                            {
                                                isOnProcessing = false;
                                                UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                                                StartLoad();
                                            });
                                        }
                                        else
                                        {
                                            Login.Instance.MessageBox("存档升级失败" + uploadError, () =>
                                            {
                                                loginDone = false;
                                                isOnProcessing = false;
                                                Login.Instance.SetLoginButtonState(true);//登陆按钮
                                            });
                                        }
                                    }, false
                                    );
                            }
                            else
                            {
                                // Reached when the shared save fails to parse. No data is changed.
                                Login.Instance.MessageBox("解析存档出错，请联系客服人员。", () =>
                                {
									loginDone = false;
                                    isOnProcessing = false;
                                    Login.Instance.SetLoginButtonState(true);//登陆按钮
                                });
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("不使用旧存档");
                        // Overwrites the shared save with an empty array, so loading starts a new
                        // game.
                        ObscuredPrefs.SetByteArray("save_data", new byte[0]);
                        Login.Instance.MessageBox("登录成功,开始新游戏", () =>
                        {
                            isOnProcessing = false;
                            UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                            StartLoad();
                        });
                    }
                }
            }
            else
            {
                Debug.Log("服务器存档不为空 下载远程存档");
                // An empty or null downloadError means success. The downloaded bytes still need
                // validating below.
                AccountMgr.Inst.DownloadSave(profile.S3_Uni_URL, (url, downloadError, remoteSaveData) =>
                {
                    if (string.IsNullOrEmpty(downloadError))
                    {
                        // A successful download with no bytes is treated as failure CODE 1, and
                        // the player returns to the login button.
                        if (remoteSaveData == null || remoteSaveData.Length == 0)
                        {
                            Login.Instance.MessageBox("下载远程存档失败，CODE 1 Info:" + LoginManager.instance.AccountID, () =>
                            {
                                loginDone = false;
                                isOnProcessing = false;

                                Login.Instance.SetLoginButtonState(true);//登陆按钮
                            });
                            return;
                        }
                        else
                        {
                            byte[] remoteSave = remoteSaveData;

                            Debug.Log("下载远程存档成功");
                            SaveVerify v = new SaveVerify(remoteSave);
                            if (v.isPorcessed)
                            {
                                // Always true, so the condition below depends only on whether a
                                // per-user save exists.
                                bool needCheckConflict = true;
                                byte[] localUserSave = ObscuredPrefs.GetByteArray("save_data" + LoginSDKuserId);
                                if (localUserSave != null && localUserSave.Length != 0 && needCheckConflict)
                                {
                                    Debug.Log("本地存档不为空");
                                    SaveVerify localUserSaveVerify = new SaveVerify(localUserSave);
                                    Debug.Log("r:" + v.deviceId + " l:" + localUserSaveVerify.deviceId);
                                    // The same device id on both saves means the remote save
                                    // already contains this user's data. The local copy is backed
                                    // up, the remote save is applied and the per-user key is
                                    // cleared.
                                    if (v.deviceId == localUserSaveVerify.deviceId)
                                    {
                                        Debug.Log("存档匹配成功");
                                        ObscuredPrefs.SetByteArray("save_data" + LoginSDKuserId + "_bak", localUserSave);

                                        Login.Instance.MessageBox("存档升级成功", () =>
                                        {
                                            Debug.Log("应用服务器存档");
                                            ObscuredPrefs.SetByteArray("save_data", remoteSave);
                                            ObscuredPrefs.SetByteArray("save_data" + LoginSDKuserId, new byte[0]);
                                            UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                                            StartLoad();
                                            isOnProcessing = false;
                                        });
                                    }
                                    else
                                    {
                                        
                                        Debug.Log("存档不匹配");

                                        // The two saves come from different devices, so the player
                                        // chooses. Confirm uploads the local save over the server
                                        // one. Cancel applies the remote save and leaves the
                                        // per-user key in place.
                                        Login.Instance.MessageBox("服务器存档和旧的存档冲突，是否恢复为旧存档?(点击确定可恢复丢失存档)",
                                            () =>
                                            {
                                                Debug.Log("恢复旧存档 强制恢复存档");

                                                AccountMgr.Inst.SetProfileToken(string.Empty);
                                                ObscuredPrefs.SetByteArray("save_data" + LoginSDKuserId + "_bak", localUserSave);

                                                // Adds 300 gems on the HuaWei subchannel only. The
                                                // serial and device id sent in the upload come from
                                                // localUserSaveVerify, made before this change.
                                                localUserSave = fixHuaweSaveUpgrade(localUserSave, 300);

                                                SaveVerify s = new SaveVerify(localUserSave);
                                                // Unlike the other uploads, this one passes true as
                                                // its last argument.
                                                AccountMgr.Inst.UploadProfile(LoginManager.instance.AccountID, BZip2CompressTool.Compress(localUserSave, 4),
                                                    localUserSaveVerify.serial, localUserSaveVerify.deviceId,
                                                    (string uploadError, string uploadInfo) =>
                                                    {
                                                        Debug.Log("强制恢复存档:" + uploadError + "|" + uploadInfo);

                                                        if (uploadError == "success")
                                                        {
                                                            ObscuredPrefs.SetByteArray("save_data", localUserSave);
                                                            ObscuredPrefs.SetByteArray("save_data" + LoginSDKuserId, new byte[0]);

                                                            Login.Instance.MessageBox("恢复存档成功", () =>
                                                            {
                                                                isOnProcessing = false;
                                                                UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                                                                StartLoad();
                                                            });
                                                        }
                                                        else
                                                        {
                                                            Login.Instance.MessageBox("恢复存档失败" + uploadError, () =>
                                                            {
                                                                loginDone = false;
                                                                isOnProcessing = false;
                                                                Login.Instance.SetLoginButtonState(true);//登陆按钮
                                                            });
                                                        }
                                                    }, true
                                                    );
                                            },
                                            () =>
                                            {
                                                Debug.Log("使用服务器存档");
                                                ObscuredPrefs.SetByteArray("save_data", remoteSave);
                                                Login.Instance.MessageBox("登录成功", () =>
                                                {
                                                    isOnProcessing = false;
                                                    UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                                                    StartLoad();
                                                });
                                            });
                                    }
                                }
                                else
                                {
                                    Debug.Log("本地用户存档为空");
                                    // With no per-user save, the shared "save_data" is compared
                                    // against the remote save.
                                    byte[] localSaveData = ObscuredPrefs.GetByteArray("save_data");

                                    // With no local shared save, the remote save is applied as is.
                                    if (localSaveData == null || localSaveData.Length == 0)
                                    {
                                        Login.Instance.MessageBox("登录成功 ID:" + LoginManager.instance.AccountID, () =>
                                        {
                                            Debug.Log("本地用户存档为空 登录成功");
                                            ObscuredPrefs.SetByteArray("save_data", remoteSave);

                                            isOnProcessing = false;
                                            UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                                            StartLoad();
                                        });
                                    }
                                    else
                                    {
                                        SaveVerify lv = new SaveVerify(localSaveData);
                                        SaveVerify sv = new SaveVerify(remoteSave);
                                        // Saves from different devices are not merged; the remote
                                        // save replaces the local shared save without asking.
                                        if (lv.deviceId != sv.deviceId)
                                        {
                                            Login.Instance.MessageBox("登录成功 ID:" + LoginManager.instance.AccountID, () =>
                                            {
                                                Debug.Log("本地用户存档为空 登录成功");
                                                ObscuredPrefs.SetByteArray("save_data", remoteSave);

                                                isOnProcessing = false;
                                                UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                                                StartLoad();
                                            });
                                        }
                                        else
                                        {
                                            Debug.Log("存档id 相同");

                                            //判断游戏版本大小
                                            string thisVersion = Application.version;
                                            // For the same device, the save is refused when
                                            // GameUtils reports the running Application.version as
                                            // smaller than the version recorded in the remote
                                            // save.
                                            if (GameUtils.IsVersionSmaller(thisVersion, sv.gameVersion))
                                            {
                                                Log("服务器存档版本大于本地版本");
                                                Login.Instance.MessageBox(
                                                    string.Format(
                                                        Localization.Get("login_19", "客户端版本过低，无法使用该存档存档。请将游戏版本号升级至{0}"), sv.gameVersion),
                                                    () =>
                                                    {
                                                        loginDone = false;
                                                        isOnProcessing = false;
                                                        Login.Instance.SetLoginButtonState(true);//登陆按钮
                                                    });
                                            }
                                            else
                                            {
                                                // Only a strictly larger local gameTime keeps the
                                                // local save. A tie picks the server save; for
                                                // example, 500 against 500 uses remote. The kept
                                                // local save is not uploaded here.
                                                if (lv.gameTime > sv.gameTime)
                                                {
                                                    Debug.Log("本地存档较新");
                                                    Login.Instance.MessageBox("登录成功 ID:" + LoginManager.instance.AccountID, () =>
                                                    {
                                                        ObscuredPrefs.SetByteArray("save_data", localSaveData);

                                                        isOnProcessing = false;
                                                        UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                                                        StartLoad();
                                                    });
                                                }
                                                else
                                                {
                                                    Debug.Log("服务器存档较新");
                                                    Login.Instance.MessageBox("登录成功 ID:" + LoginManager.instance.AccountID, () =>
                                                    {
                                                        ObscuredPrefs.SetByteArray("save_data", remoteSave);

                                                        isOnProcessing = false;
                                                        UpdateSaveAccountIdAndProfileToken(LoginManager.instance.AccountID);
                                                        StartLoad();
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                Debug.Log("处理存档失败");
                                // Reached when the downloaded remote save fails to parse, reported
                                // as CODE 3.
                                Login.Instance.MessageBox("处理存档失败，CODE 3", () =>
                                {
                                    loginDone = false;
                                    isOnProcessing = false;

                                    Login.Instance.SetLoginButtonState(true);//登陆按钮
                                });
                                return;
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("下载存档失败");
                        // Shown on a download error. No prefs change, so the flow can be retried
                        // from the login button.
                        Login.Instance.MessageBox("下载远程存档失败，请重试 " + downloadError, () =>
                        {
                            loginDone = false;
                            isOnProcessing = false;

                            Login.Instance.SetLoginButtonState(true);//登陆按钮
                        });
                    }
                }
                );
            }
        }
        else
        {
            Log("拉取存档失败:" + info);
            // This error code logs the session out before the retry dialog, so the next attempt
            // starts a fresh login.
            if (info == ReturnCode.ER_ValidateTimeError.ToString())
            {
                LoginManager.instance.Logout(true);
                Debug.Log("validateTimeError 退出登录");
            }

            Login.Instance.MessageBox("获取存档失败，请重试", () =>
            {
                isOnProcessing = false;

                Login.Instance.SetLoginButtonState(true);//登陆按钮
            });
        }
    }

    /// <summary>
    /// 华为渠道恢复存档时增加钻石
    /// </summary>
    private byte[] fixHuaweSaveUpgrade(byte[] savedata, int count)
    {
        // Only the HuaWei subchannel alters the bytes; other channels get the input array back
        // unchanged.
        if (GameChannelMgr.SharedInstance.CurrentSubChannelID == SUBCHANNELS.HuaWei.ToString())
        {
            // Any exception while parsing, adding gems or re-serialising returns the original
            // bytes, so a restore still goes ahead without the bonus.
            try
            {
                SaveVerify sv = new SaveVerify(savedata);
                sv.AddGem(count);
                return sv.ApplySave();
            }
            catch (System.Exception ex)
            {
                Debug.Log("add gem error:" + ex.Message);
            }
            return savedata;
        }
        else
        {
            Debug.Log("not huawei");
            return savedata;
        }

    }



    void StartLoad()
    {
        // Invoke looks up DoLoading by name, so renaming that method breaks loading silently. The
        // 0.2-second delay also lets callers clear their flags before loading begins.
        Invoke("DoLoading", 0.2f);
    }

    void DoLoading()
    {
        // A PlayerPrefs flag stored as the string "true" or "false" makes the Tencent notice
        // appear once per install.
        string notifiedTencent = PlayerPrefs.GetString("CHANNEL_TENCENT_NOTIFIED", "false");
        Debug.Log("start load");

        // Reads the subchannel from GameChannel.SubChannel, while the rest of this class reads
        // GameChannelMgr.SharedInstance.CurrentSubChannelID.
        if(SUBCHANNELS.Tencent.ToString() == GameChannel.SubChannel && notifiedTencent == "false")
        {
            Login.Instance.MessageBox("注意，本游戏为单机游戏，数据无法同步到其他设备。卸载游戏会导致数据丢失。", () =>
            {
                PlayerPrefs.SetString("CHANNEL_TENCENT_NOTIFIED", "true");
                // On the Tencent path, loginDone and loading wait until the notice is dismissed.
                loginDone = true;
                Login.Instance.startLoad();
            });
        }
        else
        {
            loginDone = true;
            Login.Instance.startLoad();
        }

    }

    /// <summary>
    /// The body is empty, so every Log call discards its message, but its argument is still built.
    /// </summary>
    private void Log(object info)
    {
    }

    /// <summary>
    /// Static and shared across the flow. Init and guest login write it; GetThirdpartUserId and
    /// OnLoginCallback read it. ResetLogin leaves it unchanged.
    /// </summary>
    public static bool isForceLoginPlatform = false;
}
