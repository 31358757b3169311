using UnityEngine;

public class CheatDetectors : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void DetectSpeedHack()
	{
		GameFacade.Instance.SendNotification("17-01", new EventsInfo("SpeedHackCheat", string.Empty));
	}

	public void DetectObscuredCheating()
	{
		GameFacade.Instance.SendNotification("17-01",new EventsInfo("ObscuredCheat",string.Empty));

	}
}
