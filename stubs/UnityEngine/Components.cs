// Stand-in for the Unity engine's built-in components (Renderer, Material, TextMesh, Animation, AudioSource, Camera, ParticleSystem, Collider, Physics), headless: nothing is drawn or heard.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] _materials = new Material[0];

		public bool enabled { get; set; } = true;

		// Nothing is drawn, so the bounds are an empty box at the object's position.
		public Bounds bounds { get { return new Bounds(transform.position); } }

		public Material material
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set
			{
				if (_materials.Length == 0) _materials = new Material[1];
				_materials[0] = value;
			}
		}

		public Material[] materials { get { return (Material[])_materials.Clone(); } }
	}

	// Nothing is drawn, so a material's colours, offsets and scales go nowhere.
	public class Material : Object
	{
		public Texture mainTexture { get; set; }

		public void SetColor(string propertyName, Color color) { }

		public void SetTextureOffset(string propertyName, Vector2 offset) { }

		public void SetTextureScale(string propertyName, Vector2 scale) { }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class Animation : Behaviour
	{
		bool _playing;
		float _startTime;

		// A Play() lasts 1 s on the game clock (no clip data exists headless).
		public bool isPlaying { get { return _playing && Time.time < _startTime + 1f; } }

		public bool Play()
		{
			_playing = true;
			_startTime = Time.time;
			return true;
		}

		public void Stop() { _playing = false; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip _clip;
		bool _playing;
		float _startTime;
		float _oneShotEnd;

		public AudioClip clip { get { return _clip; } set { _clip = value; } }
		public bool loop { get; set; }

		public bool isPlaying
		{
			get
			{
				if (Time.time < _oneShotEnd) return true;
				if (!_playing || _clip == null) return false;
				if (loop) return _clip.length > 0f;
				return Time.time - _startTime < _clip.length;
			}
		}

		public void Play()
		{
			_playing = true;
			_startTime = Time.time;
		}

		public void Stop()
		{
			_playing = false;
			_oneShotEnd = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) return;
			_oneShotEnd = Math.Max(_oneShotEnd, Time.time + clip.length);
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				Object[] cameras = Object.FindObjectsOfType(typeof(Camera));
				foreach (Object o in cameras)
				{
					Camera c = o as Camera;
					if (c != null && c.isActiveAndEnabled) return c;
				}
				return null;
			}
		}

		// Nothing is drawn: no point has a place on the screen, and no ray ever hits (Collider, Physics).
		public Vector3 WorldToScreenPoint(Vector3 position) { return Vector3.zero; }

		public Ray ScreenPointToRay(Vector3 position) { return default(Ray); }
	}

	public class ParticleSystem : Component
	{
		public float startSize { get; set; } = 1f;
		// Nothing is drawn: there are no particles to emit.
		public void Play() { }
	}

	public class Collider : Component
	{
		// Nothing is drawn or simulated: no ray ever hits.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, float maxDistance) { return false; }
	}
}
