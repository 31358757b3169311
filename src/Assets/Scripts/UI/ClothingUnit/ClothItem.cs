/*
 * Shows one shop cell for either a clothing group or a face avatar. setIcon fills the icon, price,
 * lock state, tints, designer logo, a remote-config discount badge and a "new" flag, and stores
 * the shown item in mcg or mfa. showkuang later checks a selected item against that stored one to
 * toggle the highlight frame, so setIcon must run first. Each method expects one argument to be
 * null; when both are non-null neither method changes anything.
 */
using System;
using UnityEngine;

public class ClothItem : MonoBehaviour
{
    public UISprite icon;

    public UILabel value;

    public UISprite m_lock;

    public Transform kuang;

    public ClothingGroupVO mcg;

    public FaceAvatarVO mfa;

    public Transform discount;

    public UILabel discountTxt;

    public UISprite designerlogo;

    public GameObject newflag;

    /// <summary>
    /// Shows the frame only when the passed item's id equals the stored id of the same kind.
    /// Returns early and leaves the frame as it was when the cell holds the other kind, for example
    /// a face cell given a clothing group.
    /// </summary>
    public void showkuang(ClothingGroupVO cg, FaceAvatarVO fa)
    {
        if (fa == null)
        {
            if (mcg == null)
            {
                return;
            }
            if (cg.m_id == mcg.m_id)
            {
                kuang.gameObject.SetActive(true);
            }
            else
            {
                kuang.gameObject.SetActive(false);
            }
        }
        else if (cg==null)
        {
            if (mfa == null)
            {
                return;
            }
            if (fa.m_id == mfa.m_id)
            {
                kuang.gameObject.SetActive(true);
            }
            else
            {
                kuang.gameObject.SetActive(false);
            }
        }
    }

    public void setIcon(ClothingGroupVO cg, FaceAvatarVO fa, int index)
    {
        DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        SaveDataProxy saveDataProxy = GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        RemoteConfigProxy remoteProxy = GameFacade.Instance.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
        
        // Cleared first because the badge is re-shown only for a locked item that has a remote
        // discount, so a reused cell would otherwise keep an old badge.
        discount.gameObject.SetActive(false);
        
        if (fa == null)
        {
            this.mfa = null;
            this.mcg = cg;
            this.icon.spriteName = cg.m_icon;
            this.value.text = cg.m_price.ToString();
            // An unlocked item gets the bright card colour and full-colour icon; a locked one gets
            // the lock mark, a darker card and the icon and logo dimmed to 0.75.
            if (doctorProxy.UNLOCKED_CLOTHING_LIST.Contains(cg.m_id))
            {
                this.m_lock.gameObject.SetActive(false);
                GetComponent<UISprite>().color = new Color(1.0f, 0.996f, 0.631f);
                this.icon.color = UnityEngine.Color.white;
                this.designerlogo.color = UnityEngine.Color.white;
            }
            else
            {
                this.m_lock.gameObject.SetActive(true);
                GetComponent<UISprite>().color = new Color(0.745f, 0.675f, 0.337f);
                this.icon.color = new Color(0.75f, 0.75f, 0.75f);
                this.designerlogo.color = new Color(0.75f, 0.75f, 0.75f);

                // 秒杀
                int pricePercent = remoteProxy.GetNumParam1ToInt("Discount" + cg.m_id, -99);
                // -99 is the default returned when no value exists for this id, so no badge is
                // shown then; a value of 70 gives 100 - 70 and reads "-30%".
                if (pricePercent != -99)
                {
                    this.discount.gameObject.SetActive(true);
                    discountTxt.text = "-" + (100 - pricePercent) + "%"; 
                }
            }
            if (cg.m_designerID == null)
            {
                designerlogo.gameObject.SetActive(false);
            }
            else
            {
                designerlogo.gameObject.SetActive(true);
                // MakePixelPerfect resizes the logo to the native size of the designer's icon
                // sprite.
                designerlogo.spriteName = doctorProxy.GetDesignerByID(cg.m_designerID).m_icon;
                designerlogo.MakePixelPerfect();
            }

            // The new flag stays on until the id appears in the saved list of seen clothing
            // groups.
            newflag.SetActive(!saveDataProxy.m_allSavedata.m_haveSeeClothingGroupsId.Contains(cg.m_id));
        }
        else if (cg==null)
        {
            // Mirrors the clothing branch, using the face unlock and seen lists and pink card
            // tints.
            this.mcg = null;
            this.mfa = fa;
            this.icon.spriteName = fa.m_icon;
            this.value.text = fa.m_price.ToString();
            if (doctorProxy.UNLOCKED_FACE_LIST.Contains(fa.m_id))
            {
                this.m_lock.gameObject.SetActive(false);
                GetComponent<UISprite>().color = new Color(0.925f, 0.714f, 0.835f);
                this.icon.color = UnityEngine.Color.white;
                this.designerlogo.color = UnityEngine.Color.white;
            }
            else
            {
                this.m_lock.gameObject.SetActive(true);
                GetComponent<UISprite>().color = new Color(0.729f, 0.392f, 0.576f);
                this.icon.color = new Color(0.75f, 0.75f, 0.75f);
                this.designerlogo.color = new Color(0.75f, 0.75f, 0.75f);

                int pricePercent = remoteProxy.GetNumParam1ToInt("Discount" + fa.m_id, -99);
                if (pricePercent != -99)
                {
                    this.discount.gameObject.SetActive(true);
                    discountTxt.text = "-" + (100 - pricePercent) + "%";
                }
            }
            if (fa.m_designerID == null)
            {
                designerlogo.gameObject.SetActive(false);
            }
            else
            {
                designerlogo.gameObject.SetActive(true);
                designerlogo.spriteName = doctorProxy.GetDesignerByID(fa.m_designerID).m_icon;
                designerlogo.MakePixelPerfect();
            }

            newflag.SetActive(!saveDataProxy.m_allSavedata.m_haveSeeFaceAvatarsId.Contains(fa.m_id));
        }
    }
}
