/*
 * Runs the doctor training screen across three tabs. "11-21" carries a doctor id as Type; the
 * doctor is looked up and refreshed, and showTrainingList fills a Loader with one item per
 * TRAINING_LIST entry. Clicking an unlocked item stores it in m_trainingVO and sends "09-02" with
 * the training as body and the doctor id as Type, after a confirmation when it costs gems. "10-05"
 * then plays the result: a two-second progress bar, the result tab filled from the bridge proxy,
 * and onShowingResult revealing it step by step until the confirm button, which calls onReturn, is
 * enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class TrainingMediator : BaseMediator
{
	public const string TAB_CHOOSE_TRAIN = "TabChooseTraining";
	public const string TAB_TRAINING = "TabTraining";
	public const string TAB_TRAINING_RESULT = "TabTrainingResult";
	
	/// <summary>
	/// Id received as the Type of "11-21". It is the key m_doctorVO was looked up by and the Type
	/// sent with "09-02".
	/// </summary>
	protected string m_aimDoctor;
	protected DoctorVO m_doctorVO;
	/// <summary>
	/// Set only by a click in onSetTrain. refreshTrainingResult reads its m_trainingString, so
	/// "10-05" needs a training chosen on this screen beforehand.
	/// </summary>
	protected TrainingVO m_trainingVO;

	public TrainingMediator(GameObject viewComponent) :  base("TrainingUI", viewComponent)
	{
		m_viewObject = viewComponent;
	}
	
	public override IList<string> ListNotificationInterests()
	{
		return new List<string>{	"11-21"
			, "10-05"};
	}	
	
	public override void HandleNotification(INotification notification)
	{
		switch(notification.Name)
		{
		case "11-21":
            SendNotification("25-02", "training");

			m_aimDoctor = notification.Type;
			m_doctorVO = m_pxDoctor.GetDoctorById(m_aimDoctor);
			if(m_doctorVO != null)
			{
				// Recomputes the doctor's values before the list is shown; onShowingResult does
				// this again after training.
				m_doctorVO.CheckDoctorProperty();
			}
			showUI(true);
			showTrainingList();
			break;
		case "10-05":
			if(m_isShow)
			{
				refreshTrainingResult();
			}
			break;
		default:
			break;
		}
	}

	public override void OnRegister()
	{
		initUI(false);
		initProxy("proxy_doctor"
			, "proxy_profile");
	}
	
	protected void onReturn()
	{
		// New-training flags are cleared before leaving, so IsNewTraining badges are off next
		// time.
		m_pxDoctor.CleanNewTrainFlag();
        returnUI("11-22", true);
	}
	
	protected void refreshTrainingResult()
	{
		m_ui.ShowTab(TAB_TRAINING);
		BaseContainer ui = m_ui.GetPanel(TAB_TRAINING);
		// m_trainingString is a format string that takes the doctor's display name as argument 0.
		ui.GetWidget("txtTrainingTitle").SetValue(string.Format((string)m_trainingVO.m_trainingString
			, m_doctorVO.GetDisplayName()));
		ui.GetWidget<Transform>("Doctor").GetComponent<Doctor>().SetAvatar(m_doctorVO);

		AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Heal4"), 0.5f);
		
		// The bar is reset to 0 and tweened to 1 over 2 seconds. The whole result tab is filled in
		// its onFinished callback, which is cleared first so only this callback runs.
		ui.GetWidget("progressTraining").SetProgress(0.0f);
		// Hidden before the bar runs so an earlier big-success icon is not visible; it is
		// re-enabled only when TRANING_BIG_SUCCESS is set.
		m_ui.GetWidget("iconBigSuccess").SetEnable(false);
		TweenProgressBar tpb = TweenProgressBar.Begin(ui.GetWidget<Transform>("progressTraining").gameObject
            , 2.0f, 1.0f);
		tpb.from = 0.0f;
		tpb.onFinished.Clear();
		tpb.onFinished.Add(new EventDelegate(()=>{
            AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Bell3"), 0.5f);
            m_ui.ShowTab(TAB_TRAINING_RESULT);
            
            // jump big success
            if(m_pxBridge.TRANING_BIG_SUCCESS){
            	m_ui.GetWidget("iconBigSuccess").SetEnable(true);
            	TweenScaleEx ts = TweenScaleEx.Begin(m_ui.GetWidget<Transform>("iconBigSuccess").gameObject
            		, 0.25f
            		, new Vector3(2.3f, 2.3f, 1.0f)
            		, new Vector3(1.7f, 1.7f, 1.0f)
            		, 0.5f);
            	ts.from = new Vector3(0.1f, 0.1f, 1.0f);
            }
            
            m_ui.GetWidget("txtTrainingResultTitle").SetValue(string.Format(Localization.Get(
                "text_115"), m_doctorVO.GetDisplayName()));
			m_ui.GetWidget("txtDoctorTalk").SetValue(m_pxBridge.TRAINING_TEXT);
			// Zero and positive increments get a "+" prefix, and negatives keep their own minus
			// sign. So 0 shows "+0" and -3 shows "-3".
			m_ui.GetWidget("txtPopularInc").SetValue((m_pxBridge.POPULARITY_INC >= 0 ? "+" : string.Empty) 
				+ m_pxBridge.POPULARITY_INC);
			m_ui.GetWidget("txtIntellectInc").SetValue((m_pxBridge.INTELLECT_INC >= 0 ? "+" : string.Empty) 
				+ m_pxBridge.INTELLECT_INC);
			m_ui.GetWidget("txtStrengthInc").SetValue((m_pxBridge.STRENGTH_INC >= 0 ? "+" : string.Empty) 
				+ m_pxBridge.STRENGTH_INC);
			
			// Bonus labels appear only for strictly positive increments. They start at alpha 0,
			// and onShowingResult fades in those still active.
			if(m_pxBridge.POPULARITY_INC > 0)
			{
				m_ui.GetWidget("txtAddCoin").SetEnable(true);
				// POPULARITY_INC * 0.05 * 100, rounded, is 5 per point: an increase of 4 shows
				// "+20/100人".
				m_ui.GetWidget("txtAddCoin").SetValue(Localization.Get("text_305") + "+" + Mathf.RoundToInt(m_pxBridge.POPULARITY_INC * 0.05f *100).ToString() + "/100人");
				m_ui.GetWidget<UILabel>("txtAddCoin").alpha = 0;
			}
			else
			{
				m_ui.GetWidget("txtAddCoin").SetEnable(false);
			}
			
			if(m_pxBridge.INTELLECT_INC > 0)
			{
				m_ui.GetWidget("txtAddButter").SetEnable(true);
				// INTELLECT_INC * 0.005 * 1000 is also 5 per point: an increase of 3 shows
				// "+15/1000人".
				m_ui.GetWidget("txtAddButter").SetValue(Localization.Get("text_307") +  "+" + Mathf.RoundToInt(m_pxBridge.INTELLECT_INC * 0.005f *1000).ToString() + "/1000人");
				m_ui.GetWidget<UILabel>("txtAddButter").alpha = 0;
			}
			else
			{
				m_ui.GetWidget("txtAddButter").SetEnable(false);
			}
			
			if(m_pxBridge.STRENGTH_INC > 0)
			{
				m_ui.GetWidget("txtAddWorkTime").SetEnable(true);
				m_ui.GetWidget("txtAddWorkTime").SetValue(Localization.Get("leo_009") +  "+" + m_pxBridge.STRENGTH_INC.ToString() + "%");
				m_ui.GetWidget<UILabel>("txtAddWorkTime").alpha = 0;
			}
			else
			{
				m_ui.GetWidget("txtAddWorkTime").SetEnable(false);
			}
			
			int cooldownHours, cooldownMinutes;
			// The doctor's training cooldown, in seconds, is split into hours and minutes, and the
			// resulting text fills the second argument of text_116.
			GameUtils.SecondToTimeFormat(m_pxDoctor.GetTrainingCooldown(m_doctorVO.m_id), out cooldownHours, out cooldownMinutes);
            string cooldownString = GameUtils.GetTimeString(0.0f, cooldownMinutes, cooldownHours, 0);
			m_ui.GetWidget("txtHint").SetValue(string.Format(Localization.Get("text_116")
				, m_doctorVO.GetDisplayName()
				, cooldownString));
			
			m_ui.GetWidget<Transform>("FinalDoctor").GetComponent<Doctor>().SetAvatar(m_doctorVO);
			m_ui.GetWidget("btnConfirm").SetButtonCallback(onReturn);
            // Confirm stays disabled until onShowingResult ends, so the screen cannot be left
            // mid-animation.
            m_ui.GetWidget("btnConfirm").SetButtonEnable(false);

            // These texts are hidden here and revealed one by one by onShowingResult.
            m_ui.GetWidget("txtDoctorTalk").SetEnable(false);
            m_ui.GetWidget("txtPopularInc").SetEnable(false);
            m_ui.GetWidget("txtIntellectInc").SetEnable(false);
            m_ui.GetWidget("txtStrengthInc").SetEnable(false);
            m_ui.GetWidget("txtHint").SetEnable(false);
			
			// success effect paras is different with trainning fail!
			if(!m_pxBridge.TRANING_FAIL)
			{
				// A pooled effect is parented to FinalDoctor and reset to its local origin with
				// identity rotation and unit scale. This makes it line up with the avatar whatever
				// transform the pooled object had before.
				GameObject successEffect = ObjectPool.SharedInstance.CreateGO(
                    "Prefabs/Effect/TrainingSuccessEffect", "GameUI");
				successEffect.transform.parent = m_ui.GetWidget<Transform>("FinalDoctor");
				successEffect.transform.localRotation = Quaternion.identity;
				successEffect.transform.localPosition = Vector3.zero;
				successEffect.transform.localScale = Vector3.one;
			}
			else{
				GameObject failEffect = ObjectPool.SharedInstance.CreateGO(
                    "Prefabs/Effect/TrainingFailEffect", "GameUI");
				failEffect.transform.parent = m_ui.GetWidget<Transform>("FinalDoctor");
				failEffect.transform.localRotation = Quaternion.identity;
				failEffect.transform.localPosition = Vector3.zero;
				failEffect.transform.localScale = Vector3.one;
			}
			
			startCoroutine(onShowingResult());
		}));
	}
	
	protected void showTrainingList()
	{
		m_ui.ShowTab(TAB_CHOOSE_TRAIN);
		m_ui.GetWidget("txtChooseTraining").SetValue(m_doctorVO.GetDisplayName());
        m_ui.GetWidget("btnCancel").SetButtonCallback(onReturn);
		
		List<TrainingVO> ltv = m_pxDoctor.TRAINING_LIST;
		m_ui.GetWidget<Loader>("Container").Load(ltv.Count, 
			onSetTrain);	
	}
	
	/// <summary>
	/// Called by the Loader for each row. A locked training gets no new click handler and no NEW
	/// badge.
	/// </summary>
	protected void onSetTrain(GameObject go, int index)
	{
		ItemTrainType trainItem = go.GetComponent<ItemTrainType>();
		TrainingVO tv = m_pxDoctor.TRAINING_LIST[index];
		
		if(m_pxDoctor.IsTrainingUnlock(tv.m_id))
		{
			trainItem.SetTraining(tv);
			UIButton ubtn = go.GetComponent<UIButton>();
			// Clearing keeps one handler per reused row. The lambda captures this row's tv, while
			// the confirmation callback reads m_trainingVO at the moment the player confirms.
			ubtn.onClick.Clear();
			ubtn.onClick.Add(new EventDelegate(()=> {
				m_trainingVO = tv;
				// Paid trainings ask for confirmation with the gem price. The second callback is
				// empty, so declining sends nothing.
				if(tv.m_costGem > 0){
                    Price price = new Price(tv.m_costGem, Price.PriceType.GEM);

                    SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"),
                        string.Format(Localization.Get("leo_263"), price.ToString()),
                        () => {
                            SendNotification("09-02", m_trainingVO, m_aimDoctor);
                        },
                        () => {
                        }, false)
                    .SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
				}
				else{
					SendNotification("09-02", m_trainingVO, m_aimDoctor);
				}
			}));
			
			trainItem.SetNew(m_pxDoctor.IsNewTraining(tv.m_id));
            // Toggling the object off and on makes Unity run its OnDisable and OnEnable handlers
            // again after the new content is set.
            go.SetActive(false);
            go.SetActive(true);
		}
		else
		{
			trainItem.SetAsLocked();
			trainItem.SetNew(false);
		}
	}
	
	/// <summary>
	/// From start to the enabled confirm button it waits 4.6 s in all: four 0.75 s steps, then 0.2
	/// s, 0.2 s, 1.0 s and 0.2 s.
	/// </summary>
	protected IEnumerator onShowingResult()
	{
		float sleepTime = 0.75f;
		m_ui.GetWidget("txtDoctorTalk").SetEnable(true);
		yield return new WaitForSeconds(sleepTime);

		
		Transform trans = m_ui.GetWidget<Transform>("txtPopularInc");
		trans.gameObject.SetActive(true);
		// Each stat label is tweened between a point 30 units higher and its resting
		// localPosition. Its bonus label fades in only if refreshTrainingResult left it enabled.
		TweenPositionEx tpeMove = TweenPositionEx.Begin(trans.gameObject
			, 0.25f
			, trans.localPosition + new Vector3(0.0f, 30.0f, 0.0f)
			, trans.localPosition
			, 0.5f);

		Transform txtAddCoin = m_ui.GetWidget<Transform>("txtAddCoin");
		if(txtAddCoin.gameObject.activeInHierarchy)
		{
			TweenAlpha.Begin(txtAddCoin.gameObject, 0.25f, 1.0f);
		}
		yield return new WaitForSeconds(sleepTime);
		
		trans = m_ui.GetWidget<Transform>("txtIntellectInc");
		trans.gameObject.SetActive(true);
		tpeMove = TweenPositionEx.Begin(trans.gameObject
			, 0.25f
			, trans.localPosition + new Vector3(0.0f, 30.0f, 0.0f)
			, trans.localPosition
			, 0.5f);

		Transform txtAddButter = m_ui.GetWidget<Transform>("txtAddButter");
		if(txtAddButter.gameObject.activeInHierarchy)
		{
			TweenAlpha.Begin(txtAddButter.gameObject, 0.25f, 1.0f);
		}
		yield return new WaitForSeconds(sleepTime);
		
		trans = m_ui.GetWidget<Transform>("txtStrengthInc");
		trans.gameObject.SetActive(true);
		tpeMove = TweenPositionEx.Begin(trans.gameObject
			, 0.25f
			, trans.localPosition + new Vector3(0.0f, 30.0f, 0.0f)
			, trans.localPosition
			, 0.5f);
		
		Transform txtAddWorkTime = m_ui.GetWidget<Transform>("txtAddWorkTime");
		if(txtAddWorkTime.gameObject.activeInHierarchy)
		{
			TweenAlpha.Begin(txtAddWorkTime.gameObject, 0.25f, 1.0f);
		}
		yield return new WaitForSeconds(sleepTime);
		
		// Refreshes the doctor after training. The stat labels, which showed the increments, are
		// then tweened to the new popular, intellect and strength totals.
		m_doctorVO.CheckDoctorProperty();
		
		trans = m_ui.GetWidget<Transform>("txtPopularInc");
		TweenNumberLabel.Begin(trans.gameObject, 0.35f, m_doctorVO.m_popular);
		yield return new WaitForSeconds(0.2f);
		
		trans = m_ui.GetWidget<Transform>("txtIntellectInc");
		TweenNumberLabel.Begin(trans.gameObject, 0.35f, m_doctorVO.m_intellect);
		yield return new WaitForSeconds(0.2f);
		
		trans = m_ui.GetWidget<Transform>("txtStrengthInc");
		TweenNumberLabel.Begin(trans.gameObject, 0.35f, m_doctorVO.m_strength);
		yield return new WaitForSeconds(1.0f);
		
		m_ui.GetWidget("txtHint").SetEnable(true);
		UILabel hint = m_ui.GetWidget<UILabel>("txtHint");
		hint.alpha = 0;
		TweenAlpha.Begin(hint.gameObject, 0.25f, 1.0f);
		yield return new WaitForSeconds(0.2f);
		m_ui.GetWidget("btnConfirm").SetButtonEnable(true);
	}
}
