// Stand-in for NGUI's TypewriterEffect: it writes its label's text letter by letter on screen. Nothing is drawn
// here, so the label keeps its whole text; the component keeps the speed the scripts set.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public float fadeInTime;
}
