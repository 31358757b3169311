// Stand-in for Unity's 2D colliders: no physics runs; a collider keeps its enabled state, and a box is one unit of its
// object's scale around its position.
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }

	public static class Physics2D
	{
		/// <summary>The active colliders whose box holds the point.</summary>
		public static Collider2D[] OverlapPointAll(Vector2 point) {
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled && Holds(c.transform, point)).ToArray();
		}

		internal static bool Holds(Transform t, Vector2 point) {
			Vector3 half = t.lossyScale * 0.5f;
			return Mathf.Abs(point.x - t.position.x) <= Mathf.Abs(half.x) && Mathf.Abs(point.y - t.position.y) <= Mathf.Abs(half.y);
		}
	}
}
