// Stand-in for the Unity engine (UnityEngine): assets and engine components (renderers, materials, camera, sound, animation, colliders, Resources).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material _mat;
		public Material sharedMaterial { get => _mat; set => _mat = value; }
		public Material material
		{
			get
			{
				if (_mat is null || _mat._owner != this) _mat = new Material(_mat ?? new Material("Default-Diffuse")) { name = (_mat?.name ?? "Default-Diffuse") + " (Instance)", _owner = this };
				return _mat;
			}
			set => _mat = value;
		}
		public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}
	public class Mesh : Object { }
	public class Material : Object
	{
		[NonSerialized] internal Renderer _owner;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Material(string n) { name = n; }
		public Material(Material m)
		{
			(name, mainTexture, mainTextureOffset) = (m.name, m.mainTexture, m.mainTextureOffset);
		}
		public void SetMatrix(string n, Matrix4x4 v) { }
	}
	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public Texture2D(int w, int h) { }
	}
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}
	public class AudioClip : Object { }
	public class AudioListener : Behaviour { public static float volume = 1; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, isPlaying;
		public float pitch = 1, volume = 1;
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
	}
	public class AnimationClip : Object { }
	public class AnimationState
	{
		public string name;
		public bool enabled;
		public float time, speed = 1;
	}
	public class Animation : Behaviour
	{
		[NonSerialized] Dictionary<string, AnimationState> _s = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public string playingClip { get; private set; }
		public AnimationState this[string n]
		{
			get
			{
				if (!_s.TryGetValue(n, out AnimationState s)) _s[n] = s = new AnimationState { name = n };
				return s;
			}
		}
		public void AddClip(AnimationClip c, string n) => _ = this[n];
		public bool isPlaying => playingClip != null;
		public bool Play() => Play(clip?.name ?? _s.Keys.FirstOrDefault());
		public bool Play(string n)
		{
			if (n == null) return false;
			foreach (var s in _s.Values) if (s.name != n) s.enabled = false;
			this[n].enabled = true;
			playingClip = n;
			return true;
		}
		public void CrossFade(string n, float fade = 0.3f) => Play(n);
		public void Stop() { playingClip = null; foreach (var s in _s.Values) { s.enabled = false; s.time = 0; } }
		internal void Advance(float dt) { foreach (var s in _s.Values) if (s.enabled) s.time += dt * s.speed; }
	}
	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() => isPlaying = true;
	}
	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		internal virtual void Box(out Vector3 c, out Vector3 h) { c = transform.position; h = Abs(transform.lossyScale * 0.5f); }
		internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override void Box(out Vector3 c, out Vector3 h) { c = transform.TransformPoint(center); h = Abs(Vector3.Scale(size * 0.5f, transform.lossyScale)); }
	}
	public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3 }
	public class Camera : Behaviour
	{
		public static Camera main { get { var l = Host.Live<Camera>(); return l.FirstOrDefault(c => c.tag == "MainCamera") ?? l.FirstOrDefault(); } }
		public static Camera current { get; internal set; }
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60;
		public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		public float aspect => pixelRect.width / pixelRect.height;
		public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
		Vector2 Half(float d) { float h = orthographic ? orthographicSize : d * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2); return new Vector2(h * aspect, h); }
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(p);
			Vector2 h = Half(-v.z);
			Rect r = pixelRect;
			return new Vector3(r.x + (v.x / h.x + 1) / 2 * r.width, r.y + (v.y / h.y + 1) / 2 * r.height, -v.z);
		}
	}
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawIcon(Vector3 c, string n) { }
	}
	public static class Resources
	{
		static Dictionary<string, Object> _cache = new Dictionary<string, Object>();
		public static Object Load(string path)
		{
			string dir = Path.Combine(Host.Root, "src", "Resources", Path.GetDirectoryName(path) ?? ""), n = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, n + ".*").OrderBy(f => f))
			{
				if (!_cache.TryGetValue(f, out Object o))
				{
					string x = Path.GetExtension(f).ToLowerInvariant();
					o = x is ".txt" or ".json" ? new TextAsset(File.ReadAllText(f))
						: x is ".png" or ".jpg" or ".jpeg" ? new Texture2D(0, 0)
						: x is ".wav" or ".ogg" or ".mp3" ? new AudioClip() : null;
					if (o is null) continue;
					o.name = n;
					_cache[f] = o;
				}
				return o;
			}
			return null;
		}
		public static void UnloadUnusedAssets() { }
	}
}
