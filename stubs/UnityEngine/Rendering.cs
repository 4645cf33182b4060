// Plain stand-in for the Unity engine (renderers, sprites, camera, particles, animator, audio), written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		/// <summary>
		/// The size is the lossy scale, not the sprite or mesh extent Unity uses.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	public class Sprite : Object
	{
		public Sprite(string name = null) { this.name = name; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public bool orthographic = true;
		public static Camera main { get { foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.tag == "MainCamera") return c; return null; } }
		float HalfWidth() { return orthographicSize * Screen.width / Screen.height; }
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (2 * v.x - 1) * HalfWidth(), p.y + (2 * v.y - 1) * orthographicSize, p.z + v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 p = transform.position;
			return new Vector3((w.x - p.x) / HalfWidth() / 2 + 0.5f, (w.y - p.y) / orthographicSize / 2 + 0.5f, w.z - p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w) { Vector3 v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Animator : Behaviour
	{
		[NonSerialized] Dictionary<string, bool> bools;
		public void SetBool(string name, bool value) { (bools ??= new Dictionary<string, bool>())[name] = value; }
		public bool GetBool(string name) { bool v; return bools != null && bools.TryGetValue(name, out v) && v; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name = null) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool ignoreListenerVolume;
		/// <summary>
		/// This stays true once Play is called, since no clip ever ends here; in Unity it turns
		/// false when playback finishes.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}
}
