/*
 * Drives one selectable cell in a garnish list, filling its name, price, preview texture, designer
 * badge, lock state and new marker from a garnish VO. Set works from a ReplaceableGarnishVO and
 * stores it for SetSelect and SetNew. Set2, Set3 and SetStatue work from an ItemGarnishVO and
 * store it for SetSelect2 and SetNew2, so a matching fill method must run before its select or
 * mark call. Unlock status comes from comparing the item's unlock level with the level passed in.
 * The new marker reads the saved build data for ids already seen.
 */
using System.Linq;
using UnityEngine;
using SampleClassLibrary;
using System;

public class BuildItem : MonoBehaviour
{
    public GameObject useobj;
    public UISprite bg;
    public UILabel name;
    public UILabel value;
    public UISprite icon;
    public UITexture texture;
    public GameObject mlock;
    public UISprite music;
    public Transform discount;
    public UILabel discountTxt;
    public UISprite designerlogo;
    public GameObject newflag;

    /// <summary>
    /// These hold the VO from the last fill call. The select and mark methods dereference them, so
    /// calling those before any fill throws.
    /// </summary>
    private ReplaceableGarnishVO mReplaceable;
    private ItemGarnishVO mItem;

    /// <summary>
    /// Equal coin and gem costs, such as both zero, show text_352 with the coin icon. Otherwise a
    /// positive coin cost wins over the gem cost. If the costs differ and neither is positive, the
    /// icon and value keep what an earlier call left.
    /// </summary>
    public void Set(ReplaceableGarnishVO rvo, int level = 0)
    {
        SaveDataProxy saveDataProxy = GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        BuildVO buildVO = saveDataProxy.m_allSavedata.m_buildVO;
        mReplaceable = rvo;
        this.name.text = rvo.m_displayName;

        if (rvo.m_coinCost == rvo.m_gemCost)
        {
            icon.spriteName = "icon_money";
            value.text = Localization.Get("text_352");
        }
        else if (rvo.m_coinCost > 0)
        {
            icon.spriteName = "icon_money";
            value.text = ChineseNumberConvert.ToNumber(rvo.m_coinCost, 0);
        }
        else if (rvo.m_gemCost > 0)
        {
            icon.spriteName = "can";
            value.text = ChineseNumberConvert.ToNumber(rvo.m_gemCost, 0);
        }

        // The preview is loaded by name from Images/GarnishPreview. Setting the color to white
        // removes any tint SetStatue may have left on this cell.
        texture.mainTexture = ResourceCache.Load<Texture2D>("Images/GarnishPreview/" + rvo.m_previewImg, true);
        texture.color = Color.white;

        DoctorProxy pxDoctor = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        // A null designer id hides the badge. Otherwise the badge sprite comes from the designer
        // record, and MakePixelPerfect resizes it to that sprite.
        if (rvo.m_designerID == null)
        {
            designerlogo.gameObject.SetActive(false);
        }
        else
        {
            designerlogo.gameObject.SetActive(true);
            designerlogo.spriteName = pxDoctor.GetDesignerByID(rvo.m_designerID).m_icon;
            designerlogo.MakePixelPerfect();

            // Add appends, so filling the same cell again without Clear would stack handlers, and
            // one press would send several notifications.
            designerlogo.GetComponent<UIEventTrigger>().onPress.Clear();
            designerlogo.GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(() =>
                {
                    // The designer is looked up again at press time. Pressing sends 27-01 with the
                    // designer, and releasing sends 27-02.
                    GameFacade.Instance.SendNotification("27-01", pxDoctor.GetDesignerByID(rvo.m_designerID));
                }));

            designerlogo.GetComponent<UIEventTrigger>().onRelease.Clear();
            designerlogo.GetComponent<UIEventTrigger>().onRelease.Add(new EventDelegate(() =>
                {
                    GameFacade.Instance.SendNotification("27-02");
                }));
        }

