// Stand-in for the Unity 3.x engine: Instantiate, which clones a hierarchy and remaps references into it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner {
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation) {
			if(!original)
				throw new ArgumentException("The object to instantiate is null.");
			// Only a GameObject can be cloned here, since any other Object fails this cast; Unity
			// also accepts a Component, clones its GameObject and returns the copied component.
			GameObject source = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CloneTree(source, null, map, sources);
			root.name = source.name + "(Clone)";
			root.transform.localPos = placed ? position : source.transform.position;
			root.transform.localRot = placed ? rotation : source.transform.rotation;

			Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach(Component c in sources)
				CopyFields(c, map[c], c.GetType(), typeof(Component), map, copies);

			if(!Engine.building && root.InScene)
			{
				foreach(Component c in sources)
				{
					MonoBehaviour mb = map[c] as MonoBehaviour;
					if(mb != null && !mb.destroyed)
						Messages.Awake(mb);
				}
				foreach(Component c in sources)
				{
					MonoBehaviour mb = map[c] as MonoBehaviour;
					if(mb != null)
						Messages.UpdateState(mb);
				}
			}
			return root;
		}

		private static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<Component> sources) {
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.isActive = source.isActive;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPos = source.transform.localPos;
			go.transform.localRot = source.transform.localRot;
			if(parent != null)
			{
				go.transform.parentTransform = parent.transform;
				parent.transform.children.Add(go.transform);
			}
			foreach(Component c in source.components)
			{
				if(c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				Engine.Attach(go, copy);
				map[c] = copy;
				sources.Add(c);
			}
			foreach(Transform child in source.transform.children)
				CloneTree(child.gameObject, go, map, sources);
			return go;
		}

		// Copies the instance fields declared from type down to (not including) stop; the engine's own
		// bookkeeping on MonoBehaviour is left out.
		private static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map, Dictionary<object, object> copies) {
			for(Type t = type; t != null && t != stop; t = t.BaseType)
			{
				if(t == typeof(MonoBehaviour))
					continue;
				// Every instance field is copied here, private or not, while Unity copies only
				// serialized fields and leaves the rest as a new instance has them.
				foreach(FieldInfo f in t.GetFields(Fields))
					f.SetValue(to, CopyValue(f.GetValue(from), map, copies));
			}
		}

		// Objects in the source hierarchy map to their clones; arrays, lists and [Serializable] classes are
		// copied; anything else is kept as it is.
		private static object CopyValue(object value, Dictionary<Object, Object> map, Dictionary<object, object> copies) {
			if(value == null)
				return null;
			Object obj = value as Object;
			if((object)obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type type = value.GetType();
			if(type.IsValueType || value is string)
				return value;
			object done;
			if(copies.TryGetValue(value, out done))
				return done;
			Array array = value as Array;
			if(array != null && array.Rank == 1)
			{
				Array copy = (Array)array.Clone();
				copies[value] = copy;
				for(int i = 0; i < copy.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, copies), i);
				return copy;
			}
			if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				copies[value] = copy;
				foreach(object item in (IList)value)
					copy.Add(CopyValue(item, map, copies));
				return copy;
			}
			if(IsSerializableClass(type))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				copies[value] = copy;
				CopyFields(value, copy, type, null, map, copies);
				return copy;
			}
			return value;
		}

		// A [Serializable] class of the game or the engine, not of the .NET library.
		private static bool IsSerializableClass(Type type) {
			if(!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly)
				return false;
			return type.Namespace == null || !type.Namespace.StartsWith("System");
		}
	}
}
