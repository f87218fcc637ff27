// Stand-in for the Unity engine's built-in components (Renderer, Material, TextMesh, Animation, AudioSource, Camera, ParticleSystem, Collider, Physics), headless: nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] _materials = new Material[0];

		public bool enabled { get; set; } = true;

		// Nothing is drawn, so the bounds are an empty box at the object's position.
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material material
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set
			{
				if (_materials.Length == 0) _materials = new Material[1];
				_materials[0] = value;
			}
		}

		public Material[] materials
		{
			get { return (Material[])_materials.Clone(); }
			set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> _scales = new Dictionary<string, Vector2>();

		public Material(Material source)
		{
			if (source == null) return;
			name = source.name;
			mainTexture = source.mainTexture;
			foreach (var kv in source._colors) _colors[kv.Key] = kv.Value;
			foreach (var kv in source._offsets) _offsets[kv.Key] = kv.Value;
			foreach (var kv in source._scales) _scales[kv.Key] = kv.Value;
		}

		public Texture mainTexture { get; set; }

		public void SetColor(string propertyName, Color color) { _colors[propertyName] = color; }

		public void SetTextureOffset(string propertyName, Vector2 offset) { _offsets[propertyName] = offset; }

		public void SetTextureScale(string propertyName, Vector2 scale) { _scales[propertyName] = scale; }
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
				if (cameras == null) return null;
				foreach (Object o in cameras)
				{
					Camera c = o as Camera;
					if (c != null && c.isActiveAndEnabled) return c;
				}
				return null;
			}
		}

		// A perspective camera looking along its forward (+z) axis.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Quaternion q = transform.rotation;
			Quaternion inverse = new Quaternion(-q.x, -q.y, -q.z, q.w);
			Vector3 local = inverse * (position - transform.position);
			float pixelWidth = rect.width * Screen.width;
			float pixelHeight = rect.height * Screen.height;
			float halfHeight = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * local.z;
			float halfWidth = halfHeight * pixelWidth / pixelHeight;
			return new Vector3(
				rect.x * Screen.width + (local.x / halfWidth * 0.5f + 0.5f) * pixelWidth,
				rect.y * Screen.height + (local.y / halfHeight * 0.5f + 0.5f) * pixelHeight,
				local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float pixelWidth = rect.width * Screen.width;
			float pixelHeight = rect.height * Screen.height;
			float nx = (position.x - rect.x * Screen.width) / pixelWidth * 2f - 1f;
			float ny = (position.y - rect.y * Screen.height) / pixelHeight * 2f - 1f;
			float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			Vector3 direction = transform.rotation * new Vector3(nx * tan * pixelWidth / pixelHeight, ny * tan, 1f);
			// The ray starts on the near clip plane (0.3).
			return new Ray(transform.position + direction * 0.3f, direction);
		}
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
