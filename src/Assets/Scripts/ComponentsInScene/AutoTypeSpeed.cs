using UnityEngine;

public class AutoTypeSpeed : MonoBehaviour 
{

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable()
	{
		SetSpeed();
	}

	void  SetSpeed()
	{
		TypewriterEffect effect = gameObject.GetComponent<TypewriterEffect>();
		if(effect == null)
			return;
		bool isEastAsiaLanguage =  LocalizeMgr.SharedInstance.IsEastAsiaLanguage;
		effect.charsPerSecond = isEastAsiaLanguage?35:105;
	}
}
