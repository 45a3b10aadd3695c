// Stand-in for the Unity 3.x engine: GUI elements, textures, audio, animation, renderers and cameras.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIElement : Behaviour {
		// True when enabled and the screen point (y grows upward) is in the element's screen rect.
		public bool HitTest(Vector3 screenPosition, Camera camera) {
			GUITexture t = this as GUITexture;
			if((object)t == null || !enabled)
				return false;
			return t.ScreenRect().Contains(screenPosition);
		}
	}

	public class GUITexture : GUIElement {
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
		public Color color { get; set; }

		// The position is a fraction of the screen, the inset in pixels.
		internal Rect ScreenRect() {
			Vector3 p = transform.position;
			Rect r = pixelInset;
			return new Rect(p.x * Screen.width + r.x, p.y * Screen.height + r.y, r.width, r.height);
		}
	}

	public class GUIText : GUIElement {
		public string text { get; set; }
	}

	public class Texture : Object {
		private int textureWidth;
		private int textureHeight;

		public Texture(string name, int width, int height) {
			this.name = name;
			textureWidth = width;
			textureHeight = height;
		}

		public int width { get { return textureWidth; } }
		public int height { get { return textureHeight; } }
	}

	public class AudioClip : Object {
		public AudioClip(string name) {
			this.name = name;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public void Play() {
		}
	}

	public enum PlayMode {
		StopSameLayer,
		StopAll
	}

	public enum WrapMode {
		Default,
		Loop
	}

	[Serializable]
	public class AnimationState {
		public string name;
		public int layer;
		public float length;
		public WrapMode wrapMode;
		public bool enabled;
		// Time.time when the clip was last started.
		internal float startTime;
	}

	public class Animation : Behaviour {
		internal List<AnimationState> clips = new List<AnimationState>();

		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] {
			get {
				foreach(AnimationState s in clips)
				{
					if(s.name == name)
						return s;
				}
				return null;
			}
		}

		// Host only: gives the animation a clip of that length.
		public void AddClip(string name, float length) {
			AnimationState s = this[name];
			if(s == null)
			{
				s = new AnimationState();
				s.name = name;
				clips.Add(s);
			}
			s.length = length;
		}

		public bool Play(string animation) {
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(string animation, PlayMode mode) {
			AnimationState s = this[animation];
			if(s == null)
				return false;
			foreach(AnimationState other in clips)
			{
				if(mode == PlayMode.StopAll || other.layer == s.layer)
					other.enabled = false;
			}
			s.enabled = true;
			s.startTime = Time.time;
			return true;
		}

		public void CrossFade(string animation) {
			Play(animation);
		}

		// From Play until the clip's length has passed; always for a looping clip.
		public bool IsPlaying(string name) {
			AnimationState s = this[name];
			if(s == null || !s.enabled)
				return false;
			WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
			return mode == WrapMode.Loop || Time.time - s.startTime < s.length;
		}
	}

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
	}

	public class TrailRenderer : Renderer {
	}

	public class MeshRenderer : Renderer {
	}

	public class Projector : Behaviour {
	}

	public class Camera : Behaviour {
		// The active scene object tagged "MainCamera" that has a Camera.
		public static Camera main {
			get {
				foreach(GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if(c != null)
						return c;
				}
				return null;
			}
		}
	}
}
