/*
 * On each enable, shows every object in Objs independently with chance Probability; 0 or less
 * hides all, above 1 shows all.
 */
using UnityEngine;

public class RandomShowObject : MonoBehaviour 
{
    public GameObject[] Objs;
    public float Probability;
    
    void Start () {
    }
    void Update () {
    }

    void OnEnable()
    {
        DoRandom();
    }

    void DoRandom()
    {
        foreach(var obj in Objs)
        {
            obj.SetActive(Random.value < Probability);
        }
    }
}
