/*
 * Manages the health bar of a target that the player hits repeatedly. RandomHp picks one of three
 * maximum/regeneration pairs and fills the bar. Each onClusuHit deals random damage through SubHp,
 * and the first hit starts the AddHp coroutine, which regenerates health every addHpTime seconds.
 * RefreshHp keeps the label and slider in step. When health reaches zero, regeneration stops, the
 * end animation plays, and onClusuDead is scheduled after a delay.
 */
using UnityEngine;
using System.Collections;

public class ClusuBlood : MonoBehaviour {

	public UISlider m_slider;
	public UILabel  m_lable;
	
	private int  m_maxHP;
	private int  	addHp;
	private int  	m_currentHp;

	private float addHpTime = .1f;
	
	private Animator  mAnimator;
	private bool  	  bAddHPStarted;
	
	private float 	  bigHurtProbability = 0.25f;
	private int 	  bigHurtNum  = 150;
	private int 	  normalHurtNum = 50;
	
	private int  	  m_lastSetHp = -1;

	public int RandomHp()
	{
		// The int overload excludes 3, so only cases 0 to 2 occur. Case 0 regenerates 24 points
		// per 0.1 s tick, which is 240 per second.
		switch(Random.Range(0 , 3))
		{
		case 0:
			m_maxHP = 3000;
			addHp = 24;
			break;
		case 1:
			m_maxHP = 3500;
			addHp = 30;
			break;
		case 2:
			m_maxHP = 4000;
			addHp = 36;
			break;
		default:
			break;
		}
		m_currentHp			= m_maxHP;
		m_lastSetHp			= m_maxHP;
		RefreshHp();

		return m_maxHP;
	}

	public bool SubHp()
	{
		// Regeneration starts on the first hit, not when health is set, and it is started only
		// once.
		if(!bAddHPStarted)
		{
			StartCoroutine("AddHp");
			bAddHPStarted = true;
		}

		GestureMgr.Instance.SetMapGestureEnable(false);

		// 25% of hits take 150 points and the rest take 50. The notification carries which kind
		// occurred.
		if(Random.value <= bigHurtProbability)
		{
			m_currentHp -= bigHurtNum;
			GameFacade.Instance.SendNotification("06-26" , null , "true");
		}
		else
		{
			m_currentHp -= normalHurtNum;
			GameFacade.Instance.SendNotification("06-26" , null , "false");
		}

		// The int range excludes 5, so one of Blow1 to Blow4 is played.
		AudioClip blowClip = ResourceCache.Load<AudioClip>("Sounds/Blow" + Random.Range(1 , 5));
		AudioMgr.SharedInstance.PlaySound(blowClip, 0.5f , 1.0F);
		RefreshHp();

		if(m_currentHp <= 0)
		{
			m_currentHp = 0;
			m_slider.value = 0;
			RefreshHp();
			StopCoroutine("AddHp");

			return true;
		}
		return false;
	}

	void RefreshHp()
	{
		// -1 means no earlier value exists, so the first refresh compares the current value with
		// itself.
		if(m_lastSetHp == -1)
		{
			m_lastSetHp = m_currentHp;
		}
		TweenNumberLabel.Begin(m_lable.gameObject, addHpTime, m_currentHp).formater = "{0} / " + m_maxHP.ToString();
        // Damage and a full bar snap the slider at once. Regeneration is tweened over one tick, so
        // the bar refills smoothly.
        if(m_currentHp == m_maxHP || m_currentHp < m_lastSetHp)
        {
			m_slider.value = (float)m_currentHp / m_maxHP;
        }
        else
        {
			TweenProgress.Begin(m_slider.gameObject, addHpTime, (float)m_currentHp/m_maxHP);
        }
		m_lastSetHp = m_currentHp;
	}

	IEnumerator AddHp()
	{
		while(true)
		{
			yield return new WaitForSeconds(addHpTime);
			if(m_currentHp <= m_maxHP)
			{
				m_currentHp += addHp;
				if(m_currentHp > m_maxHP)
				{
					m_currentHp = m_maxHP;
					
					mAnimator.SetBool("Return" , false);
				}
				RefreshHp();
			}

			// The slider is hidden whenever health is full.
			m_slider.gameObject.SetActive(m_currentHp != m_maxHP);
		}
	}

	public void onClusuHit() 
	{
		// Hits after defeat are ignored, so the defeat sequence runs only once.
		if(0 >= m_currentHp)
		{
			return;
		}

		mAnimator.Play("Clusu_fighting");

		if(!SubHp())
		{
			mAnimator.SetBool("End" , false);
		}
		else
		{
			mAnimator.SetBool("End",true);

			mAnimator.Play("Clusu_end");

			GameFacade.Instance.SendNotification("01-07", new DelayActionInfo(onClusuDead , 4.1f));
		}
	}

	public void onClusuDead()
	{
		GameFacade.Instance.SendNotification("33-21");
	}

	void Start () 
	{
		mAnimator = GetComponent<Animator>();
	}

}
