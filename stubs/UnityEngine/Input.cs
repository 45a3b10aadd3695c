// Stand-in for the Unity 3.x engine: keys and touches, as the host delivers them through Engine.Key/Touch/Drag/Release.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase {
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch {
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
		public int fingerId { get; internal set; }
	}

	public enum KeyCode {
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public static class Input {
		private enum TouchEvent { Touch, Drag, Release }

		private static HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
		private static HashSet<KeyCode> downKeys = new HashSet<KeyCode>();
		private static Queue<KeyValuePair<TouchEvent, Vector2>> touchEvents = new Queue<KeyValuePair<TouchEvent, Vector2>>();
		private static bool touching;
		private static Touch touch;

		public static int touchCount {
			get { return touching ? 1 : 0; }
		}

		public static Touch GetTouch(int index) {
			return touch;
		}

		/// <summary>
		/// A key is down for one frame only, so GetKey is true here exactly when GetKeyDown is; in
		/// Unity, GetKey stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) {
			return downKeys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key) {
			return downKeys.Contains(key);
		}

		internal static void QueueKey(KeyCode key) {
			queuedKeys.Add(key);
		}

		internal static void QueueTouch(float x, float y) {
			touchEvents.Enqueue(new KeyValuePair<TouchEvent, Vector2>(TouchEvent.Touch, new Vector2(x, y)));
		}

		internal static void QueueDrag(float x, float y) {
			touchEvents.Enqueue(new KeyValuePair<TouchEvent, Vector2>(TouchEvent.Drag, new Vector2(x, y)));
		}

		internal static void QueueRelease() {
			touchEvents.Enqueue(new KeyValuePair<TouchEvent, Vector2>(TouchEvent.Release, new Vector2(0, 0)));
		}

		// The input of a new frame: queued keys go down for this frame, one queued touch event applies.
		internal static void NextFrame() {
			downKeys = queuedKeys;
			queuedKeys = new HashSet<KeyCode>();

			Touch t = touch;
			if(touchEvents.Count > 0)
			{
				KeyValuePair<TouchEvent, Vector2> e = touchEvents.Dequeue();
				switch(e.Key)
				{
				case TouchEvent.Touch:
					t.phase = TouchPhase.Began;
					t.position = e.Value;
					break;
				case TouchEvent.Drag:
					t.phase = TouchPhase.Moved;
					t.position = e.Value;
					break;
				default:
					t.phase = TouchPhase.Ended;
					break;
				}
				touching = true;
			}
			else if(touching)
			{
				if(t.phase == TouchPhase.Ended)
					touching = false;
				else
					t.phase = TouchPhase.Stationary;
			}
			touch = t;
		}

		internal static void Reset() {
			queuedKeys.Clear();
			downKeys.Clear();
			touchEvents.Clear();
			touching = false;
			touch = new Touch();
		}
	}
}
