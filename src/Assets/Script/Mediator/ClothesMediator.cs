/*
 * Runs the clothing screen as a PureMVC mediator, where a doctor's face and clothing group are
 * previewed, bought and saved. Opening the panel with notification "11-114" first unlocks price-0
 * items. It then deep-copies the chosen doctor into viewDoctor and wires the buttons. Each pick or
 * random roll edits only that copy and then redraws the avatar, the selection frames and the cost
 * labels. The onface flag decides which list (faces or clothing groups) the scroll views load and
 * which list the item callbacks index, so it must be set before loadItem or checkKuang runs.
 * Saving checks the copy against the unlocked lists, asks for gems through message boxes and
 * writes the copy back through the avatar proxy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using System.IO;
using System.Xml.Serialization;

public class ClothesMediator : BaseMediator
{
	/// <summary>
	/// Registers under the mediator name "ClothesUI" and keeps the passed GameObject as the view.
	/// </summary>
	public ClothesMediator(GameObject viewComponent) : base("ClothesUI", viewComponent)
	{
		m_viewObject = viewComponent;
	}
	
	
	public override IList<string> ListNotificationInterests()
	{
		return new List<string>() { "11-114", "01-08", "01-09"};
	}
	
	/// <summary>
	/// "11-114" opens the panel with the notification body cast to string as the doctor id. "01-08"
	/// first closes an open item list; only when none is open and the screen is shown does it
	/// return with "11-115" and show a full-screen ad. "01-09" re-applies the orientation
	/// backgrounds, but only while shown.
	/// </summary>
	public override void HandleNotification(INotification notification)
	{
		switch (notification.Name)
		{
		case "11-114":
			showUI(true,true);
			// Runs before the panel is built, so free items are already in the unlocked lists when
			// prices and cost labels are computed.
			fixMissingAvatar();
			onOpenClothesPanel((string) notification.Body);
			break;
		case "01-08":
        {
            if (onScrollView)
                closeScrollView();
            else if (m_isShow)
            {
                    returnUI("11-115", true);
                    m_pxAd.ShowFullScreenAd();
            }
			break;
        }
		case "01-09":  // onRotation
			if (m_isShow)
            	refreshOrientation();
            break;
		}
	}
	public override void OnRegister()
	{
            initUI(false, true);
            initProxy("proxy_doctor", "proxy_remote_config", "proxy_avatar", "proxy_profile",
                      "proxy_save_data", "proxy_ad");
	}



    /// <summary>
    /// Working copy of the doctor being dressed. Picks and random rolls change only this object,
    /// and it reaches the stored doctor only through saveDoctorAvatar.
    /// </summary>
    protected DoctorVO viewDoctor;
    /// <summary>
    /// The "ClothInfo" panel. It is set in onOpenClothesPanel, and every method that uses this
    /// field needs that call to have run first.
    /// </summary>
    protected BaseContainer curUI;

    protected void onOpenClothesPanel(string doctorId)
    {
            // Fetches the panel before anything else because every widget lookup and callback
            // below goes through curUI.
            curUI = m_ui.GetWidget<BaseAutoPanel>("ClothInfo");
            m_pxAvatar.newClothFaceLis();
            DoctorVO curDoctor = m_pxDoctor.GetDoctorById(doctorId);
            // Deep copy through XML serialization, so edits to viewDoctor leave curDoctor
            // untouched until a save. curDoctor itself is captured by the save button and passed
            // on as the doctor to overwrite.
            viewDoctor = Clone<DoctorVO>(curDoctor);
            curUI.GetWidget("DoctorAvatar").SetValue(viewDoctor);

        curUI.GetWidget("btnClothRandom").SetTriggerCallback(delegate()
            {
                // Swaps the button sprite, then runs rollRandom on GameFacade.Instance, which
                // rolls several random avatars in a row.
                curUI.GetWidget<UISprite>("btnClothRandom").spriteName = "random_button_2";
                curUI.GetWidget<UISprite>("btnClothRandom").MakePixelPerfect();
                GameFacade.Instance.StartCoroutine(rollRandom());
            });
            curUI.GetWidget("btnClothBack").SetButtonCallback(delegate()
            {
                // Leaves without saving. The edits stay in viewDoctor only and are dropped.
                m_pxAvatar.refreshClothFaceLis();
                returnUI("11-115",true);
            });

            curUI.GetWidget("btnClothSave").SetButtonCallback(delegate()
            {
                onSaveDoctorAvatar(curDoctor);
            });
            curUI.GetWidget("btnClothFace").SetTriggerCallback(delegate()
            {
                SwitchScrollList(true);
            });
            curUI.GetWidget("btnClothFace2").SetTriggerCallback(delegate()
            {
                SwitchScrollList(true);
            });
            curUI.GetWidget("btnClothBody").SetTriggerCallback(delegate()
            {
                SwitchScrollList(false);
            });
            curUI.GetWidget("btnClothBody2").SetTriggerCallback(delegate()
            {
                SwitchScrollList(false);
            });
             curUI.GetWidget("btnMore").SetButtonCallback(delegate ()
            {
                toggleScrollView();
            });
            curUI.GetWidget("btnMore2").SetButtonCallback(delegate()
            {
                toggleScrollView();
            });
            refreshOrientation();
            // onface is set to true before loadItem(true) because the icon callbacks read onface,
            // not the argument, to choose which list to index.
            onface = true;
            loadItem(true);
        
            // Passing false leaves the item list closed with the avatar visible (see
            // toggleScrollView).
            toggleScrollView(false);
            onAvatarChange();
            checkKuang();
             // Forces onface to differ from the requested tab. Without this,
             // SwitchScrollList(true) would return at once and skip the tab depths, sprites, label
             // and reload.
             onface = false;
             SwitchScrollList(true);
    }

    /// <summary>
    /// True while the "moreItem" list is open and the avatar is hidden.
    /// </summary>
    protected bool onScrollView = false;
    /// <summary>
    /// True when the face tab is active, false for the clothing tab. The icon setup, checkKuang and
    /// loadItem all read it.
    /// </summary>
    protected bool onface = true;
     /// <summary>
     /// Does nothing when the requested tab is already active. Otherwise it raises the chosen tab
     /// bars to depth 20 over the other bars at 19, sets the "more" button sprites and the list
     /// title, reloads the items for that tab and refreshes the selection frames.
     /// </summary>
     private void SwitchScrollList(bool pressFace)
    {
        if (pressFace == onface)
            return;
        onface = pressFace;
        if (pressFace)
        {
            curUI.GetWidget<UISprite>("facebar").depth =20;
            curUI.GetWidget<UISprite>("bodybar").depth = 19;
            curUI.GetWidget<UISprite>("facebar2").depth = 20;
            curUI.GetWidget<UISprite>("bodybar2").depth = 19;
            curUI.GetWidget<UIButton>("btnMore").normalSprite = "more_button_1";
            curUI.GetWidget<UIButton>("btnMore2").normalSprite = "more_button_1";
            m_ui.GetWidget<UILabel>("txtScrollView").text = Localization.Get("leo_279");
            loadItem(true);
        }
        else
        {
            curUI.GetWidget<UISprite>("facebar").depth =19;
            curUI.GetWidget<UISprite>("bodybar").depth = 20;
            curUI.GetWidget<UISprite>("facebar2").depth =19;
            curUI.GetWidget<UISprite>("bodybar2").depth = 20;
            curUI.GetWidget<UIButton>("btnMore").normalSprite = "more_button_2";
            curUI.GetWidget<UIButton>("btnMore2").normalSprite = "more_button_2";
            m_ui.GetWidget<UILabel>("txtScrollView").text = Localization.Get("leo_280");
            loadItem(false);
        }


        checkKuang();
    }
    /// <summary>
    /// SCREEN_ORIENTATION 1 shows "bg2" and 0 shows "bg". Any other value leaves both backgrounds
    /// as they are.
    /// </summary>
    protected void refreshOrientation()
    {
        int orientation = GameFacade.Instance.SCREEN_ORIENTATION;
        if (orientation == 1)
        {
            curUI.GetWidget("bg").SetEnable(false);
            curUI.GetWidget("bg2").SetEnable(true);
        }else if (orientation == 0)
        {
            curUI.GetWidget("bg").SetEnable(true);
            curUI.GetWidget("bg2").SetEnable(false);
        }
    }

    /// <summary>
    /// Loads all three scroll views with the size of the chosen list. The two panel views use
    /// onSetIcon and "ItemScrollView" uses onSetIconWidthPrice. Because those callbacks branch on
    /// onface, onface must match faceItem when this runs.
    /// </summary>
    protected void loadItem(bool faceItem)
    {
        LScrollView sv = curUI.GetWidget<LScrollView>("ScrollView");
        LScrollView sv2 = curUI.GetWidget<LScrollView>("ScrollView2");
        LScrollView itemsv = m_ui.GetWidget<LScrollView>("ItemScrollView");
        if (faceItem)
        {
            sv.Load(m_pxDoctor.AVAILABLE_FACE_LIST.Count, onSetIcon);
            sv2.Load(m_pxDoctor.AVAILABLE_FACE_LIST.Count, onSetIcon);
            itemsv.Load(m_pxDoctor.AVAILABLE_FACE_LIST.Count, onSetIconWidthPrice);
        }
        else
        {
            sv.Load(m_pxDoctor.AVAILABLE_CLOTHING_GROUP_LIST.Count, onSetIcon);
            sv2.Load(m_pxDoctor.AVAILABLE_CLOTHING_GROUP_LIST.Count, onSetIcon);
            itemsv.Load(m_pxDoctor.AVAILABLE_CLOTHING_GROUP_LIST.Count, onSetIconWidthPrice);
        }
    }

    /// <summary>
    /// Sets up one list cell at the given index. Clicking the cell applies that face or clothing
    /// group to viewDoctor, redraws the avatar, plays the click sound and refreshes the frames and
    /// cost labels.
    /// </summary>
    protected void onSetIcon(GameObject go, int index)
    {
        if (onface)
        {
            FaceAvatarVO favo = m_pxDoctor.AVAILABLE_FACE_LIST[index];

            go.GetComponent<ClothItem>().setIcon(null,favo,index);
            
            // Clears the click list before adding, so a click runs only this handler even if the
            // cell was set up before.
            go.GetComponent<UIEventTrigger>().onClick.Clear();
            go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate((delegate()
                {
                    // The face branch reads the list again at click time by index, while the
                    // clothing branch below uses the cgv captured when the cell was set up.
                    viewDoctor.m_face = m_pxDoctor.AVAILABLE_FACE_LIST[index].m_avatar;
                    curUI.GetWidget("DoctorAvatar").SetValue(viewDoctor);
                    AudioMgr.SharedInstance.PlayButtonClickSE();
                    checkKuang();
                    onAvatarChange();
                })));
        }
        else
        {
            ClothingGroupVO cgv = m_pxDoctor.AVAILABLE_CLOTHING_GROUP_LIST[index];

            go.GetComponent<ClothItem>().setIcon(cgv,null,index);
            
            go.GetComponent<UIEventTrigger>().onClick.Clear();
            go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate((delegate()
                {
                    m_pxAvatar.SetDoctorCGV(viewDoctor, cgv);
                    curUI.GetWidget("DoctorAvatar").SetValue(viewDoctor);
                    AudioMgr.SharedInstance.PlayButtonClickSE();
                    checkKuang();
                     onAvatarChange();
                   
                })));
        }
    }

    /// <summary>
    /// Same item setup as onSetIcon for the larger item list, but each click also calls
    /// toggleScrollView, which closes the open list after a pick. It then shows or hides a price on
    /// cells that have a ClothItemPrice component.
    /// </summary>
    protected void onSetIconWidthPrice(GameObject go, int index)
    {
        if (onface)
        {
            FaceAvatarVO favo = m_pxDoctor.AVAILABLE_FACE_LIST[index];

            go.GetComponent<ClothItem>().setIcon(null, favo, index);

            go.GetComponent<UIEventTrigger>().onClick.Clear();
            go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate((delegate()
            {
                viewDoctor.m_face = m_pxDoctor.AVAILABLE_FACE_LIST[index].m_avatar;
                curUI.GetWidget("DoctorAvatar").SetValue(viewDoctor);
                AudioMgr.SharedInstance.PlayButtonClickSE();
                checkKuang();
                onAvatarChange();
                toggleScrollView();
            })));
        }
        else
        {
            ClothingGroupVO cgv = m_pxDoctor.AVAILABLE_CLOTHING_GROUP_LIST[index];

            go.GetComponent<ClothItem>().setIcon(cgv, null, index);

            go.GetComponent<UIEventTrigger>().onClick.Clear();
            go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate((delegate()
            {
                m_pxAvatar.SetDoctorCGV(viewDoctor, cgv);
                curUI.GetWidget("DoctorAvatar").SetValue(viewDoctor);
                AudioMgr.SharedInstance.PlayButtonClickSE();
                checkKuang();
                toggleScrollView();
                onAvatarChange();

            })));
        }
        
        // Cells without a ClothItemPrice component keep their click setup but get no price
        // handling.
        if (go.GetComponent<ClothItemPrice>() == null)
        {
            return;
        }
        if (onface)
        {
            FaceAvatarVO favo = m_pxDoctor.AVAILABLE_FACE_LIST[index];
            if (m_pxDoctor.UNLOCKED_FACE_LIST.Contains(favo.m_id))
            {
                go.GetComponent<ClothItemPrice>().HidePrice();
                return;
            }

            // -99 is the default for a missing remote "Discount"+id key, which means no discount.
            // Otherwise the value is a percentage: a price of 150 with a rate of 50 gives
            // (int)(150 * 0.5f) = 75. The cast truncates toward zero.
            int disCountRate = m_pxRemoteConfig.GetNumParam1ToInt("Discount" + favo.m_id, -99);
            int priceToShow = 0;
            if (disCountRate != -99)
            {
                priceToShow = (int)(favo.m_price * (disCountRate / 100.0f));
            }
            else
            {
                priceToShow = favo.m_price;
            }
            go.GetComponent<ClothItemPrice>().ShowPrice(priceToShow);
        }
        else
        {
            ClothingGroupVO cgv = m_pxDoctor.AVAILABLE_CLOTHING_GROUP_LIST[index];
            if (m_pxDoctor.UNLOCKED_CLOTHING_LIST.Contains(cgv.m_id))
            {
                go.GetComponent<ClothItemPrice>().HidePrice();
                return;
            }
            // Same discount rule as for faces, keyed by the clothing group id.
            int disCountRate = m_pxRemoteConfig.GetNumParam1ToInt("Discount" + cgv.m_id, -99);
            int priceToShow = 0;
            if (disCountRate != -99)
            {
                priceToShow = (int)(cgv.m_price * (disCountRate / 100.0f));
            }
            else
            {
                priceToShow = cgv.m_price;
            }
            go.GetComponent<ClothItemPrice>().ShowPrice(priceToShow);
        }
    }

    /// <summary>
    /// Flips onScrollView and shows the matching view. With forceOn given, onScrollView is first
    /// set to its opposite so that the flip lands on it. For example, forceOn false sets it to
    /// true, takes the branch that hides "moreItem" and shows the avatar, and ends at false.
    /// </summary>
    protected void toggleScrollView(bool? forceOn = null)
    {
        if (forceOn.HasValue)
            onScrollView = !forceOn.Value;
        if (onScrollView)
        {
            m_ui.GetWidget<BaseAutoWidget>("moreItem").SetEnable(false);
            curUI.GetWidget("DoctorAvatar").SetEnable(true);
        }
        else
        {
            m_ui.GetWidget<BaseAutoWidget>("moreItem").SetEnable(true);
            curUI.GetWidget("DoctorAvatar").SetEnable(false);
            // While the list is open, tapping the mask behind it closes the list.
            m_ui.GetWidget("maskbg").SetTriggerCallback(delegate()
            {
                closeScrollView();
            });
        }
        onScrollView = !onScrollView;
    }

    /// <summary>
    /// Only closes. Unlike toggleScrollView, it never opens the list.
    /// </summary>
    protected void closeScrollView()
    {
        if (onScrollView)
            toggleScrollView();
    }

     /// <summary>
     /// Redraws the names, designer logos and cost labels for viewDoctor. It also compares them
     /// with the player's own avatar doctor, found by PROFILE_VO.m_avatarDoctor. If that doctor is
     /// not found, the method returns before any widget is updated.
     /// </summary>
     private void onAvatarChange()
    {
        // The local curUI shadows the field and fetches the same "ClothInfo" panel again.
        BaseContainer curUI = m_ui.GetWidget<BaseAutoPanel>("ClothInfo");

        // The clothing group is found from the three body part avatars rather than stored directly
        // on the doctor.
        ClothingGroupVO cgv = m_pxDoctor.GetClothingGroupByID( m_pxDoctor.GetClothingGroupByAvatar(viewDoctor.m_avatarBody, viewDoctor.m_avatarArm, viewDoctor.m_avatarFoot));
        FaceAvatarVO fav = m_pxDoctor.GetFaceByString(viewDoctor.m_face);

        DoctorVO selfdoc = m_pxDoctor.GetDoctorById(m_pxProfile.PROFILE_VO.m_avatarDoctor);
        if (selfdoc == null)
            return;

        ClothingGroupVO selfCGV = m_pxDoctor.GetClothingGroupByID( m_pxDoctor.GetClothingGroupByAvatar(selfdoc.m_avatarBody, selfdoc.m_avatarArm, selfdoc.m_avatarFoot));
        FaceAvatarVO selffav = m_pxDoctor.GetFaceByString(selfdoc.m_face);

        curUI.GetWidget("txtCurFace").SetValue((string)fav.m_displayName);
        curUI.GetWidget("txtCurClothing").SetValue((string)cgv.m_displayName);

        // A null designer id hides the logo. Otherwise pressing the logo fills and fades in the
        // "popm" designer popup over 0.25s, and releasing fades it out and deactivates it when the
        // fade ends.
        if (fav.m_designerID == null)
        {
            curUI.GetWidget<Transform>("logoFace").gameObject.SetActive(false);
        }
        else
        {
            curUI.GetWidget<Transform>("logoFace").gameObject.SetActive(true);
            curUI.GetWidget<UISprite>("logoFace").spriteName = m_pxDoctor.GetDesignerByID(fav.m_designerID).m_icon;
            curUI.GetWidget<UISprite>("logoFace").MakePixelPerfect();
            curUI.GetWidget<UIEventTrigger>("logoFace").onPress.Clear();
            curUI.GetWidget<UIEventTrigger>("logoFace").onPress.Add(new EventDelegate((delegate()
            {
                DesignerVO designer = m_pxDoctor.GetDesignerByID(fav.m_designerID);
                curUI.GetWidget<UISprite>("popTexture").spriteName =  designer.m_icon;
                curUI.GetWidget<UISprite>("popTexture").MakePixelPerfect();
                curUI.GetWidget<UILabel>("popLabel").text = string.Format(Localization.Get("lzl_designer"),designer.m_desinerName)+ "\n" + designer.m_desc;
                curUI.GetWidget<Transform>("popm").gameObject.SetActive(true);
                TweenAlpha tw = TweenAlpha.Begin(curUI.GetWidget<Transform>("popm").gameObject, 0.25f,1);
                tw.from = 0;
                // Clears any finish handler left by an earlier release fade, so the deactivate it
                // adds cannot hide the popup that is fading in.
                tw.onFinished.Clear();
            })));
            curUI.GetWidget<UIEventTrigger>("logoFace").onRelease.Clear();
            curUI.GetWidget<UIEventTrigger>("logoFace").onRelease.Add(new EventDelegate((delegate()
            {
                TweenAlpha tw = TweenAlpha.Begin(curUI.GetWidget<Transform>("popm").gameObject, 0.25f,0);
                tw.from = 1;
                tw.onFinished.Clear();
                tw.onFinished.Add(new EventDelegate((delegate()
                {
                    curUI.GetWidget<Transform>("popm").gameObject.SetActive(false);
                })));
            })));
        }
        
        if (cgv.m_designerID == null)
        {
            curUI.GetWidget<Transform>("logoCloth").gameObject.SetActive(false);
        }
        else
        {
            curUI.GetWidget<Transform>("logoCloth").gameObject.SetActive(true);
            curUI.GetWidget<UISprite>("logoCloth").spriteName = m_pxDoctor.GetDesignerByID(cgv.m_designerID).m_icon;
            curUI.GetWidget<UISprite>("logoCloth").MakePixelPerfect();
            curUI.GetWidget<UIEventTrigger>("logoCloth").onPress.Clear();
            curUI.GetWidget<UIEventTrigger>("logoCloth").onPress.Add(new EventDelegate((delegate()
            {
                DesignerVO designer = m_pxDoctor.GetDesignerByID(cgv.m_designerID);
                curUI.GetWidget<UISprite>("popTexture").spriteName =  designer.m_icon;
                curUI.GetWidget<UISprite>("popTexture").MakePixelPerfect();
                curUI.GetWidget<UILabel>("popLabel").text = string.Format(Localization.Get("lzl_designer"), designer.m_desinerName) + "\n" + designer.m_desc;
                curUI.GetWidget<Transform>("popm").gameObject.SetActive(true);
                TweenAlpha tw = TweenAlpha.Begin(curUI.GetWidget<Transform>("popm").gameObject, 0.25f,1);
                tw.from = 0;
                tw.onFinished.Clear();
            })));
            curUI.GetWidget<UIEventTrigger>("logoCloth").onRelease.Clear();
            curUI.GetWidget<UIEventTrigger>("logoCloth").onRelease.Add(new EventDelegate((delegate()
            {
                TweenAlpha tw = TweenAlpha.Begin(curUI.GetWidget<Transform>("popm").gameObject, 0.25f,0);
                tw.from = 1;
                tw.onFinished.Clear();
                tw.onFinished.Add(new EventDelegate((delegate()
                {
                    curUI.GetWidget<Transform>("popm").gameObject.SetActive(false);
                })));
            })));
        }
        
        // No cost is shown for an unlocked face or one equal to the player's own avatar's face. A
        // shown cost uses the same "Discount" percentage rule as the item list.
        if (m_pxDoctor.UNLOCKED_FACE_LIST.Contains(fav.m_id) || selffav.m_id == fav.m_id)
        {
            curUI.GetWidget("txtFaceCost").SetEnable(false);
        }
        else
        {
            curUI.GetWidget("txtFaceCost").SetEnable(true);
            int dis = m_pxRemoteConfig.GetNumParam1ToInt("Discount" + fav.m_id, -99);
            if (dis != -99)
            {
                curUI.GetWidget("txtFaceCost").SetValue(((int)(fav.m_price*(dis/100.0f))).ToString());
            }
            else
            {
                curUI.GetWidget("txtFaceCost").SetValue(fav.m_price.ToString());
            }
            // This check runs after the numeric cost is set, so a price of -1 always ends up
            // showing the "lzl_fl1" text in place of the number.
            if (fav.m_price == -1)
            {
                curUI.GetWidget("txtFaceCost").SetValue(Localization.Get("lzl_fl1"));
            }
        }

        // Same rules as the face cost, applied to the clothing group.
        if (m_pxDoctor.UNLOCKED_CLOTHING_LIST.Contains(cgv.m_id) || selfCGV.m_id == cgv.m_id)
        {
            curUI.GetWidget("txtClothingCost").SetEnable(false);
        }
        else
        {
            curUI.GetWidget("txtClothingCost").SetEnable(true);
            int dis = m_pxRemoteConfig.GetNumParam1ToInt("Discount" + cgv.m_id, -99);
            if (dis != -99)
            {
                curUI.GetWidget("txtClothingCost").SetValue(((int)(cgv.m_price * (dis / 100.0f))).ToString());
            }
            else
            {
                curUI.GetWidget("txtClothingCost").SetValue(cgv.m_price.ToString());
            }
            if (cgv.m_price == -1)
            {
                curUI.GetWidget("txtClothingCost").SetValue(Localization.Get("lzl_fl1"));
            }
        }
    }

    /// <summary>
    /// Works out what viewDoctor's face and clothing group still cost. When nothing is left to pay
    /// it saves directly. Otherwise it asks for confirmation in a gem message box and, on success,
    /// spends the gems and unlocks the items. A price of -1 on either part aborts with a message
    /// and returns to the previous screen without saving.
    /// </summary>
    private void onSaveDoctorAvatar(DoctorVO doctorVO)
    {
            ClothingGroupVO cgv = m_pxDoctor.GetClothingGroupByID(m_pxDoctor.GetClothingGroupByAvatar(viewDoctor.m_avatarBody, viewDoctor.m_avatarArm, viewDoctor.m_avatarFoot));
            FaceAvatarVO fav = m_pxDoctor.GetFaceByString(viewDoctor.m_face);

            bool needBuyFace = !m_pxDoctor.UNLOCKED_FACE_LIST.Contains(fav.m_id);
            bool needBuyClothing = !m_pxDoctor.UNLOCKED_CLOTHING_LIST.Contains(cgv.m_id);
 
            string msg = Localization.Get("lzl_sc") + "\n\n";
            int  totalPrice = 0;

            if (needBuyFace)
            {
                // The discounted price comes from the avatar proxy. For a face, a result of 0
                // sends "09-20" with the doctor id and adds nothing to the total.
                int discount = m_pxAvatar.GetDiscountPrice(fav.m_id, fav.m_price);
                if (discount == 0)
                {
                    SendNotification("09-20", null, doctorVO.m_id);
                }
                else
                {
                    // Checked only when the discount result is non-zero. The abort box restores
                    // the UI and returns with "11-115".
                    if (fav.m_price == -1)
                    {
                        hideUI();
                        SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("lzl_fl3"), delegate()
                        {
                            resumeUI();
                            returnUI("11-115",true);
                        }, null,false));
                        return;
                    }
                    Price _price = new Price(discount, Price.PriceType.GEM);
                    msg = msg + Localization.Get("leo_279") + ": " + string.Format(Localization.Get("leo_282"), fav.m_displayName, _price.ToString()) + "\n";
                    // The face line is built here so the confirmation box can list every part
                    // being bought, each with its own GEM price text.
                    totalPrice += discount;
                }

            }
            if (needBuyClothing)
            {
                // For clothing, a discount result of 0 simply adds nothing. Unlike the face
                // branch, it sends no notification.
                int discount = m_pxAvatar.GetDiscountPrice(cgv.m_id, cgv.m_price);
                if (discount != 0)
                {
                    if (cgv.m_price == -1)
                    {
                        hideUI();
                        SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("lzl_fl3"), delegate()
                    {
                        resumeUI();
                        returnUI("11-115",true);
                    }, null, false));
                        return;
                    }
                    Price _price = new Price(discount, Price.PriceType.GEM);
                    msg = msg + Localization.Get("leo_280") + ": " + string.Format(Localization.Get("leo_282"), cgv.m_displayName, _price.ToString()) + "\n";
                    totalPrice += discount;
                }

            }

            // When the total is 0 (both parts unlocked, or both priced at 0 after discount), it
            // saves and returns with no message box.
            if (totalPrice == 0)
            {
                saveDoctorAvatar(doctorVO, fav, cgv);
                returnUI("11-115",true);
            }
            else
            {
                hideUI();
                Price price = new Price(totalPrice, Price.PriceType.GEM);
                SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), msg, delegate()
                {
                    // Runs when the purchase is confirmed. If the gem count is below the total it
                    // shows an insufficient-gems box, refreshes the labels when that box is
                    // closed, and returns before any spending or saving.
                    if (m_pxProfile.PROFILE_VO.getGemNum(false) < price._value)
                    {
                        SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_192"), string.Format(Localization.Get("lzl_scf"), price.ToString()), delegate()
                        {
                            resumeUI();
                            onAvatarChange();
                        }, null, false));
                        return;
                    }
                    string tmp = string.Empty;
                    if (needBuyFace)
                    {
                        tmp += string.Format("[{0}]", fav.m_displayName);
                    }
                    if (needBuyClothing)
                    {
                        tmp += string.Format("[{0}]", cgv.m_displayName);
                    }

                    // The avatar is saved only from this success box's callback, while the
                    // spending and unlocking below run as soon as the purchase is confirmed.
                    SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("lzl_scs"), tmp), delegate()
                    {
                        saveDoctorAvatar(doctorVO, fav, cgv);
                        resumeUI();
                        returnUI("11-115",true);
                    }, null, false));
                    m_pxProfile.SpendMoney(price);
                    // Each bought part is added to its unlocked list and sends a "17-01" event
                    // with its id and list price. BuildStaticData(true) then runs once after both
                    // parts.
                    if (needBuyClothing)
                    {
                        m_pxDoctor.UNLOCKED_CLOTHING_LIST.Add(cgv.m_id);
                        SendNotification("17-01", new EventsInfo("UseGem=>BuyClothing", cgv.m_id, cgv.m_price));
                    }
                    if (needBuyFace)
                    {
                        m_pxDoctor.UNLOCKED_FACE_LIST.Add(fav.m_id);
                        SendNotification("17-01", new EventsInfo("UseGem=>BuyDoctorFace", fav.m_id, fav.m_price));
                    }
                    m_pxDoctor.BuildStaticData(true);

                }, delegate()
                {
                    resumeUI();
                    returnUI("11-115", true);
                    onAvatarChange();
                }, false));
            }
    }

    /// <summary>
    /// Writes viewDoctor into doctorVO through the avatar proxy and refreshes the labels. It also
    /// sends "09-20" with the doctor id. The extra steps depend on whether doctorVO is the player's
    /// own avatar doctor.
    /// </summary>
    protected void saveDoctorAvatar(DoctorVO doctorVO, FaceAvatarVO fav, ClothingGroupVO cgv)
    {
            string doctorId = m_pxProfile.PROFILE_VO.m_avatarDoctor;
            // For the player's own doctor, it saves into the stored self doctor and syncs it. It
            // then compares the stored face and clothing group with the chosen fav and cgv and
            // sends one "22-01" mission trigger for each part that differs.
            if (doctorVO.m_id == doctorId)
            {
                DoctorVO selfDoctorVO = m_pxDoctor.GetDoctorById(doctorId);
                m_pxAvatar.SaveAvatar(selfDoctorVO, doctorVO);
                SendNotification("17-01", new EventsInfo("ChangeMyAvatar",string.Empty));
                m_pxDoctor.SyncSelfAvatarDoctor(true);
                ClothingGroupVO cur_cgv = m_pxDoctor.GetClothingGroupByID( m_pxDoctor.GetClothingGroupByAvatar(selfDoctorVO.m_avatarBody, selfDoctorVO.m_avatarArm, selfDoctorVO.m_avatarFoot));
                FaceAvatarVO cur_fav = m_pxDoctor.GetFaceByString(selfDoctorVO.m_face);
                if (cur_fav.m_id != fav.m_id)
                    SendNotification("22-01",new MissionTriggerVO(25, 1));
                if (cur_cgv.m_id != cgv.m_id)
                    SendNotification("22-01", new MissionTriggerVO(26, 1));
            }
            else 
            {
                // For any other doctor, a change of appearance uses up one m_clothingDoctorTicket.
                // Saving an identical look costs nothing.
                if (!m_pxAvatar.isSameAppearance(doctorVO, viewDoctor))
                {
                    m_pxProfile.PROFILE_VO.m_clothingDoctorTicket--;
                }

            }
            m_pxAvatar.SaveAvatar(doctorVO, viewDoctor);
            onAvatarChange();
            SendNotification("09-20", null,doctorVO.m_id);
    }

    //變更按鍵選取框
    private void checkKuang()
    {
        // Resolves the current face and clothing group from viewDoctor each time, so the frames
        // follow picks and random rolls alike.
        ClothingGroupVO cgv = m_pxDoctor.GetClothingGroupByID(m_pxDoctor.GetClothingGroupByAvatar(viewDoctor.m_avatarBody, viewDoctor.m_avatarArm, viewDoctor.m_avatarFoot));
        FaceAvatarVO fav = m_pxDoctor.GetFaceByString(viewDoctor.m_face);
        BaseContainer curUI = m_ui.GetWidget<BaseAutoPanel>("ClothInfo");
        LScrollView sv = curUI.GetWidget<LScrollView>("ScrollView");
        LScrollView sv2 = curUI.GetWidget<LScrollView>("ScrollView2");
        LScrollView iisv = m_ui.GetWidget<LScrollView>("ItemScrollView");

        // Each scroll view is expected to have a child named "Grid" whose children all carry a
        // ClothItem.
        UIGrid grid = sv.transform.Find("Grid").GetComponent<UIGrid>();
        UIGrid grid2 = sv2.transform.Find("Grid").GetComponent<UIGrid>();
        UIGrid grid3 = iisv.transform.Find("Grid").GetComponent<UIGrid>();
        // Only the active tab's kind is passed to showkuang, matching what the cells currently
        // hold.
        if (onface)
        {
            foreach (Transform t in grid.GetChildList())
            {
                t.GetComponent<ClothItem>().showkuang(null, fav);
            }
            foreach (Transform t in grid2.GetChildList())
            {
                t.GetComponent<ClothItem>().showkuang(null, fav);
            }
            foreach (Transform t in grid3.GetChildList())
            {
                t.GetComponent<ClothItem>().showkuang(null, fav);
            }
        }
        else
        {

            foreach (Transform t in grid.GetChildList())
            {
                t.GetComponent<ClothItem>().showkuang(cgv, null);
            }
            foreach (Transform t in grid2.GetChildList())
            {
                t.GetComponent<ClothItem>().showkuang(cgv, null);
            }
            foreach (Transform t in grid3.GetChildList())
            {
                t.GetComponent<ClothItem>().showkuang(cgv, null);
            }
        }
    }

    /// <summary>
    /// First rolls once per fixed update for five rolls. It then rolls 2 to 4 more times (the
    /// integer Random.Range excludes 5) with 0.1 to 0.2 second gaps, so 7 to 9 random avatars in
    /// total, and the last one stays in viewDoctor.
    /// </summary>
    private IEnumerator rollRandom()
    {
        int rollCount = Random.Range(2, 5);
        for (int i = 0; i < 5; i++)
        {
            onRandomAvatar();
            yield return new WaitForFixedUpdate();
        }

        for (int i = 0; i < rollCount; i++)
        {
            onRandomAvatar();
            yield return new WaitForSeconds(Random.Range(0.1f, 0.2f));
        }
    }



    /// <summary>
    /// Replaces viewDoctor with a new random doctor from the avatar proxy and redraws everything
    /// that depends on it. Saving afterwards applies this random look.
    /// </summary>
    protected void onRandomAvatar()
    {
        viewDoctor = m_pxAvatar.getRandomDoctorVO();
        curUI.GetWidget("DoctorAvatar").SetValue(viewDoctor);
        checkKuang();
        onAvatarChange();

    }

    /// <summary>
    /// Makes a deep copy by serializing to XML in memory and reading it back. T therefore has to be
    /// XmlSerializer-compatible, and only public read/write members survive the round trip.
    /// </summary>
    public static T Clone<T>(T RealObject)  
    {  
        using (Stream objStream = new MemoryStream())  
        {  
            XmlSerializer serializer = new XmlSerializer(typeof(T));  
            serializer.Serialize(objStream, RealObject);  
            // The stream must be rewound to the start before Deserialize, or it would read from
            // the end and get nothing.
            objStream.Seek(0, SeekOrigin.Begin);  
            return (T)serializer.Deserialize(objStream);  
        }  
    }  

    /// <summary>
    /// Adds every price-0 face and clothing group that is missing from the unlocked lists, so those
    /// items show no price and need no purchase. Items already unlocked are skipped, so repeated
    /// calls add no duplicates.
    /// </summary>
    protected void fixMissingAvatar()
    {
        foreach (FaceAvatarVO favo in m_pxDoctor.AVAILABLE_FACE_LIST)
        {
            if (favo.m_price == 0 && !m_pxDoctor.UNLOCKED_FACE_LIST.Contains(favo.m_id))
            {
                m_pxDoctor.UNLOCKED_FACE_LIST.Add(favo.m_id);
            }
        }
        foreach (ClothingGroupVO cgvo in m_pxDoctor.AVAILABLE_CLOTHING_GROUP_LIST)
        {
            if (cgvo.m_price == 0 && !m_pxDoctor.UNLOCKED_CLOTHING_LIST.Contains(cgvo.m_id))
            {
                m_pxDoctor.UNLOCKED_CLOTHING_LIST.Add(cgvo.m_id);
            }
        }

    }



}
