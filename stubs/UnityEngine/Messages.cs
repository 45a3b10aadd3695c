// Stand-in for the Unity 3.x engine: messages to scripts by reflection, and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages {
		private static Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived method of that name, public or not, walking the base classes.
		private static MethodInfo Find(Type type, string name, int argCount) {
			MethodInfo found;
			if(cache.TryGetValue((type, name, argCount), out found))
				return found;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach(MethodInfo m in t.GetMethods(flags))
				{
					if(m.Name == name && m.GetParameters().Length == argCount)
					{
						found = m;
						break;
					}
				}
			}
			cache[(type, name, argCount)] = found;
			return found;
		}

		// Calls the message if the script has it; an exception is printed and the frame goes on.
		internal static void Send(MonoBehaviour mb, string name, object[] args) {
			MethodInfo m = Find(mb.GetType(), name, args == null ? 0 : args.Length);
			if(m == null)
				return;
			try
			{
				m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch(Exception e)
			{
				Report(e);
			}
		}

		internal static void SendToObject(GameObject go, string name, object[] args) {
			foreach(Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null)
					Send(mb, name, args);
			}
		}

		// Prints "Exception: <type>: <message>" and the first stack line of the project.
		internal static void Report(Exception e) {
			Engine.Print("Exception: " + e.GetType().Name + ": " + e.Message);
			if(e.StackTrace == null)
				return;
			foreach(string line in e.StackTrace.Split('\n'))
			{
				string text = line.Trim();
				if(text.StartsWith("at ") && !text.StartsWith("at System.") && !text.StartsWith("at UnityEngine."))
				{
					Engine.Print("  " + text);
					return;
				}
			}
		}

		internal static void Awake(MonoBehaviour mb) {
			if(mb.awoken)
				return;
			mb.awoken = true;
			Send(mb, "Awake", null);
		}

		// Sends OnEnable or OnDisable when the script's live state changes; the flag changes first, so a
		// handler may re-enter.
		internal static void UpdateState(MonoBehaviour mb) {
			GameObject go = mb.gameObject;
			bool live = mb.awoken && !mb.destroyed && !mb.dying && !go.dying && go.isActive && mb.isEnabled && go.InScene;
			if(live == mb.enabledSent)
				return;
			mb.enabledSent = live;
			Send(mb, live ? "OnEnable" : "OnDisable", null);
		}
	}

	internal static class Coroutines {
		internal static List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			Advance(c);
			return c;
		}

		// Runs the body to its next yield and records what it waits for.
		private static void Advance(Coroutine c) {
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch(Exception e)
			{
				Messages.Report(e);
				more = false;
			}
			if(!more)
			{
				running.Remove(c);
				return;
			}
			c.resumeFrame = Time.frameCount + 1;
			c.resumeTime = 0;
			WaitForSeconds wait = c.routine.Current as WaitForSeconds;
			if(wait != null)
				c.resumeTime = Time.gameTime + wait.seconds;
			if(!running.Contains(c))
				running.Add(c);
		}

		// Resumes those whose wait is over: null a frame, WaitForSeconds game time.
		internal static void Resume() {
			foreach(Coroutine c in running.ToArray())
			{
				if(!running.Contains(c))
					continue;
				if(Time.frameCount < c.resumeFrame || Time.gameTime + 1e-5 < c.resumeTime)
					continue;
				Advance(c);
			}
		}

		// Stops the coroutines of an object's scripts, or of one script.
		internal static void Stop(GameObject go, MonoBehaviour mb) {
			running.RemoveAll(c => ReferenceEquals(c.owner, mb) || ReferenceEquals(c.owner.gameObject, go));
		}
	}
}
