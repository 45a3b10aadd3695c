// Stand-in for the Unity 3.x engine: GameObject, its components, active flag, messages and finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool isActive = true;
		// The root of a prefab made by Engine.Prefab: it and its children are outside the scene.
		internal bool prefab;
		// Kept across level loads (DontDestroyOnLoad).
		internal bool keep;
		private Transform trans;
		private string objectTag = "Untagged";

		public GameObject(string name) {
			this.name = name;
			trans = new Transform();
			trans.owner = this;
			components.Add(trans);
			Engine.Register(this);
		}

		public Transform transform {
			get { return trans; }
		}

		public string tag {
			get { return objectTag; }
			set { objectTag = value; }
		}

		// Unity 3.x: the object's own flag; children keep theirs.
		public bool active {
			get { return isActive; }
			set {
				if(isActive == value)
					return;
				isActive = value;
				Engine.ActiveChanged(this);
			}
		}

		public void SetActiveRecursively(bool state) {
			active = state;
			foreach(Transform child in trans.children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		// A scene object: not destroyed and not under a prefab root.
		internal bool InScene {
			get { return !destroyed && !trans.root.gameObject.prefab; }
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// Matches the component type's name, e.g. "StartFactory" or "CharacterController".
		public Component GetComponent(string type) {
			foreach(Component c in components)
			{
				if(c.GetType().Name == type)
					return c;
			}
			return null;
		}

		public Component GetComponent(Type type) {
			foreach(Component c in components)
			{
				if(type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component {
			return GetComponent(typeof(T)) as T;
		}

		// This object and all its descendants, inactive ones included.
		public T[] GetComponentsInChildren<T>() where T : Component {
			List<T> found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> found) where T : Component {
			found.AddRange(trans.GetComponents<T>());
			foreach(Transform child in trans.children)
				child.gameObject.CollectInChildren(found);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			Engine.Attach(this, c);
			Engine.ComponentAdded(c);
			return c;
		}

		// Calls the method on every script of the object.
		public void SendMessage(string methodName, object value) {
			Messages.SendToObject(this, methodName, new object[] { value });
		}

		// By name; active scene objects only.
		public static GameObject Find(string name) {
			foreach(GameObject go in Engine.objects)
			{
				if(go.isActive && go.name == name && go.InScene)
					return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) {
			foreach(GameObject go in Engine.objects)
			{
				if(go.isActive && go.objectTag == tag && go.InScene)
					return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> found = new List<GameObject>();
			foreach(GameObject go in Engine.objects)
			{
				if(go.isActive && go.objectTag == tag && go.InScene)
					found.Add(go);
			}
			return found.ToArray();
		}
	}
}
