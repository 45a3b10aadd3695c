// Stand-in for the Unity 3.x engine: colliders (spheres of a radius), the character controller and hit records.
namespace UnityEngine
{
	public class Collider : Component {
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		// Host field: the collider is a sphere of this radius around the transform's position.
		public float radius = 0.5f;
	}

	public class CharacterController : Collider {
		// Moves the transform over a flat floor at y = 0.
		public void Move(Vector3 motion) {
			Vector3 p = transform.position + motion;
			if(p.y <= 0)
				p.y = 0;
			transform.position = p;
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
