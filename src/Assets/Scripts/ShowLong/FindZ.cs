using UnityEngine;

/// <summary>
/// Makes the z coordinate equal y plus baseValue, for example y 3 and baseValue 0.5 give z 3.5. It
/// does this in local or world space, once on Awake and then every frame while isUpdate is set.
/// </summary>
public class FindZ : MonoBehaviour
{
	public bool isUpdate;
	public float baseValue;
	
	public bool isLocal = true;
	
	void Awake()
	{
		SetZ();
	}
	
	void Update () 
	{
		if(isUpdate) SetZ();
	}
	
	protected void SetZ()
	{
		if(isLocal)
		{
			transform.localPosition = new Vector3(transform.localPosition.x , 
			                                      transform.localPosition.y , 
			                                      transform.localPosition.y + baseValue);
		}
		else
		{
			transform.position = new Vector3(transform.position.x , 
			                                 transform.position.y , transform.position.y + baseValue);
		}
	}
}
