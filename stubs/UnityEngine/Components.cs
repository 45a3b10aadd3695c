// Stand-in for the Unity 3.x engine: Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object {
		internal GameObject owner;

		public GameObject gameObject {
			get { return owner; }
		}

		public Transform transform {
			get { return owner.transform; }
		}

		public string tag {
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public override string name {
			get { return owner.name; }
			set { owner.name = value; }
		}

		public GUITexture guiTexture { get { return owner.guiTexture; } }
		public GUIText guiText { get { return owner.guiText; } }
		public Animation animation { get { return owner.animation; } }
		public AudioSource audio { get { return owner.audio; } }
		public Collider collider { get { return owner.collider; } }
		public Renderer renderer { get { return owner.renderer; } }

		public Component GetComponent(string type) {
			return owner.GetComponent(type);
		}

		public Component GetComponent(Type type) {
			return owner.GetComponent(type);
		}

		public T GetComponent<T>() where T : Component {
			return owner.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component {
			List<T> found = new List<T>();
			foreach(Component c in owner.components)
			{
				if(c is T)
					found.Add((T)c);
			}
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : Component {
			return owner.GetComponentsInChildren<T>();
		}
	}

	public class Behaviour : Component {
		internal bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if(isEnabled == value)
					return;
				isEnabled = value;
				EnabledChanged();
			}
		}

		internal virtual void EnabledChanged() {
		}
	}

	public class MonoBehaviour : Behaviour {
		// Engine bookkeeping; never copied by Instantiate.
		internal bool awoken;
		internal bool started;
		// True after OnEnable was sent, false after OnDisable.
		internal bool enabledSent;

		internal override void EnabledChanged() {
			Messages.UpdateState(this);
		}

		// Runs the body up to its first yield at once.
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Coroutines.Start(this, routine);
		}
	}

	public class Transform : Component {
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;

		public Vector3 localPosition {
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 position {
			get {
				if(parentTransform == null)
					return localPos;
				// World position here uses only the parents' rotations and positions, since this
				// stub has no scale; Unity also applies each parent's localScale.
				return parentTransform.position + parentTransform.rotation * localPos;
			}
			set {
				if(parentTransform == null)
					localPos = value;
				else
					localPos = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
			}
		}

		public Quaternion rotation {
			get {
				if(parentTransform == null)
					return localRot;
				return parentTransform.rotation * localRot;
			}
			set {
				if(parentTransform == null)
					localRot = value;
				else
					localRot = Quaternion.Inverse(parentTransform.rotation) * value;
			}
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		// Setting it keeps the world position and rotation (Unity 3.x).
		public Transform parent {
			get { return parentTransform; }
			set {
				if(ReferenceEquals(parentTransform, value))
					return;
				for(Transform t = value; (object)t != null; t = t.parentTransform)
				{
					if(ReferenceEquals(t, this))
						return;
				}
				Vector3 pos = position;
				Quaternion rot = rotation;
				if((object)parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if((object)value != null)
					value.children.Add(this);
				position = pos;
				rotation = rot;
			}
		}

		public Transform root {
			get {
				Transform t = this;
				while((object)t.parentTransform != null)
					t = t.parentTransform;
				return t;
			}
		}

		public int GetChildCount() {
			return children.Count;
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		// A slash separated path relative to this transform; inactive children included.
		public Transform Find(string name) {
			Transform t = this;
			foreach(string part in name.Split('/'))
			{
				if(part.Length == 0)
					continue;
				Transform next = null;
				foreach(Transform child in t.children)
				{
					if(child.name == part)
					{
						next = child;
						break;
					}
				}
				if(next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) {
			return Find(name);
		}

		public Vector3 TransformDirection(Vector3 direction) {
			return rotation * direction;
		}

		// The Unity 3.x overload: turns around a world axis through the object's own position.
		public void RotateAround(Vector3 axis, float angle) {
			rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
	}
}
