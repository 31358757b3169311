/*
 * Picks the logo sprite by system language on Awake: the ROC name for Traditional Chinese, the PRC
 * name otherwise.
 */
using UnityEngine;

public class LogoLocalize : MonoBehaviour 
{
    public string m_spritePRC;
    public string m_spriteROC;
 
	// Use this for initialization
	void Awake () 
    {
        // MakePixelPerfect resizes the transform, so the scale is saved here and restored
        // afterwards.
        var scale = transform.localScale;
        UISprite sprite = gameObject.GetComponent<UISprite>();
	    if( Application.systemLanguage == SystemLanguage.ChineseTraditional )
	    {
            sprite.spriteName = m_spriteROC;
	    }
	    else 
	    {
            sprite.spriteName = m_spritePRC;    
	    }
        sprite.MakePixelPerfect();
        transform.localScale = scale;
	}
}
