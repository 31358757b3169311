/*
 * Holds shared in-memory flags and handoff values that other proxies and UI code read and write by
 * retrieving "proxy_bridge" from the facade. OnRegister resets the UI, tutorial, counter and ad
 * flags and creates an empty log filter, so values set before registration are overwritten. In
 * AdProxy, for example, starting a video ad sets NOT_AD and an interstitial request clears it to
 * skip itself once, and IS_TODAY_FIRST_PLAY decides whether daily ad counters are reset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;


public class BridgeProxy : Proxy
{
    /// <summary>
    /// The new modifier hides the base NAME, and the value matches the name passed to the base
    /// constructor.
    /// </summary>
    public new const string NAME = "proxy_bridge";
    public BridgeProxy() : base("proxy_bridge")
    {
    }

	// UI核心摄像机
	public Camera UI_CAMERA {get;set;}

    // 是新手
    // 原来是判断上一天登录时间和当前时间隔天就是新手,
    // 现在逻辑稍微修改了下,如果上次登录时间相关隔天且显示过新手教程,则不是
    public bool IS_FIRST_PLAY { get; set; }

    // 今天是否第一次登录
    public bool IS_TODAY_FIRST_PLAY { get; set; }

	// 新手引导, 跟ProfileVO数据同步的
	public bool IN_TUTORIAL {get;set;}

	// 撸哥教程
	public bool IN_LAOGE { get; set; }

	// 医院布置完毕
	public bool HOSPITAL_CREATE_DONE {get;set;}

	#region _UI

	// 场上弹UI中
	public bool HAS_POPUP_UI { get; set; }

	// 雇佣医生成功
	public bool HIRE_DOCTOR_SUCCESS {get;set;}        

	// 创建的患者与医生
	public Patient CREATED_PATIENT {get; set;}
	/// <summary>
	/// These reference properties stay null until some code assigns them.
	/// </summary>
	public Doctor CREATED_DOCTOR {get;set;}

	#endregion

	// 掉落物品属性
	public int DROP_ITEM_TYPE {get;set;}
	/// <summary>
	/// The drop count is stored as a float, unlike the integer attribute bonuses below.
	/// </summary>
	public float DROP_ITEM_FLOAT_COUNT {get;set;}

	public string DROP_ITEM_SPRITE_NAME { get; set; }

	/// 医生的人气、智力、体力属性加成
	public int POPULARITY_INC {get;set;}
	public int INTELLECT_INC { get; set; }
	public int STRENGTH_INC {get;set;}

	public string TRAINING_TEXT { get; set; }
	public bool TRANING_FAIL { get; set; }
	public bool TRANING_BIG_SUCCESS { get; set; }

	//SOME UI 
	public bool SHOW_RECRUIT_TAB_FIRST { get; set; }

	/// 储存小怪冒泡
	public GameObject LAST_MAP_EFFECT { get; set; }

    /// 上一次睡眠时间
    public double LAST_SLEEP_TIME { get; set; }

    public string LAST_QR_TEXT { get; set; }

    /// <summary>
    /// OnRegister sets this to 0.
    /// </summary>
    public int RETURN_UI_COUNT { get; set; }

    //当前患者id
    public Patient CURRENT_PATIENT { get; set; }

    //LOG窗口过滤器内容
    public Dictionary<string, List<string>> LOG_FILTER { get; set; }

    //网络时间, 杜绝调时间作弊
    public DateTime NET_TIME { get; set; }

    //文本框输入回调
    public System.Action<string> ON_INPUT_DONE { get; set; }

    //不要重复弹窗
    public bool NOT_AD { get; set; }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void OnRegister()
    {
        // Properties not reset here, such as the camera, patients, drop values and NET_TIME, keep
        // their default values: null, zero, false or the default DateTime.
        HAS_POPUP_UI = false;
        IN_TUTORIAL = false;
        IN_LAOGE = false;
        HOSPITAL_CREATE_DONE = false;
        SHOW_RECRUIT_TAB_FIRST = false;
        HIRE_DOCTOR_SUCCESS = false;
        RETURN_UI_COUNT = 0;
        NOT_AD = false;

        // LOG_FILTER stays null until this runs, so reads before registration find no dictionary.
        LOG_FILTER = new Dictionary<string, List<string>>();
    }
}
