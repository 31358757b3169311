/*
 * Dresses a layered doctor figure from a DoctorVO, giving the colour layers, tail, ear, body parts
 * and ornaments each a sprite from ImageList or a colour parsed by NGUIText. For objects without a
 * BaseAutoWidget component, a remote config switch can replace the body-part sprites with one of
 * two fixed sets. SetDir mirrors the whole figure for the two downward directions.
 */
using UnityEngine;

public class Doctor : MutiSpriteItem
{
    public Animator m_animator;
    public SpriteRenderer m_lightColor,  m_darkColor, m_whiteColor;
    public SpriteRenderer m_tailColor, m_tailBgColor;

    public SpriteRenderer m_face, m_body, m_rArm, m_lArm, m_rLeg, m_lLeg;
    public SpriteRenderer m_headOrnament, m_bodyOrnament,m_ear;

    public string m_doctorId = string.Empty;

    /// <summary>
    /// Only DIR_DOWN_LEFT and DIR_DOWN_RIGHT change the scale; any other direction keeps the
    /// current facing.
    /// </summary>
    public void SetDir(int dir)
    {
        if (dir == GameDefines.DIR_DOWN_LEFT)
        {
            transform.localScale = Vector3.one;
        }
        else if (dir == GameDefines.DIR_DOWN_RIGHT)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    public void SetAvatar(DoctorVO doctorVO)
    {
        // The id is stored before the try block, so it is kept even if a later lookup throws.
        m_doctorId = doctorVO.m_id;

        try
        {
            // Hidden layers end with alpha 0; for shown layers this white colour is replaced below
            // by the parsed colour string.
            m_lightColor.color = doctorVO.m_showLightLayer ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);
            m_darkColor.color = doctorVO.m_showDarkLayer ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);
            m_whiteColor.color = doctorVO.m_showWhiteLayer ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);

            if (doctorVO.m_showDarkLayer)
            {
                m_darkColor.sprite = ImageList.Instance.GetImage(doctorVO.m_darkPattern, "DeepColour_00");
            }
            if (doctorVO.m_showWhiteLayer)
            {
                m_whiteColor.sprite = ImageList.Instance.GetImage(doctorVO.m_whitePattern, "DeepColour_00");
            }

            if (doctorVO.m_showLightLayer)
            {
                // ParseColor reads the colour string starting at offset 0.
                m_lightColor.color = NGUIText.ParseColor(doctorVO.m_lightColor, 0);
            }
            if (doctorVO.m_showDarkLayer)
            {
                m_darkColor.color = NGUIText.ParseColor(doctorVO.m_darkColor, 0);
            }
            if (doctorVO.m_showWhiteLayer)
            {
                m_whiteColor.color = NGUIText.ParseColor(doctorVO.m_whiteColor, 0);
            }

            m_tailColor.sprite = ImageList.Instance.GetImage(doctorVO.m_tailPattern, "tail_2");
            m_tailBgColor.color = NGUIText.ParseColor(doctorVO.m_tailBgColor, 0);
            m_tailColor.color = NGUIText.ParseColor(doctorVO.m_tailColor, 0);

            RemoteConfigProxy px_RemoteConfig = GameFacade.Instance.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
            var spriteFaceName = doctorVO.m_face;
            var spriteBodyName = doctorVO.m_avatarBody;
            var spriteArmName = doctorVO.m_avatarArm;
            var spriteFootName = doctorVO.m_avatarFoot;
            var spriteHeadOrnamentName = doctorVO.m_avatarHeadOrnaments;
            var spriteBodyOrnamentName = doctorVO.m_avatarBodyOrnaments;
            // Objects carrying a BaseAutoWidget component always keep the sprite names from the
            // VO.
            var autiWidget = gameObject.GetComponent<BaseAutoWidget>() != null;

            if (!autiWidget && px_RemoteConfig.IsEnable("ChristmasDoctor", false))
            {
                // Integer Range excludes its upper bound, so the roll is 0 to 5: one roll in six
                // picks the first set, and the other five pick the second set, which has no body
                // ornament.
                int random = UnityEngine.Random.Range(0, 6);
                if (random == 0)
                {
                    spriteFaceName = "圣诞老人_face";
                    spriteBodyName = "圣诞老人_body";
                    spriteArmName = "圣诞老人_arm";
                    spriteFootName = "圣诞老人_leg";
                    spriteHeadOrnamentName = "圣诞老人_head";
                    spriteBodyOrnamentName = "圣诞老人_bag";
                }
                else
                {
                    spriteFaceName = "驯鹿_face";
                    spriteBodyName = "驯鹿_body";
                    spriteArmName = "驯鹿_arm";
                    spriteFootName = "驯鹿_leg";
                    spriteHeadOrnamentName = "驯鹿_head";
                    spriteBodyOrnamentName = string.Empty;
                }
            }

            m_ear.sprite = ImageList.Instance.GetImage(doctorVO.m_ear, "ear_01");
            m_face.sprite = ImageList.Instance.GetImage(spriteFaceName, "平凡");
            m_body.sprite = ImageList.Instance.GetImage(spriteBodyName, "body");
            m_lArm.sprite = m_rArm.sprite = ImageList.Instance.GetImage(spriteArmName, "arm");
            m_lLeg.sprite = m_rLeg.sprite = ImageList.Instance.GetImage(spriteFootName, "foot");
            // An empty ornament name hides the renderer through alpha instead of assigning a
            // sprite, so the previous sprite stays attached but invisible.
            if (string.IsNullOrEmpty(spriteHeadOrnamentName))
            {
                m_headOrnament.color = new Color(1, 1, 1, 0);
            }
            else
            {
                m_headOrnament.color = new Color(1, 1, 1, 1);
                m_headOrnament.sprite = ImageList.Instance.GetImage(spriteHeadOrnamentName, string.Empty);
            }

            if (string.IsNullOrEmpty(spriteBodyOrnamentName))
            {
                m_bodyOrnament.color = new Color(1, 1, 1, 0);
            }
            else
            {
                m_bodyOrnament.color = new Color(1, 1, 1, 1);
                m_bodyOrnament.sprite = ImageList.Instance.GetImage(spriteBodyOrnamentName, string.Empty);
            }
        }
        catch (System.Exception ex)
        {
            // Any failure is logged and the method returns; assignments made before the failure
            // remain in place.
            Debug.LogError(ex.ToString());
        }

    }
}
