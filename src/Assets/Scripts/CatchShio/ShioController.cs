/*
 * Runs a timed climbing minigame in which the player taps to make Shio jump, either from the
 * ground or off a lantern that is within reach. Each frame, Update advances the countdown, moves
 * the active lanterns and recycles those that leave x ±400, and tints the ones in reach. It also
 * spawns lanterns on per-spawner timers from a fixed pool, integrates Shio's vertical motion under
 * gravity, and scrolls the background to keep Shio near mid-screen. The game completes when time
 * runs out or Shio rises above mTopFloor. A finishing coroutine then runs once and calls
 * GameComplete, which reports success only for the top-floor ending. OnEnable resets all state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShioController : MonoBehaviour 
{
    [UnityEngine.SerializeField]
	private float SHIO_SPEED = 400f;
    [UnityEngine.SerializeField]
    private float LANTERN_RADIO = 125f;
    [UnityEngine.SerializeField]
    private float GRAVITY = -300f;
    [UnityEngine.SerializeField]
    private float TIME_TO_TOP = 2f;
    [UnityEngine.SerializeField]
    private float TIME_FOR_GAME = 180f;

    [UnityEngine.HideInInspector]
    public GameObject mShio, mUIback;
    [UnityEngine.HideInInspector]
    public Animator mAnim;
    [UnityEngine.HideInInspector]
    public GameObject[] mLanterns;
    [UnityEngine.HideInInspector]
    public GameObject mTopFloor;
    [UnityEngine.HideInInspector]
    public UILabel mTimeCounter;
    [UnityEngine.HideInInspector]
    public GameObject mSoon;

	/// <summary>
	/// Maps each visible lantern to its velocity in units per second. A lantern is either here or
	/// in mUnusingLantrens, never both.
	/// </summary>
	private Dictionary<GameObject, Vector3> mActiveLanterns = new Dictionary<GameObject, Vector3>();
	/// <summary>
	/// Pool of hidden lanterns. CreateLantern takes from the end, and RemoveLantern appends back.
	/// </summary>
	private List<GameObject> mUnusingLantrens;

    private Vector3 mShioSpeed;

    /// <summary>
    /// Spawn interval per spawner. Update indexes burnPos and speedLantern with the same index, so
    /// those arrays must be at least this long.
    /// </summary>
    [UnityEngine.SerializeField]
    private float[] timeLantern;
    /// <summary>
    /// Optional initial delay per spawner. An entry that is missing or zero means the spawner
    /// starts counting at once.
    /// </summary>
    [UnityEngine.SerializeField]
    private float[] timeLanternDelay;
    [UnityEngine.SerializeField]
    private Vector3[] speedLantern;
    [UnityEngine.SerializeField]
    private Vector3[] burnPos;
	/// <summary>
	/// Time since each spawner's last spawn. It starts negative to apply the delay. For example,
	/// with an interval of 3 and a delay of 2, the counter starts at -2, the first lantern appears
	/// at 5 s, then every 3 s.
	/// </summary>
	private float[] lanternTimeElapse;
	/// <summary>
	/// Recomputed every Update, and true only if some active lantern is within LANTERN_RADIO this
	/// frame.
	/// </summary>
	private bool bLanternJumpEnable;

    private bool bOnGround = true;
    /// <summary>
    /// Counts down from jumpCDMax after each jump. It blocks new jumps until it reaches zero, and
    /// at half time it switches the attack pose back to the flying pose.
    /// </summary>
    private float jumpCD;
    private const float jumpCDMax = 0.5f;
    private bool bJumpAtk = false;
    private bool bOnTop = false;
    private float fTimeFinish = 0;
    private float fTimeGameElapse = 0;
    private bool bComplete = false;
    /// <summary>
    /// Ensures a finishing coroutine is started only once per game.
    /// </summary>
    private bool bCompleteEnm = false;

	/* ANIMATION */
	[ContextMenu("Walk")]
	public void Walk()
	{
		mAnim.Play("Shio_walk");
		mAnim.SetBool("Walk" , true);
		mAnim.SetInteger("Jump" , 0);
	}

	[ContextMenu("Idle")]
	public void Idle()
	{
		mAnim.Play("Shio_stand");
		mAnim.SetBool("Walk" , false);
		mAnim.SetInteger("Jump" , 0);
	}

	protected void Jump1()
	{
		mAnim.Play("Shio_fly");
		mAnim.SetInteger("Jump" , 1);
		bJumpAtk = false;
	}

	protected void Jump2()
	{
		mAnim.Play("Shio_atk");
		mAnim.SetInteger("Jump" , 2);
		bJumpAtk = true;
	}

	protected void JumpD()
	{
		mAnim.Play("Shio_fall");
		mAnim.SetInteger("Jump" , 3);
	}

	/* GAME */
	protected void ResetGames()
	{
        mSoon.SetActive(false);
		mShio.transform.localPosition = new Vector3(-38f , -300f);
		mUIback.transform.localPosition = Vector3.zero;

		fTimeFinish = 0;
		fTimeGameElapse = 0;

		bOnTop = false;
		bOnGround = true;
		bJumpAtk = false;
		jumpCD = 0;

		bComplete = false;
		bCompleteEnm = false;

        mActiveLanterns.Clear();
        // Every lantern starts hidden and in the pool, so nothing is active until a spawner fires.
        mUnusingLantrens = new List<GameObject>();
        for (int i = 0; i < mLanterns.Length; i++)
		{
			mUnusingLantrens.Add(mLanterns[i]);
			mLanterns[i].SetActive(false);
		}
		lanternTimeElapse = new float[timeLantern.Length];
		for (int i = 0; i < lanternTimeElapse.Length; i++)
		{
			if (i >= timeLanternDelay.Length || timeLanternDelay[i] == 0)
			{
                continue;
            }
			lanternTimeElapse[i] = -timeLanternDelay[i];
		}
    }
	/// <summary>
	/// The parameter shadows the field of the same name. Its value, true only from TopFinishEnm, is
	/// what the notifications carry.
	/// </summary>
	protected void GameComplete(bool bComplete)
	{
		AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/shio_complete"), 1.0f, 1.0f);
		fTimeGameElapse = 0;
		bOnTop = false;
		bOnGround = true;
		bJumpAtk = false;
        mSoon.SetActive(true);
        // The result notifications are wrapped in a DelayActionInfo with 2f and sent through
        // "01-07" instead of being sent directly.
        GameFacade.Instance.SendNotification("01-07", new DelayActionInfo(delegate ()
        {
            GameFacade.Instance.SendNotification("33-23", bComplete);
            if(bComplete)
            {
                GameFacade.Instance.SendNotification("32-15", new string[] { "202506" });
            }
        }, 2f));
	}
	
    void Update () 
	{
		// The timer keeps running after completion, but displayTime stops updating the label once
		// bComplete is set.
		fTimeGameElapse += Time.deltaTime;
		displayTime();
		if (fTimeGameElapse >= TIME_FOR_GAME)
		{
			bComplete = true;
		}


		bLanternJumpEnable = false;
		// Removals are gathered and applied after the loop, because removing from mActiveLanterns
		// while enumerating its Keys would throw.
		List<GameObject> removeLanterns = new List<GameObject>();
		foreach (GameObject lantern in mActiveLanterns.Keys)
		{
			// Only x and y are scaled by deltaTime. The z velocity is multiplied by zero, so
			// lanterns keep their z position.
			lantern.transform.localPosition = lantern.transform.localPosition + Vector3.Scale(mActiveLanterns[lantern], new Vector3(Time.deltaTime, Time.deltaTime));
			float transX = lantern.transform.localPosition.x;
			if (transX > 400 || transX < -400)
			{
				removeLanterns.Add(lantern);
			}
			if (IsLanternJumpEnable(lantern))
			{
				lantern.GetComponentInChildren<UITexture>().color = new Color(0.605f, 1.0f, 1.0f);
				bLanternJumpEnable = true;
			}
			else
			{
				lantern.GetComponentInChildren<UITexture>().color = Color.white;
			}
		}
		RemoveLantern(removeLanterns);

		for (int i = 0; i < lanternTimeElapse.Length; i++)
		{
			lanternTimeElapse[i] += Time.deltaTime;
			// When the pool is empty, CreateLantern returns null and this spawn is skipped, but
			// the counter still resets.
			if (lanternTimeElapse[i] >= timeLantern[i])
			{
				lanternTimeElapse[i] = 0;
				CreateLantern(burnPos[i], speedLantern[i]);
			}
		}
		
		// Uses simple Euler steps: position advances with the current speed, and gravity is added
		// afterwards. With speed 400 and gravity -300, Shio rises for about 1.33 s and climbs
		// about 400² / 600 ≈ 267 units.
		float newShioY = mShio.transform.localPosition.y + mShioSpeed.y * Time.deltaTime;
		// The vertical speed is zero on the ground, so all motion, landing and the top-floor check
		// happen only while airborne.
		if (!(bOnGround || bOnTop))
		{
			jumpCD -= Time.deltaTime;
			if (bJumpAtk && jumpCD <= (jumpCDMax/2))
			{
				Jump1();
			}
			// -300 is the ground line, the same y that ResetGames uses. Landing clamps to it and
			// stops all motion.
			if (newShioY <= -300)
			{
				newShioY = -300;
				bOnGround = true;
				mShioSpeed = Vector3.zero;
				AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/shio_footstep"), 1.0f, 1.0f);
				Idle();
			}
			// Airborne positions force x to 0, replacing the -38 set by ResetGames.
			mShio.transform.localPosition = new Vector3(0, newShioY);
			mShioSpeed += new Vector3(0, GRAVITY * Time.deltaTime, 0);
			if (mShioSpeed.y < 0)
			{
				JumpD();
			}
			if (newShioY > mTopFloor.transform.localPosition.y)
			{
				bOnTop = true;
				bComplete = true;
				AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/shio_footstep"), 1.0f, 1.0f);
				Idle();
			}
		}
		// Converts Shio's y into the coordinates of mUIback's parent, using the background's scale
		// and offset.
		float shioScreenY = newShioY * mUIback.transform.localScale.y + mUIback.transform.localPosition.y;
		if (!bOnTop)
		{
			if (shioScreenY > 150 || shioScreenY < -150)
			{
				float scrollDeadZone = 100;
				// Moves the background against Shio's screen offset, plus a lead based on vertical
				// speed. For example, with shioScreenY = 200 and speed 0, backMoveY = -300, so the
				// background scrolls down 300 units per second. Magnitudes under 100 are zeroed as
				// a dead zone.
				float backMoveY = -shioScreenY * 1.5f - mShioSpeed.y * 1.2f;
				if (backMoveY > -scrollDeadZone && backMoveY < scrollDeadZone)
				{
					backMoveY = 0;
				}
				mUIback.transform.localPosition += new Vector3(0, backMoveY * Time.deltaTime);
			}
			// Keeps the background from scrolling above its starting position.
			if (mUIback.transform.localPosition.y > 0)
			{
				mUIback.transform.localPosition = new Vector3(0, 0);
			}
		}

		// If time runs out mid-jump, neither flag is set, so no coroutine starts until Shio lands.
		// The ending then goes through GroundFinishEnm.
		if (bComplete && !bCompleteEnm)
		{
			if (bOnTop)
			{
				StartCoroutine(TopFinishEnm());
			}
			if (bOnGround)
			{
				StartCoroutine(GroundFinishEnm());
			}
		}
	}

	public void OnClicked()
	{
		BeginJump();
	}

	protected void displayTime()
	{
        if (bComplete)
        {
            return;
        }
		// FloorToInt rounds toward negative infinity. For example, -0.3 gives -1, which yields
		// minutes 0 and seconds -1, and the clamp below turns that into 0.
		float timeLeftF = TIME_FOR_GAME - fTimeGameElapse;
		int timeLeft = Mathf.FloorToInt(timeLeftF);
		int minutes = timeLeft / 60;
		int seconds = timeLeft - minutes * 60;

		if (seconds < 0)
		{
			seconds = 0;
		}

		// In the last 30 seconds, the label pulses red once per second. gb = |2·frac − 1| is 0
		// (pure red) at mid-second and 1 (white) at the whole second. For example, 12.25 s left
		// gives frac 0.25 and gb 0.5.
		if (minutes == 0 && seconds < 30)
		{
			mTimeCounter.applyGradient = false;

			float fraction = timeLeftF - timeLeft;
			float gb = Mathf.Abs(fraction * 2 - 1);
            mTimeCounter.color = new Color(1, gb, gb);
        }

        mTimeCounter.text = string.Format("{0}:{1:00}", minutes, seconds);
    }
	protected void BeginJump()
	{
        if (bComplete)
        {
            return;
        }
		if (jumpCD > 0)
		{
			return;
		}
		// A mid-air jump is allowed only when some lantern was in reach during the last Update.
		bool canJump = (bOnGround || bLanternJumpEnable);
		if (!canJump)
		{
			return;
		}

		if (bOnGround)
		{
			Jump1();
		}
		else
		{
			Jump2();
			// Random.Range with int bounds excludes the upper bound, so this picks one of hitfire
			// clips 1 to 3.
			int number = UnityEngine.Random.Range(1, 4);
			string path = string.Format("Sounds/shio_hitfire_0{0}", number);
			AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>(path), 0.5f, 1.0f);
		}
		jumpCD = jumpCDMax;
		bOnGround = false;

		// Every jump sets the upward speed to SHIO_SPEED, discarding any fall speed. A lantern
		// jump therefore always gives a full new arc.
		mShioSpeed = new Vector3(0, SHIO_SPEED, 0);
	}
	protected bool IsLanternJumpEnable(GameObject lantern)
	{
		float distance = Vector3.Distance(mShio.transform.localPosition, lantern.transform.localPosition);
		return distance <= LANTERN_RADIO;
    }
    private GameObject CreateLantern(Vector3 posStart, Vector3 vSpeed)
    {
        if (mUnusingLantrens.Count == 0)
        {
            return null;
        }
        GameObject gameObj = mUnusingLantrens[mUnusingLantrens.Count - 1];
        mUnusingLantrens.RemoveAt(mUnusingLantrens.Count - 1);
        gameObj.SetActive(true);
        gameObj.transform.localPosition = posStart;
        // Dictionary.Add throws on a duplicate key. Taking lanterns only from the pool keeps a
        // lantern from being added twice.
        mActiveLanterns.Add(gameObj, vSpeed);
        return gameObj;
    }
    private void RemoveLantern(List<GameObject> removeLanterns)
    {
        foreach (GameObject key in removeLanterns)
        {
            key.SetActive(false);
            if (mActiveLanterns.ContainsKey(key))
            {
                mActiveLanterns.Remove(key);
            }
            // The lantern is returned to the pool whether or not it was in the active map.
            mUnusingLantrens.Add(key);
        }
    }

    public IEnumerator TopFinishEnm()
    {
        bCompleteEnm = true;
        mShioSpeed = Vector3.zero;
        float fTimeFinish = 0f;
        int times = 25;
        // Runs 25 steps of 0.04 s. The lerp factor grows by 0.04 each step and reaches 1.0 on the
        // last one, so the background ends exactly at posTarget, which is -1.5 × the top floor's
        // position, moved 150 units down.
        for (int i = 0; i < times; i++)
        {
            fTimeFinish += 0.04f;
            yield return new WaitForSeconds(0.04f);
            Vector3 posTarget = Vector3.Scale(mTopFloor.transform.localPosition, new Vector3(-1.5f, -1.5f)) + new Vector3(0, -150f, 0);
            mUIback.transform.localPosition = Vector3.Lerp(mUIback.transform.localPosition, posTarget, fTimeFinish);
        }
        yield return new WaitForSeconds(0.1f);
        Jump1();
        // Launches Shio off screen, 35 units every 0.02 s for 50 steps, which is 1750 units in
        // about one second.
        for (int i = 0; i < 50; i++)
        {
            mShio.transform.localPosition = mShio.transform.localPosition + new Vector3(0, 35, 0);
            yield return new WaitForSeconds(0.02f);
        }
        GameComplete(true);
    }
    public IEnumerator GroundFinishEnm()
    {
        bCompleteEnm = true;
        mShioSpeed = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        GameComplete(false);
    }

    private void OnEnable()
    {
        ResetGames();
    }

}
