// Stand-in for the KTPlay SDK (community/rewards service): its scene component does nothing.
using UnityEngine;

public class KTPlay : MonoBehaviour { }
