/*
 * Now and then pops either an emoji sprite or a localized talk bubble above a node, using pooled
 * prefab instances that follow the node for about 2.8 seconds and then go back to the pool. Update
 * counts time toward a random limit and calls PopEmoji. PopEmoji and PopEmojibyIndex check their
 * guards and start the StartPop coroutine, which keeps ALLOW_POP false while it runs, so new pops
 * are refused. A linked otherPopEmoji gets a huge timer limit and is popped from this one with the
 * same talk index. The static m_talkBaseOrder is shared by every instance to layer the bubbles.
 */
using UnityEngine;
using System.Collections;

public class StaticItemPopEmoji : MonoBehaviour 
{
    public Transform m_popNode;
    public float m_autoPopTimeMax = 30.0f;
    public Renderer m_baseRenderer;
    public Sprite[] m_emojis;
    public string[] m_talks;
    public bool m_allowVoise;
    public string[] m_voises;
    public bool InEastworld;
    public int EmojiTalkAllow;
    public StaticItemPopEmoji otherPopEmoji;

    /// <summary>
    /// Seconds counted since the last pop attempt; TIME_MAX is the current random limit for that
    /// count.
    /// </summary>
    private float RefreshTime {get;set;}
    private float TIME_MAX { get; set; }

    public bool ALLOW_POP { get; set; }

    RandomCardStack m_cardStack;

    GameObject goEmoji;

    int m_gameUILayer;

    void Awake()
    {
        ALLOW_POP = true;
        RefreshTime = 0.0f;

        m_gameUILayer = LayerMask.NameToLayer("GameUI");

        // Values run from 0 to emojis plus talks minus one. Values below m_emojis.Length pick an
        // emoji and the rest pick a talk; for example, 4 emojis and 6 talks give 0 to 9, where 7
        // means talk 3.
        m_cardStack = new RandomCardStack(
            m_emojis.Length + m_talks.Length-1, 3);
        ResetTimeMax();

        // The partner's limit becomes so large that its own timer practically never fires; it pops
        // when this component calls PopEmojibyIndex.
        if (otherPopEmoji != null)
            otherPopEmoji.m_autoPopTimeMax = 10000000;
    }

    void Start () 
    {	
	}

