// Stand-in for the Unity 3.x engine: the host-facing Engine (levels, frames, input, output) that plays the engine's part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// Not Unity's: used only by the host and the tests.
	public static class Engine {
		// Every GameObject (scene ones and prefabs) and every script, in creation order.
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		internal static int pendingLevel = -1;
		// True while a level builder runs: new objects get no messages until it returns.
		internal static bool building;
		private static int immediateDestroys;
		private static List<Object> pendingDestroys = new List<Object>();
		private static Dictionary<int, Action> levels = new Dictionary<int, Action>();
		private static HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static List<string> printed = new List<string>();

		public static void Print(string line) {
			printed.Add(line);
			Console.WriteLine(line);
		}

		public static void RegisterLevel(int index, Action build) {
			levels[index] = build;
		}

		// Destroys every object at once and forgets all frame state; keeps the levels, and PlayerPrefs in their file.
		public static void Reset() {
			immediateDestroys++;
			try
			{
				foreach(GameObject go in objects.ToArray())
				{
					if(!go.destroyed && go.transform.parent == null)
						DestroyNow(go);
				}
			}
			finally
			{
				immediateDestroys--;
			}
			objects.Clear();
			scripts.Clear();
			pendingDestroys.Clear();
			pendingLevel = -1;
			building = false;
			Coroutines.running.Clear();
			Input.Reset();
			overlaps.Clear();
			GUI.Reset();
			Time.gameTime = 0;
			Time.realTime = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Random.rng = new System.Random(0);
			platform = RuntimePlatform.Android;
			Application.loadedLevel = 0;
			PlayerPrefs.values = null;
			printed.Clear();
		}

		// An immediate load, as at the end of a frame.
		public static void LoadLevel(int index) {
			Action build;
			if(!levels.TryGetValue(index, out build))
				throw new ArgumentException("Level " + index + " is not registered");
			pendingLevel = -1;
			immediateDestroys++;
			try
			{
				foreach(GameObject go in objects.ToArray())
				{
					if(!go.destroyed && go.transform.parent == null && !go.keep && !go.prefab)
						DestroyNow(go);
				}
			}
			finally
			{
				immediateDestroys--;
			}
			Application.loadedLevel = index;
			building = true;
			try
			{
				build();
			}
			finally
			{
				building = false;
			}
			foreach(MonoBehaviour mb in scripts.ToArray())
			{
				if(!mb.destroyed && mb.gameObject.InScene)
					Messages.Awake(mb);
			}
			foreach(MonoBehaviour mb in scripts.ToArray())
				Messages.UpdateState(mb);
		}

		// A root object outside the scene, for Instantiate.
		public static GameObject Prefab(string name) {
			GameObject go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		public static void Step(float dt) {
			Time.deltaTime = dt * Time.timeScale;
			Time.gameTime += Time.deltaTime;
			Time.realTime += dt;
			Time.frameCount++;
			Input.NextFrame();
			MonoBehaviour[] frameScripts = scripts.ToArray();

			Physics();

			foreach(MonoBehaviour mb in frameScripts)
			{
				if(!mb.started && Live(mb))
				{
					mb.started = true;
					Messages.Send(mb, "Start", null);
				}
			}
			foreach(MonoBehaviour mb in frameScripts)
			{
				if(!Live(mb))
					continue;
				if(!mb.started)
				{
					mb.started = true;
					Messages.Send(mb, "Start", null);
				}
				Messages.Send(mb, "Update", null);
			}

			Coroutines.Resume();

			foreach(MonoBehaviour mb in frameScripts)
			{
				if(mb.started && Live(mb))
					Messages.Send(mb, "OnGUI", null);
			}

			while(pendingDestroys.Count > 0)
			{
				Object obj = pendingDestroys[0];
				pendingDestroys.RemoveAt(0);
				DestroyNow(obj);
			}
			if(pendingLevel >= 0)
				LoadLevel(pendingLevel);
		}

		// Frames of 1/30 s until that much time has passed.
		public static void Run(float seconds) {
			int frames = (int)Math.Ceiling(seconds * 30 - 1e-3);
			for(int i = 0; i < frames; i++)
				Step(1f / 30f);
		}

		public static void Key(KeyCode key) {
			Input.QueueKey(key);
		}

		public static void Touch(float x, float y) {
			Input.QueueTouch(x, y);
		}

		public static void Drag(float x, float y) {
			Input.QueueDrag(x, y);
		}

		public static void Release() {
			Input.QueueRelease();
		}

		// OnMouseDown to the active scene object of that name whose GUITexture is enabled (or that has none).
		public static bool Click(string name) {
			foreach(GameObject go in objects.ToArray())
			{
				if(!go.isActive || go.name != name || !go.InScene)
					continue;
				GUITexture t = go.guiTexture;
				if(t != null && !t.enabled)
					continue;
				Messages.SendToObject(go, "OnMouseDown", null);
				return true;
			}
			return false;
		}

		public static void Pause(bool paused) {
			foreach(GameObject go in objects.ToArray())
			{
				if(go.isActive && go.InScene)
					Messages.SendToObject(go, "OnApplicationPause", new object[] { paused });
			}
		}

		// One line for each enabled GUITexture and GUIText of the active scene objects.
		public static List<string> ScreenLines() {
			List<string> lines = new List<string>();
			foreach(GameObject go in objects)
			{
				if(!go.isActive || !go.InScene)
					continue;
				foreach(Component c in go.components)
				{
					GUITexture t = c as GUITexture;
					GUIText g = c as GUIText;
					if(t != null && t.enabled)
						lines.Add(go.name + ": " + (t.texture != null ? t.texture.name : "(none)"));
					else if(g != null && g.enabled)
						lines.Add(go.name + ": \"" + g.text + "\"");
				}
			}
			return lines;
		}

		internal static void Register(GameObject go) {
			objects.Add(go);
		}

		internal static void Attach(GameObject go, Component c) {
			c.owner = go;
			go.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb != null)
				scripts.Add(mb);
		}

		// AddComponent at run time: Awake at once, then OnEnable if the object is active.
		internal static void ComponentAdded(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb == null || building || !c.gameObject.InScene)
				return;
			Messages.Awake(mb);
			Messages.UpdateState(mb);
		}

		internal static void ActiveChanged(GameObject go) {
			foreach(Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null)
					Messages.UpdateState(mb);
			}
			if(!go.isActive)
				Coroutines.Stop(go, null);
		}

		private static bool Live(MonoBehaviour mb) {
			return !mb.destroyed && mb.awoken && mb.isEnabled && mb.gameObject.isActive && mb.gameObject.InScene;
		}

		internal static void Destroy(Object obj) {
			if(!obj)
				return;
			if(immediateDestroys > 0)
				DestroyNow(obj);
			else if(!pendingDestroys.Contains(obj))
				pendingDestroys.Add(obj);
		}

		// OnDisable, OnDestroy, then gone: children too, and removed from the parent.
		private static void DestroyNow(Object obj) {
			if(obj.destroyed || obj.dying)
				return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if(go != null)
			{
				List<GameObject> all = new List<GameObject>();
				Collect(go, all);
				foreach(GameObject g in all)
					g.dying = true;
				foreach(GameObject g in all)
				{
					foreach(Component c in g.components.ToArray())
					{
						if(c is MonoBehaviour)
							Messages.UpdateState((MonoBehaviour)c);
					}
				}
				foreach(GameObject g in all)
				{
					foreach(Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if(mb != null && mb.awoken)
							Messages.Send(mb, "OnDestroy", null);
					}
				}
				go.transform.parent = null;
				foreach(GameObject g in all)
				{
					g.destroyed = true;
					foreach(Component c in g.components)
						c.destroyed = true;
					Coroutines.Stop(g, null);
				}
				objects.RemoveAll(o => o.destroyed);
				scripts.RemoveAll(s => s.destroyed);
			}
			else if(comp != null)
			{
				// Destroying a Transform silently does nothing here; Unity also keeps the
				// Transform but logs an error.
				if(comp is Transform)
					return;
				MonoBehaviour mb = comp as MonoBehaviour;
				comp.dying = true;
				if(mb != null)
				{
					Messages.UpdateState(mb);
					if(mb.awoken)
						Messages.Send(mb, "OnDestroy", null);
					Coroutines.Stop(null, mb);
					scripts.Remove(mb);
				}
				comp.gameObject.components.Remove(comp);
				comp.destroyed = true;
			}
			else
			{
				obj.destroyed = true;
			}
		}

		private static void Collect(GameObject go, List<GameObject> all) {
			all.Add(go);
			foreach(Transform child in go.transform.children)
				Collect(child.gameObject, all);
		}

		// Spheres: enabled colliders of active scene objects, at least one a trigger, closer than the sum of radii.
		private static void Physics() {
			List<Collider> colliders = new List<Collider>();
			foreach(GameObject go in objects)
			{
				if(!go.isActive || !go.InScene)
					continue;
				foreach(Component c in go.components)
				{
					Collider col = c as Collider;
					if(col != null && col.enabled)
						colliders.Add(col);
				}
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider, bool)> touching = new List<(Collider, Collider, bool)>();
			for(int i = 0; i < colliders.Count; i++)
			{
				Collider a = colliders[i];
				for(int j = i + 1; j < colliders.Count; j++)
				{
					Collider b = colliders[j];
					if(ReferenceEquals(a.gameObject, b.gameObject) || (!a.isTrigger && !b.isTrigger))
						continue;
					float reach = a.radius + b.radius;
					if((a.transform.position - b.transform.position).sqrMagnitude > reach * reach)
						continue;
					now.Add((a, b));
					touching.Add((a, b, !overlaps.Contains((a, b))));
				}
			}
			overlaps = now;
			// Only OnTriggerEnter and OnTriggerStay are sent, so a pair that stops touching gets
			// no OnTriggerExit, and no Rigidbody is needed; Unity sends OnTriggerExit and needs a
			// Rigidbody on one of the two objects.
			foreach((Collider a, Collider b, bool enter) in touching)
			{
				string message = enter ? "OnTriggerEnter" : "OnTriggerStay";
				if(a)
					Messages.SendToObject(a.gameObject, message, new object[] { b });
				if(b)
					Messages.SendToObject(b.gameObject, message, new object[] { a });
			}
		}
	}
}
