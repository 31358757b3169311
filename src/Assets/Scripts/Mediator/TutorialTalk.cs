using UnityEngine;

// A talk bubble of the tutorial view: a tap on it says that the player read it (16-01 .. 16-11).
public class TutorialTalk : MonoBehaviour
{
	public string m_notification;

	void OnClick()
	{
		GameFacade.Instance.SendNotification(m_notification);
	}
}
