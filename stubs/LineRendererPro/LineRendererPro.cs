// Stand-in for LineRenderer Pro (TheKnightsOfUnity): a line drawn through its points. Nothing is drawn here;
// the points (Transforms) are what the East World reads for its roads.
using System.Collections.Generic;
using UnityEngine;

namespace TheKnightsOfUnity.LineRendererPro
{
	public class LineRendererPro : MonoBehaviour
	{
		public List<Transform> linePoints = new List<Transform>();
	}
}
