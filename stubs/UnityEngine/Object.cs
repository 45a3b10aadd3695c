// Stand-in for the Unity 3.x engine: the root Object, with fake null, Destroy, DontDestroyOnLoad and Instantiate.
namespace UnityEngine
{
	public class Object {
		private string objectName;
		// Set once the object is really gone; from then on it compares equal to null.
		internal bool destroyed;
		// Set while its OnDisable and OnDestroy are being sent.
		internal bool dying;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool IsNull(Object o) {
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b) {
			if((object)a == null || (object)b == null)
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			Object o = other as Object;
			if((object)o == null && other != null)
				return false;
			return this == o;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj) {
			Engine.Destroy(obj);
		}

		// Keeps the root of the object across Application.LoadLevel.
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if((object)c != null)
				go = c.gameObject;
			if((object)go != null)
				go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) {
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Instantiate(original, true, position, rotation);
		}
	}
}
