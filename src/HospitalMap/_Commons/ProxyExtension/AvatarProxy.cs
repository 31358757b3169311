/*
 * Helps the avatar screens edit a doctor VO. It copies clothing groups or the whole look between
 * doctors, compares two looks field by field, and builds a random look from DoctorProxy's
 * patterns, colours, clothing and faces. It also prices items with an optional remote-config
 * percentage. newClothFaceLis and refreshClothFaceLis keep the save data's seen lists of clothing
 * group and face ids in step with DoctorProxy's available lists. refreshClothFaceLis relies on
 * both lists being non-null, as newClothFaceLis leaves them.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;

public class AvatarProxy : Proxy
{
	public AvatarProxy() : base("proxy_avatar")
    {

    }

    /// <summary>
    /// Copies only the five clothing slots; the doctor's pattern, colour, ear and face fields are
    /// left as they were.
    /// </summary>
    public void SetDoctorCGV(DoctorVO doctor, ClothingGroupVO cgv)
    {
        doctor.m_avatarBody = cgv.m_avatarBody;
        doctor.m_avatarArm = cgv.m_avatarArm;
        doctor.m_avatarFoot = cgv.m_avatarFoot;
        doctor.m_avatarHeadOrnaments = cgv.m_avatarHeadOrnaments;
        doctor.m_avatarBodyOrnaments = cgv.m_avatarBodyOrnaments;
    }

    /// <summary>
    /// Looks up the Discount&lt;id&gt; entry; -99 is the default that marks no entry, so the price
    /// stays whole. Otherwise percent is the share of the price paid: price 200 with percent 80
    /// gives 200 * 0.8 = 160. The int cast drops any fraction, so 99 at 50 gives 49.
    /// </summary>
    public int GetDiscountPrice(string id, int price)
    {
        RemoteConfigProxy rcp = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
        int percent = rcp.GetNumParam1ToInt("Discount" + id, -99);
        // 没配表, 表示没有特供
        if (percent != -99)
            return (int)(price * (percent / 100f));
        else
            return price;
    }

    /// <summary>
    /// Copies the eighteen appearance fields from B into A, the same set isSameAppearance compares,
    /// so the copy then matches its source.
    /// </summary>
    public void SaveAvatar(DoctorVO A, DoctorVO B) {
        A.m_showLightLayer = B.m_showLightLayer;
        A.m_showDarkLayer = B.m_showDarkLayer;
        A.m_showWhiteLayer = B.m_showWhiteLayer;
        A.m_darkPattern = B.m_darkPattern;
        A.m_whitePattern = B.m_whitePattern;
        A.m_tailPattern = B.m_tailPattern;
        A.m_lightColor = B.m_lightColor;
        A.m_darkColor = B.m_darkColor;
        A.m_whiteColor = B.m_whiteColor;
        A.m_tailBgColor = B.m_tailBgColor;
        A.m_tailColor = B.m_tailColor;
        A.m_ear = B.m_ear;
        A.m_face = B.m_face;
        A.m_avatarArm = B.m_avatarArm;
        A.m_avatarBody = B.m_avatarBody; 
        A.m_avatarBodyOrnaments = B.m_avatarBodyOrnaments; 
        A.m_avatarFoot = B.m_avatarFoot; 
        A.m_avatarHeadOrnaments = B.m_avatarHeadOrnaments;
    }

    /// <summary>
    /// Returns false at the first of those eighteen fields that differs, and true only when all of
    /// them match.
    /// </summary>
    public bool isSameAppearance(DoctorVO A, DoctorVO B) {
        if (A.m_face != B.m_face)
            return false;
        if (A.m_avatarArm != B.m_avatarArm)
            return false;
        if (A.m_avatarBody != B.m_avatarBody)
            return false; 
        if (A.m_avatarBodyOrnaments != B.m_avatarBodyOrnaments)
            return false;   
        if (A.m_avatarFoot != B.m_avatarFoot)
            return false;    
        if (A.m_avatarHeadOrnaments != B.m_avatarHeadOrnaments)
            return false;
    
        if (A.m_showLightLayer != B.m_showLightLayer)
            return false;
        if (A.m_showDarkLayer != B.m_showDarkLayer)
            return false;
        if (A.m_showWhiteLayer != B.m_showWhiteLayer)
            return false;
        if (A.m_darkPattern != B.m_darkPattern)
            return false;
        if (A.m_whitePattern != B.m_whitePattern)
            return false;
        if (A.m_tailPattern != B.m_tailPattern)
            return false;
        if (A.m_lightColor != B.m_lightColor)
            return false;
        if (A.m_darkColor != B.m_darkColor)
            return false;
        if (A.m_whiteColor != B.m_whiteColor)
            return false;
        if (A.m_tailBgColor != B.m_tailBgColor)
            return false;
        if (A.m_tailColor != B.m_tailColor)
            return false;
        if (A.m_ear != B.m_ear)
            return false;

        return true;
    }

    /// <summary>
    /// Builds a fresh DoctorVO from three draws on DoctorProxy: a cat pattern that decides which
    /// layers show, then a colour group, then a clothing group and a face picked without weighting.
    /// </summary>
    public DoctorVO getRandomDoctorVO() {
        DoctorProxy dp = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        DoctorVO tempVO = new DoctorVO ();

        CatPatternVO tempCatPatternVO = dp.GetRandomCatPattern();
        tempVO.m_showLightLayer = tempCatPatternVO.m_showLightLayer;
        tempVO.m_showDarkLayer = tempCatPatternVO.m_showDarkLayer;
        tempVO.m_showWhiteLayer = tempCatPatternVO.m_showWhiteLayer;
        // Dark and white patterns are drawn only when their layer shows, and a hidden layer gets
        // an empty pattern. A tail pattern is always drawn.
        tempVO.m_darkPattern = tempCatPatternVO.m_showDarkLayer ? tempCatPatternVO.m_darkPatterns[Random.Range(0, tempCatPatternVO.m_darkPatterns.Length)] : string.Empty;
        tempVO.m_whitePattern = tempCatPatternVO.m_showWhiteLayer ? tempCatPatternVO.m_whitePatterns[Random.Range(0, tempCatPatternVO.m_whitePatterns.Length)] : string.Empty;
        tempVO.m_tailPattern = tempCatPatternVO.m_tailPatterns[Random.Range(0, tempCatPatternVO.m_tailPatterns.Length)];

        ColorGroupVO tempColorVO = dp.GetRandomColorGroup();
        tempVO.m_lightColor = tempColorVO.m_lightColors[Random.Range(0, tempColorVO.m_lightColors.Length)];
        tempVO.m_darkColor = tempColorVO.m_darkColors[Random.Range(0, tempColorVO.m_darkColors.Length)];
        tempVO.m_whiteColor = tempColorVO.m_whiteColors[Random.Range(0, tempColorVO.m_whiteColors.Length)];
        // Tail background and tail colour are each drawn on their own from the colours of visible
        // layers, so they may be equal. With only the light layer shown, both take the light
        // colour.
        List<string> tempList = new List<string>();
        if (tempVO.m_showLightLayer)
        tempList.Add(tempVO.m_lightColor);
        if (tempVO.m_showDarkLayer)
        tempList.Add(tempVO.m_darkColor);
        if (tempVO.m_showWhiteLayer)
        tempList.Add(tempVO.m_whiteColor);
        tempVO.m_tailBgColor = tempList[Random.Range(0, tempList.Count)];
        tempVO.m_tailColor = tempList[Random.Range(0, tempList.Count)];
        tempVO.m_ear = tempColorVO.m_ears[Random.Range(0, tempColorVO.m_ears.Length)];

        ClothingGroupVO tempClothingGroupVO = dp.GetRandomClothingGroupWithoutWeight();
        tempVO.m_avatarBody = tempClothingGroupVO.m_avatarBody;
        tempVO.m_avatarArm = tempClothingGroupVO.m_avatarArm;
        tempVO.m_avatarFoot = tempClothingGroupVO.m_avatarFoot;
        tempVO.m_avatarHeadOrnaments = tempClothingGroupVO.m_avatarHeadOrnaments;
        tempVO.m_avatarBodyOrnaments = tempClothingGroupVO.m_avatarBodyOrnaments;

        FaceAvatarVO tempFaceAvatarVO = dp.GetRandomFaceWithoutWeight();
        tempVO.m_face = tempFaceAvatarVO.m_avatar;


        return tempVO;
    }

    public void newClothFaceLis()
    {
        SaveDataProxy saveDataProxy = GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        // Seeds a missing or empty seen list with every currently available id, so content present
        // at that point is recorded as seen.
        if (saveDataProxy.m_allSavedata.m_haveSeeClothingGroupsId == null || saveDataProxy.m_allSavedata.m_haveSeeClothingGroupsId.Count == 0)
        {
            // Keeps an existing empty list instead of replacing it; only a null list gets a new
            // one.
            saveDataProxy.m_allSavedata.m_haveSeeClothingGroupsId = saveDataProxy.m_allSavedata.m_haveSeeClothingGroupsId ?? new List<string>();
            foreach (ClothingGroupVO one in doctorProxy.AVAILABLE_CLOTHING_GROUP_LIST)
            {
				saveDataProxy.m_allSavedata.m_haveSeeClothingGroupsId.Add(one.m_id);
            }
        }
        if (saveDataProxy.m_allSavedata.m_haveSeeFaceAvatarsId == null || saveDataProxy.m_allSavedata.m_haveSeeFaceAvatarsId.Count == 0)
        {
            saveDataProxy.m_allSavedata.m_haveSeeFaceAvatarsId = saveDataProxy.m_allSavedata.m_haveSeeFaceAvatarsId ?? new List<string>();
            foreach (FaceAvatarVO one in doctorProxy.AVAILABLE_FACE_LIST)
            {
				saveDataProxy.m_allSavedata.m_haveSeeFaceAvatarsId.Add(one.m_id);
            }
        }
    }

    /// <summary>
    /// Appends available ids not yet in each seen list and skips ones already there, so this method
    /// adds no id twice. Contains makes each check a linear scan.
    /// </summary>
    public void refreshClothFaceLis()
    {
        SaveDataProxy saveDataProxy = GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        foreach (ClothingGroupVO one in doctorProxy.AVAILABLE_CLOTHING_GROUP_LIST)
        {
            if (!saveDataProxy.m_allSavedata.m_haveSeeClothingGroupsId.Contains(one.m_id))
            {
				saveDataProxy.m_allSavedata.m_haveSeeClothingGroupsId.Add(one.m_id);
            }
        }

        foreach (FaceAvatarVO one in doctorProxy.AVAILABLE_FACE_LIST)
        {
            if (!saveDataProxy.m_allSavedata.m_haveSeeFaceAvatarsId.Contains(one.m_id))
            {
				saveDataProxy.m_allSavedata.m_haveSeeFaceAvatarsId.Add(one.m_id);
            }
        }
    }
}
