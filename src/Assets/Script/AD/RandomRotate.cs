/*
 * Sets a random local rotation each time the object is enabled, each axis picked independently
 * between m_form and m_to.
 */
using UnityEngine;

public class RandomRotate : MonoBehaviour {
    public Vector3 m_form;
    public Vector3 m_to;


    void OnEnable()
    {
        RotateNow();
    }
	
    void RotateNow()
    {
        // Float Random.Range includes both ends.
        var rotation = new Vector3(Random.Range(m_form.x, m_to.x),
                                   Random.Range(m_form.y, m_to.y),
                                   Random.Range(m_form.z, m_to.z));

        this.transform.localEulerAngles = rotation;
    }
}
