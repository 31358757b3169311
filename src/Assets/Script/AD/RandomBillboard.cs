/*
 * Picks a random billboard image for a set of sprite renderers each time the component is enabled,
 * and records which category the chosen image belongs to. InitBillBoard fills a common list and
 * per-language lists of resource paths, adding entries that depend on channel flags. DoRandom
 * merges the common list with the current language's list, may append video-ad entries once a
 * cooldown has passed, draws an index from a RandomCardStack and loads that sprite. SetType then
 * maps the loaded sprite's name to a BillboardType, which GetBillboardType returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomBillboard : MonoBehaviour {
	public SpriteRenderer[] m_renderers;
	RandomCardStack m_stack;

    /// <summary>
    /// Set by SetType after each DoRandom that finds candidates; it keeps its default value until
    /// the first sprite is shown.
    /// </summary>
    private BillboardType m_billboardType;
    

	/// <summary>
	/// Paths offered in every language; DoRandom appends the matching language list to a copy of
	/// this one.
	/// </summary>
	List<string> m_sprites = new List<string>();
	List<string> m_prcSprites = new List<string>();
    /// <summary>
    /// Video-ad entries, appended in DoRandom only when the cooldown and ad checks pass.
    /// </summary>
    List<string> m_otherAdSprites = new List<string>();
	List<string> m_rocSprites = new List<string>();
    List<string> m_jpSprites = new List<string>();
    List<string> m_krSprites = new List<string>();
    List<string> m_engSprites = new List<string>();
    List<string> m_frSprites = new List<string>();
    List<string> m_deSprites = new List<string>();
    List<string> m_ptbrSprites = new List<string>();
    List<string> m_esSprites = new List<string>();
    List<string> m_ruSprites = new List<string>();
    
	// Use this for initialization
	void Start () {
		InitBillBoard();
	}

	public void InitBillBoard()
	{
		m_sprites.Clear();
		m_prcSprites.Clear();
		m_rocSprites.Clear();
        m_otherAdSprites.Clear();
        m_jpSprites.Clear();
        m_krSprites.Clear();
        m_engSprites.Clear();
        m_frSprites.Clear();
        m_deSprites.Clear();
        m_ptbrSprites.Clear();
        m_esSprites.Clear();
        m_ruSprites.Clear();
        
        m_sprites.Add ("Images/billboard/广告板_1-3");
		m_prcSprites.Add ("Images/billboard/广告板_1-prc");
        m_prcSprites.Add("Images/billboard/AD_1");
        m_rocSprites.Add("Images/billboard/广告板_1-roc");
        m_rocSprites.Add("Images/billboard/AD_1");
        m_engSprites.Add("Images/billboard/广告板_1-eng");
        m_engSprites.Add("Images/billboard/AD_1_eng");

        // These seven fields now point at the same list object as m_engSprites. Anything added to
        // it later, such as the entry added when outside links are allowed, appears for all of
        // these languages.
        m_jpSprites=m_engSprites;
        m_krSprites=m_engSprites;
        m_frSprites=m_engSprites;
        m_deSprites=m_engSprites;
        m_ptbrSprites=m_engSprites;
        m_esSprites=m_engSprites;
        m_ruSprites=m_engSprites;

		if (GameChannelMgr.SharedInstance.AllowOutsideLink)
		{
			m_prcSprites.Add("Images/billboard/connect_prc");
			m_rocSprites.Add("Images/billboard/connect_eng");
			m_engSprites.Add("Images/billboard/connect_eng");

		}

        if (GameChannelMgr.SharedInstance.AllowVideoAD)
        {
            if (Localization.language == "PRC")
            {
                m_otherAdSprites.Add("Images/billboard/广告板_ad-prc");
            }
            else
            {
                m_otherAdSprites.Add("Images/billboard/广告板_ad");
            }
        }

        if (GameChannelMgr.SharedInstance.AllowOutsideLink)
        {
            m_sprites.Add("Images/billboard/HomeBehind");
            m_sprites.Add("Images/billboard/FanXiao");
            m_sprites.Add("Images/billboard/SHIO");

            m_prcSprites.Add("Images/billboard/BuyBuyBuy");
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		DoRandom();
	}

	public void DoRandom()
	{
		// Copying keeps the AddRange calls below from growing m_sprites across calls. For example,
		// ROC with outside links allowed gives the 4 common paths plus 3 ROC paths, 7 in all. A
		// language with no case here gets only the common paths.
		List<string> sprites = new List<string>(m_sprites);
		switch(Localization.language)
		{
		case "ROC" : sprites.AddRange(m_rocSprites);break;
		case "PRC" : sprites.AddRange(m_prcSprites);break;
        case "JP" : sprites.AddRange(m_jpSprites);break;
        case "KR" : sprites.AddRange(m_krSprites);break;
        case "English" : sprites.AddRange(m_engSprites);break;
        case "FR" : sprites.AddRange(m_frSprites);break;
        case "DE" : sprites.AddRange(m_deSprites);break;
        case "PTBR" : sprites.AddRange(m_ptbrSprites);break;
        case "ES" : sprites.AddRange(m_esSprites);break;
        case "RU" : sprites.AddRange(m_ruSprites);break;

		}

        ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy
        ("proxy_profile") as ProfileProxy;

        RemoteConfigProxy configProxy = GameFacade.Instance.RetrieveProxy
        ("proxy_remote_config") as RemoteConfigProxy;

        AdProxy adProxy = GameFacade.Instance.RetrieveProxy
        ("proxy_ad") as AdProxy;

        // Both times come from the profile, so the threshold read from remote config is compared
        // in the same units; 28800 is passed as the fallback argument. This method does not update
        // m_lastBillBoardTime.
        if (profileProxy.PROFILE_VO.m_time - profileProxy.PROFILE_VO.m_lastBillBoardTime >= configProxy.GetNumParam1("BillboardColldown", 28800f))
        {
            if(!adProxy.IsShowingVideoAd()
                && adProxy.CanWatchVideoAd(2, false))
                sprites.AddRange(m_otherAdSprites);
        }


		// The stack is rebuilt only when the number of candidates changes, so repeated calls with
		// the same list keep drawing from the same stack. Its values are used directly as indices
		// into sprites.
		if(m_stack == null || m_stack.MAXVALUE != sprites.Count-1 )
		{
			m_stack = new RandomCardStack(sprites.Count-1,3);
		}

		// With no candidates, the renderers and the billboard type are left as they were.
		if (sprites.Count == 0)
			return;
		
		var sprite = ResourceCache.Load<Sprite>(sprites[m_stack.NextValue], true);
        
        foreach (var spriteRenderer in m_renderers)
        {
            spriteRenderer.sprite = sprite;    
        }

        SetType(sprite);
        
	}

    /// <summary>
    /// Relies on the loaded sprite's name matching the last part of its path, so
    /// "Images/billboard/connect_eng" gives "connect_eng" and Coconut. Names not listed, such as
    /// the two video-ad images added in InitBillBoard, fall through to MovieAD.
    /// </summary>
    void SetType(Sprite sp)
    {
        switch(sp.name)
        {
            case "connect_prc":
                 case "connect_eng":
                     case "广告板_1-3":
                         case "广告板_1-eng":
                             case "广告板_1-prc":
                                 case "广告板_1-roc":
                m_billboardType = BillboardType.Coconut;
                break;

            case "广告板_1-2":
                            case "广告板_1-2-eng":
                m_billboardType = BillboardType.NaughtyKitties;
                break;

            case "广告板_1-4":
                m_billboardType = BillboardType.OneTapHero;
                break;

            case "苏打世界prc":
                    case "苏打世界eng":
                m_billboardType = BillboardType.SodaWorld;
                break;

            case "AD_1":
                case "AD_1_eng":
                case "designer_eng":
                m_billboardType = BillboardType.Designer;
                break;
            case "HomeBehind":
                m_billboardType = BillboardType.HomeBehind;
                break;
            case "BuyBuyBuy":
                m_billboardType = BillboardType.TaoBao;
                break;
            case "FanXiao":
                m_billboardType = BillboardType.FanXiao;
                break;
            case "SHIO":
                m_billboardType = BillboardType.Shio;
                break;
            case "EggXEgg":
                m_billboardType = BillboardType.EggXEgg;
                break;
            default:
                m_billboardType = BillboardType.MovieAD;
                break;
        }

    }

    public BillboardType GetBillboardType()
    {
        return m_billboardType;
    }

}
