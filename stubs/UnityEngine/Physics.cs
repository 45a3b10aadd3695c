// Stand-in for the Unity 3.x engine: colliders (spheres of a radius), the character controller and hit records.
namespace UnityEngine
{
	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		// Host field: the collider is a sphere of this radius around the transform's position.
		public float radius = 0.5f;
	}

	public enum CollisionFlags {
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public class CharacterController : Collider {
		// Moves the transform over a flat floor at y = 0.
		public CollisionFlags Move(Vector3 motion) {
			Vector3 p = transform.position + motion;
			CollisionFlags flags = CollisionFlags.None;
			if(p.y <= 0)
			{
				p.y = 0;
				flags = CollisionFlags.Below;
			}
			transform.position = p;
			return flags;
		}
	}

	public class Collision {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
	}

	public class ControllerColliderHit {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
	}
}