        // The item is unlocked when its unlock level is at most level. With unlock level 3, level
        // 3 is unlocked, while level 2 is locked and the name shows lzl_jis formatted with 4.
        // Locked cells are drawn at half alpha with the price hidden.
        if (rvo.m_unlockLevel <= level)
        {
            texture.alpha = 1;
            designerlogo.alpha = 1;
            value.gameObject.SetActive(true);
            mlock.SetActive(false);
            // The new marker shows only while the id is absent from the saved m_oldItemId
            // collection.
            newflag.SetActive(!buildVO.m_oldItemId.Contains(rvo.m_id));
        }
        else
        {
            newflag.SetActive(false);
            texture.alpha = 0.5f;
            designerlogo.alpha = 0.5f;
            mlock.SetActive(true);
            value.gameObject.SetActive(false);
            name.text = System.String.Format(Localization.Get("lzl_jis"), rvo.m_unlockLevel + 1);
        }
    }

    /// <summary>
    /// Unlike Set, this fill shows no price. It hides the name on unlocked items, may show a
    /// discount badge from remote config and toggles the music marker. The parameter t is never
    /// read.
    /// </summary>
    public void Set2(ItemGarnishVO item, int level, Texture2D t = null)
    {
        SaveDataProxy saveDataProxy = GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        BuildVO buildVO = saveDataProxy.m_allSavedata.m_buildVO;
        // The badge is hidden first, so it stays hidden unless the discount check below finds a
        // value.
        discount.gameObject.SetActive(false);

        texture.mainTexture = ResourceCache.Load<Texture2D>("Images/GarnishPreview/" + item.m_previewImg, true);
        texture.color = Color.white;
        DoctorProxy pxDoctor = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        if (item.m_designerID == null)
        {
            designerlogo.gameObject.SetActive(false);
        }
        else
        {
            designerlogo.gameObject.SetActive(true);
            designerlogo.spriteName = pxDoctor.GetDesignerByID(item.m_designerID).m_icon;
            designerlogo.MakePixelPerfect();

            designerlogo.GetComponent<UIEventTrigger>().onPress.Clear();
            designerlogo.GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(() =>
                {
                    GameFacade.Instance.SendNotification("27-01", pxDoctor.GetDesignerByID(item.m_designerID));
                }));

            designerlogo.GetComponent<UIEventTrigger>().onRelease.Clear();
            designerlogo.GetComponent<UIEventTrigger>().onRelease.Add(new EventDelegate(() =>
                {
                    GameFacade.Instance.SendNotification("27-02");
                }));
        }

        mItem = item;
        if (item.m_unlockLevel <= level)
        {
            texture.alpha = 1;
            designerlogo.alpha = 1;
            mlock.SetActive(false);
            name.gameObject.SetActive(false);
            if (discount != null)
            {
                RemoteConfigProxy pxRemoteConfig =
                    GameFacade.Instance.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
                // -99 is the default returned when there is no Discount-plus-id value. Any other
                // value is read as the percent paid, so 80 shows -20%.
                int pricePercent = pxRemoteConfig.GetNumParam1ToInt("Discount" + item.m_id, -99);
                if (pricePercent != -99)
                {
                    discount.gameObject.SetActive(true);
                    discountTxt.text = "-" + (100 - pricePercent) + "%";
                }
            }

            // Besides the seen-id check, MapItem1 to MapItem3 never get the new marker.
            newflag.SetActive(!buildVO.m_oldItemId.Contains(item.m_id) && item.m_id != "MapItem1" && item.m_id != "MapItem2" && item.m_id != "MapItem3");
        }
        else
        {
            texture.alpha = 0.5f;
            designerlogo.alpha = 0.5f;
            mlock.SetActive(true);

            name.text = System.String.Format(Localization.Get("lzl_jis"), item.m_unlockLevel + 1);
            name.gameObject.SetActive(true);

            newflag.SetActive(false);
        }

        // The music marker appears whenever the item has a non-null m_music.
        bool isMusic = item.m_music != null;
        music.gameObject.SetActive(isMusic);

        if (texture != null)
        {
            texture.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// This fill has the same layout as Set but for an ItemGarnishVO stored in mItem. Save data is
    /// read only on the unlocked path, where the new marker needs it.
    /// </summary>
    public void Set3(ItemGarnishVO rvo, int level = 0)
    {
        mItem = rvo;
        name.text = rvo.m_displayName;

        if (rvo.m_coinCost == rvo.m_gemCost)
        {
            icon.spriteName = "icon_money";
            value.text = Localization.Get("text_352");
        }
        else if (rvo.m_coinCost > 0)
        {
            icon.spriteName = "icon_money";
            value.text = ChineseNumberConvert.ToNumber(rvo.m_coinCost, 0);
        }
        else if (rvo.m_gemCost > 0)
        {
            icon.spriteName = "can";
            value.text = ChineseNumberConvert.ToNumber(rvo.m_gemCost, 0);
        }

        texture.mainTexture = ResourceCache.Load<Texture2D>("Images/GarnishPreview/" + rvo.m_previewImg, true);
        texture.color = Color.white;

        DoctorProxy pxDoctor = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        if (rvo.m_designerID == null)
        {
            designerlogo.gameObject.SetActive(false);
        }
        else
        {
            designerlogo.gameObject.SetActive(true);
            designerlogo.spriteName = pxDoctor.GetDesignerByID(rvo.m_designerID).m_icon;
            designerlogo.MakePixelPerfect();

            designerlogo.GetComponent<UIEventTrigger>().onPress.Clear();
            designerlogo.GetComponent<UIEventTrigger>().onPress.Add(new EventDelegate(() =>
                {
                    GameFacade.Instance.SendNotification("27-01", pxDoctor.GetDesignerByID(rvo.m_designerID));
                }));

            designerlogo.GetComponent<UIEventTrigger>().onRelease.Clear();
            designerlogo.GetComponent<UIEventTrigger>().onRelease.Add(new EventDelegate(() =>
                {
                    GameFacade.Instance.SendNotification("27-02");
                }));
        }

        if (rvo.m_unlockLevel <= level)
        {        
            SaveDataProxy saveDataProxy = GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy;
            BuildVO buildVO = saveDataProxy.m_allSavedata.m_buildVO;
            texture.alpha = 1;
            designerlogo.alpha = 1;
            value.gameObject.SetActive(true);
            mlock.SetActive(false);
            newflag.SetActive(!buildVO.m_oldItemId.Contains(rvo.m_id));
        }
        else
        {
            texture.alpha = 0.5f;
            designerlogo.alpha = 0.5f;
            mlock.SetActive(true);
            value.gameObject.SetActive(false);
            name.text = System.String.Format(Localization.Get("lzl_jis"), rvo.m_unlockLevel + 1);
            newflag.SetActive(false);
        }

        if (texture != null)
        {
            texture.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows only the preview texture and hides discount, designer, new, music, lock and name. The
    /// texture is tinted with color until a later fill resets it to white.
    /// </summary>
    public void SetStatue(ItemGarnishVO rVO, Color color)
    {
        discount.gameObject.SetActive(false);
        designerlogo.gameObject.SetActive(false);
        newflag.SetActive(false);
        music.gameObject.SetActive(false);
        mlock.gameObject.SetActive(false);
        name.gameObject.SetActive(false);
        texture.gameObject.SetActive(true);
        texture.mainTexture = ResourceCache.Load<Texture2D>("Images/GarnishPreview/" + rVO.m_previewImg, true);
        mItem = rVO;
        texture.color = color;
    }

    /// <summary>
    /// Overwrites only the name, icon and value, leaving every other widget as it was.
    /// </summary>
    public void SetStatueMat(string spName, string matName, int curNumber)
    {
        name.text = matName;
        icon.spriteName = spName;
        value.text = curNumber.ToString();
    }

    /// <summary>
    /// Gives sprite 002 to the cell whose stored id matches r1 and 001 to any other cell, so
    /// calling it on every cell leaves one highlighted.
    /// </summary>
    public void SetSelect(ReplaceableGarnishVO r1)
    {
        bg.spriteName = r1.m_id == mReplaceable.m_id ? "002" : "001";
    }

    public void SetSelect2(ItemGarnishVO r1)
    {
        bg.spriteName = r1.m_id == mItem.m_id ? "002" : "001";
    }

    /// <summary>
    /// Shows useobj only on the cell whose stored id equals id.
    /// </summary>
    public void SetNew(string id)
    {
        useobj.SetActive(id == mReplaceable.m_id);
    }
    public void SetNew2(string id)
    {
        useobj.SetActive(id == mItem.m_id);
    }
}