    /// <summary>
    /// Returns any live pooled object and reopens popping, so a pop cut short by disabling does not
    /// block later ones.
    /// </summary>
    void OnDisable()
    {
        if (goEmoji != null)
        {
            ObjectPool.SharedInstance.DestroyGO(goEmoji);
            goEmoji = null;
            ALLOW_POP = true;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (!gameObject.activeInHierarchy) return;

        // A limit of zero or less turns off automatic popping, but direct calls still work.
        if( m_autoPopTimeMax > 0.0f )
        {
	        if (!InEastworld && gameObject.layer != m_gameUILayer)
	        {
		        RefreshTime += Time.deltaTime;
		        if( RefreshTime >= TIME_MAX )
		        {
			        PopEmoji();
			        ResetTimeMax();
		        }
	        }
	        else
	        {
		        RefreshTime += Time.deltaTime;
		        if (RefreshTime >= TIME_MAX)
		        {
			        PopEmoji();
			        ResetTimeMax();
		        }
	        }
        }
	}

    private void ResetTimeMax()
    {
        // For example, a limit of 30 gives a wait between 3 and 30 seconds.
        TIME_MAX = Random.Range(m_autoPopTimeMax * 0.1f, m_autoPopTimeMax);
    }
    
    public void PopEmojibyIndex(int type)
    {
        if (!ALLOW_POP)
        {
            return;
        }

        if (gameObject.layer == m_gameUILayer && !InEastworld)
        {
            return;
        }

        // The timer is reset before the visibility check, so a pop skipped because the renderer is
        // off screen still restarts the wait.
        RefreshTime = 0.0f;
        if (m_baseRenderer != null && !m_baseRenderer.isVisible)
        {
            return;
        }

        // The index is used only when the draw lands on a talk; an emoji draw ignores it.
        StartCoroutine("StartPop", type);
    }

    public void PopEmoji()
    {
		if (!ALLOW_POP)
		{
			return;
		}

		if (gameObject.layer == m_gameUILayer && !InEastworld)
		{
			return;
		}

		RefreshTime = 0.0f;
		if (m_baseRenderer != null && !m_baseRenderer.isVisible)
		{
			return;
		}

		StartCoroutine("StartPop", -1);
	}

    IEnumerator StartPop(int type)
    {
        ALLOW_POP = false;

		AudioMgr.SharedInstance.PlayButtonPopTalkSE();

        goEmoji = null;
        int randIndex = m_cardStack.NextValue;
        
        if (randIndex < m_emojis.Length)
        {
            var sprite = m_emojis[randIndex];

            if (!InEastworld)
            {
                goEmoji = ObjectPool.SharedInstance.CreateGO(
                    "Prefabs/Emoji/Emoji", "Hospital", null);
            }
            else
            {
                goEmoji = ObjectPool.SharedInstance.CreateGO(
                    "Prefabs/Emoji/Emoji", "GameUI", null);
            }
            goEmoji.transform.parent = this.transform.parent;
            goEmoji.transform.position = m_popNode.position +
                new Vector3(0.0f, 0.0f, Random.Range(-5.0f, 0.0f));
            goEmoji.transform.localScale = Vector3.one;
            goEmoji.transform.localRotation = Quaternion.identity;

            goEmoji.transform.Find("pop/emoji").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
            goEmoji.GetComponent<Animator>().Play("ShowOnce");

            float time = 0;
            // Keeps the emoji on the pop node every frame for about 2.83 seconds, and ends early
            // if the node becomes inactive.
            while (time < 2.8333333f)
            {
                yield return null;
                time += Time.deltaTime; 
                goEmoji.transform.position = m_popNode.position;
                
                if (!m_popNode.gameObject.activeInHierarchy)
                {
                    break;
                }
            }
            
            ObjectPool.SharedInstance.DestroyGO(goEmoji);
        }
        else
        {
            var index = randIndex - m_emojis.Length;
            // An explicit index from PopEmojibyIndex overrides the drawn one, so a partner shows
            // the same talk. m_voises needs an entry at every index used here.
            if(type != -1)
            {
                index = type;
            }

            if (otherPopEmoji != null)
            {
                otherPopEmoji.PopEmojibyIndex(index);
            }

            var talk = m_talks[index];
            // 0, 1 and -1 select the EmojiTalk, EmojiTalk_Right and EmojiTalk_Left prefabs.
            if (EmojiTalkAllow == 0)
            {
                goEmoji = ObjectPool.SharedInstance.CreateGO(
                        "Prefabs/Emoji/EmojiTalk", "Hospital",
                    null);
            }
            else if (EmojiTalkAllow == 1)
            {
                goEmoji = ObjectPool.SharedInstance.CreateGO(
                        "Prefabs/Emoji/EmojiTalk_Right", "Hospital",
                    null);
            }
			else if(EmojiTalkAllow == -1)
			{
				goEmoji = ObjectPool.SharedInstance.CreateGO(
						"Prefabs/Emoji/EmojiTalk_Left", "Hospital",
					null);
			}
			
            // Moves the whole bubble hierarchy onto the parent's layer, recursively through
            // SetLayer.
            if (goEmoji.transform.gameObject.layer != this.transform.parent.gameObject.layer)
            {
                SetLayer(goEmoji.transform, this.transform.parent.gameObject.layer);
            }
            goEmoji.transform.parent = this.transform.parent;
			goEmoji.transform.position = m_popNode.position;
            goEmoji.transform.localScale = Vector3.one;
            goEmoji.transform.localRotation = Quaternion.identity;

            // Each new bubble, from any instance, gets a base 3 higher than the one before, so it
            // draws above older bubbles. Past 45 the base wraps: 45 becomes 48 and then 0.
            m_talkBaseOrder += 3;
            if (m_talkBaseOrder > 45)
            {
                m_talkBaseOrder = 0;
            }
            
            int baseOrder = m_talkBaseOrder;

			var label = goEmoji.transform.FindChild("pop/txtLabel").GetComponent<UILabel>();
			label.text = Localization.Get(talk);
            // arrow2 baseOrder+99, bg baseOrder+100, arrow baseOrder+101, txt baseOrder+102
			label.depth = baseOrder + 102;
            goEmoji.transform.FindChild("pop/background/arrow_bottom").GetComponent<UIWidget>().depth 
                = baseOrder + 101;
            goEmoji.transform.FindChild("pop/background/board_bottom").GetComponent<UIWidget>().depth 
                = baseOrder + 100;

            Transform talk_sprite2 = goEmoji.transform.FindChild("pop/background/arrow_bottom2");

            if (talk_sprite2 != null)
            {
                talk_sprite2.GetComponent<UIWidget>().depth
                = baseOrder + 99; 
            }

            goEmoji.GetComponent<Animator>().Play("ShowOnce");
          
            float time = 0;
            
            if( !GameChannelMgr.SharedInstance.IsGreenSwitch &&
                m_allowVoise &&
                !string.IsNullOrEmpty(m_voises[index]) &&
                LocalizeMgr.SharedInstance.IsChinese )
            {
                var eastProxy = GameFacade.Instance.RetrieveProxy
                ("proxy_eastworld_mission") as EastWorldMissionProxy;

                // The voice is skipped only for an object named Nana while the east-world proxy
                // reports being in that world.
                if (!this.name.Equals("Nana") || !eastProxy.m_isInEastWorld)
                {
                    AudioMgr.SharedInstance.PlaySound(
                            ResourceCache.Load<AudioClip>(m_voises[index], true), 0.5f);
                }
            }

            while (time < 2.8333333f)
            {
                yield return null;
                time += Time.deltaTime;
                goEmoji.transform.position = m_popNode.position;
                
                if (!m_popNode.gameObject.activeInHierarchy)
                {
                    break;
                }
            }

            // One more frame passes before the bubble goes back to the pool.
            yield return null;
            ObjectPool.SharedInstance.DestroyGO(goEmoji);
        }
        
        goEmoji = null;
        ALLOW_POP = true;
    }

    /// <summary>
    /// Sets the layer on the given transform and, recursively, on every descendant.
    /// </summary>
    protected void SetLayer(Transform parent, int layerID)
    {
        parent.gameObject.layer = layerID;
        foreach(Transform t in parent)
        {
            SetLayer(t, layerID);
        }
    }
    static int m_talkBaseOrder = 0;
}
