/*
 * Builds a layered doctor avatar from a DoctorVO. Three overlay layers (light, dark and white) are
 * made fully transparent when their flag is off, or else given a texture and a parsed tint. Ear,
 * face, body and both arms take sprites from ImageList. Head and body ornaments are hidden by
 * alpha 0 when their id is empty.
 */
using UnityEngine;

public class DoctorUI : MonoBehaviour 
{
    // 受光
    public UI2DSprite m_lightColor = null;

    // 暗部纹理
    public UI2DSprite m_darkColor = null;

    // 反光
    public UI2DSprite m_whiteColor = null;

    // 脸
    public UI2DSprite m_face = null;

    // 身体
    public UI2DSprite m_body = null;

    // 右手臂
    public UI2DSprite m_rArm = null;

    // 左手臂
    public UI2DSprite m_lArm = null;

    // 头饰
    public UI2DSprite m_headOrnament = null;

    // 身饰
    public UI2DSprite m_bodyOrnament = null;

    // 耳饰
    public UI2DSprite m_ear = null;

    public void SetAvatar(DoctorVO doctorVO)
    {
        // The white, alpha-1 value set here for an enabled layer is overwritten by the parsed
        // colour below; a disabled layer keeps alpha 0 and its old sprite.
        m_lightColor.color = doctorVO.m_showLightLayer ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0);
        m_darkColor.color = doctorVO.m_showDarkLayer ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0);
        m_whiteColor.color = doctorVO.m_showWhiteLayer ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0);

        if (doctorVO.m_showDarkLayer)
        {
            m_darkColor.sprite2D = ImageList.Instance.GetImage(doctorVO.m_darkPattern, "DeepColour_00");
        }

        if (doctorVO.m_showWhiteLayer)
        {
            m_whiteColor.sprite2D = ImageList.Instance.GetImage(doctorVO.m_whitePattern, "DeepColour_00");
        }

        if (doctorVO.m_showLightLayer)
        {
            m_lightColor.color = NGUIText.ParseColor(doctorVO.m_lightColor);
        }

        if (doctorVO.m_showDarkLayer)
        {
            m_darkColor.color = NGUIText.ParseColor(doctorVO.m_darkColor);
        }

        if (doctorVO.m_showWhiteLayer)
        {
            m_whiteColor.color = NGUIText.ParseColor(doctorVO.m_whiteColor);
        }

        m_ear.sprite2D = ImageList.Instance.GetImage(doctorVO.m_ear, "ear_01");
        m_face.sprite2D = ImageList.Instance.GetImage(doctorVO.m_face, "平凡");
        m_body.sprite2D = ImageList.Instance.GetImage(doctorVO.m_avatarBody, "body");
        m_lArm.sprite2D = ImageList.Instance.GetImage(doctorVO.m_avatarArm, "arm");
        // Both arms use the same sprite name.
        m_rArm.sprite2D = ImageList.Instance.GetImage(doctorVO.m_avatarArm, "arm");

        if (string.IsNullOrEmpty(doctorVO.m_avatarHeadOrnaments))
        {
            m_headOrnament.color = new Color(1f, 1f, 1f, 0);
        }
        else
        {
            m_headOrnament.color = new Color(1f, 1f, 1f, 1f);
            // If no sprite comes back, the ornament is still made opaque but keeps its previous
            // sprite and position.
            Sprite s = ImageList.Instance.GetImage(doctorVO.m_avatarHeadOrnaments, string.Empty);
            if (s != null)
            {
                m_headOrnament.sprite2D = s;
                m_headOrnament.MakePixelPerfect();

                float pivotX = s.pivot.x;
                float pivotY = s.pivot.y;
                // The sprite pivot offsets a fixed anchor so each ornament lines up: a pivot of
                // (10, 20) gives a position of (-14.974, 13.6495).
                m_headOrnament.transform.localPosition = new Vector3(-4.974f - pivotX, 33.6495f - pivotY, 0);
            }
        }

        if (string.IsNullOrEmpty(doctorVO.m_avatarBodyOrnaments))
        {
            m_bodyOrnament.color = new Color(1f, 1f, 1f, 0);
        }
        else
        {
            m_bodyOrnament.color = new Color(1f, 1f, 1f, 1f);
            // Unlike the head ornament, it is neither resized nor moved.
            m_bodyOrnament.sprite2D = ImageList.Instance.GetImage(doctorVO.m_avatarBodyOrnaments, string.Empty);
        }
    }
}
