// Stand-in for Unity's 2D colliders: no physics runs; a collider keeps its enabled state.
namespace UnityEngine
{
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }
}
