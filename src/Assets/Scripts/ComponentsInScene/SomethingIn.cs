/*
 * Logs any 2D trigger entry and sends notification "33-14" with this object's name.
 */
using UnityEngine;

public class SomethingIn : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other)
	{
		Debug.Log(other.name);
		GameFacade.Instance.SendNotification("33-14", null, name);
	}
}
