// Stand-in for the Unity engine (UnityEngine): assets and engine components (renderers, materials, camera, sound, animation, colliders, Resources).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;

		public Material sharedMaterial
		{
			get
			{
				return _material;
			}
			set
			{
				_material = value;
			}
		}

		public Material material
		{
			get
			{
				if (ReferenceEquals(_material, null) || _material._owner != this)
				{
					Material source = _material ?? new Material("Default-Diffuse");
					_material = new Material(source);
					_material.name = source.name + " (Instance)";
					_material._owner = this;
				}
				return _material;
			}
			set
			{
				_material = value;
			}
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				return transform.localToWorldMatrix;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>
		/// Unity gives this renderer its own copy of the shared mesh on first read of mesh, but
		/// this stub returns sharedMesh itself, and setting mesh replaces sharedMesh.
		/// </summary>
		public Mesh mesh
		{
			get
			{
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
			}
		}
	}

	public class Mesh : Object
	{
	}

	public class Material : Object
	{
		[NonSerialized] internal Renderer _owner;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public Material(string pName)
		{
			name = pName;
		}

		public Material(Material pSource)
		{
			name = pSource.name;
			mainTexture = pSource.mainTexture;
			mainTextureOffset = pSource.mainTextureOffset;
		}

		/// <summary>
		/// The body is empty, so the matrix is ignored, whereas Unity sets it as a shader property.
		/// </summary>
		public void SetMatrix(string pName, Matrix4x4 pMatrix)
		{
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// The width and height are ignored, so the texture has no size or pixels, unlike Unity's.
		/// </summary>
		public Texture2D(int pWidth, int pHeight)
		{
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string pText)
		{
			text = pText;
		}

		public string text { get; private set; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, isPlaying;
		public float pitch = 1;
		public float volume = 1;

		/// <summary>
		/// isPlaying stays true until Stop is called, even after the point where Unity would end a
		/// clip that doesn't loop.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		public string name;
		public bool enabled;
		public float time;
		public float speed = 1;
	}

	public class Animation : Behaviour
	{
		[NonSerialized] Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public string playingClip { get; private set; }
		public AnimationState this[string pName]
		{
			get
			{
				return StateFor(pName);
			}
		}

		AnimationState StateFor(string pName)
		{
			AnimationState state;
			if (!_states.TryGetValue(pName, out state))
			{
				state = new AnimationState();
				state.name = pName;
				_states[pName] = state;
			}
			return state;
		}

		/// <summary>
		/// Only a state under that name is made; the clip itself is not kept, unlike Unity.
		/// </summary>
		public void AddClip(AnimationClip pClip, string pName)
		{
			StateFor(pName);
		}

		public bool isPlaying
		{
			get
			{
				return playingClip != null;
			}
		}

		public bool Play()
		{
			return Play(ReferenceEquals(clip, null) ? _states.Keys.FirstOrDefault() : clip.name);
		}

		/// <summary>
		/// Unity returns false for a name with no clip, but here any non-null name gets a state and
		/// plays. Nothing stops it at the clip's end, so isPlaying stays true until Stop.
		/// </summary>
		public bool Play(string pName)
		{
			if (pName == null)
				return false;
			foreach (AnimationState state in _states.Values)
				if (state.name != pName)
					state.enabled = false;
			this[pName].enabled = true;
			playingClip = pName;
			return true;
		}

		/// <summary>
		/// There is no blending: the fade length is ignored and the clip switches at once, unlike
		/// Unity.
		/// </summary>
		public void CrossFade(string pName, float pFadeLength = 0.3f)
		{
			Play(pName);
		}

		public void Stop()
		{
			playingClip = null;
			foreach (AnimationState state in _states.Values)
			{
				state.enabled = false;
				state.time = 0;
			}
		}

		internal void Advance(float pDeltaTime)
		{
			foreach (AnimationState state in _states.Values)
				if (state.enabled)
					state.time += pDeltaTime * state.speed;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual void Box(out Vector3 pCenter, out Vector3 pHalfSize)
		{
			pCenter = transform.position;
			pHalfSize = Abs(transform.lossyScale * 0.5f);
		}

		internal static Vector3 Abs(Vector3 pVector)
		{
			return new Vector3(Math.Abs(pVector.x), Math.Abs(pVector.y), Math.Abs(pVector.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Box(out Vector3 pCenter, out Vector3 pHalfSize)
		{
			pCenter = transform.TransformPoint(center);
			pHalfSize = Abs(Vector3.Scale(size * 0.5f, transform.lossyScale));
		}
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, Depth = 3 }
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				Camera[] cameras = Host.Live<Camera>();
				// Unity gives null when no enabled camera is tagged MainCamera; this stub falls
				// back to the first live camera.
				return cameras.FirstOrDefault(candidate => candidate.tag == "MainCamera") ?? cameras.FirstOrDefault();
			}
		}

		public static Camera current { get; internal set; }
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;

		public Rect pixelRect
		{
			get
			{
				return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
			}
		}

		public float aspect
		{
			get
			{
				return pixelRect.width / pixelRect.height;
			}
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}

		Vector2 HalfSize(float pDistance)
		{
			float halfHeight = orthographic ? orthographicSize : pDistance * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Vector2(halfHeight * aspect, halfHeight);
		}

		public Vector3 WorldToScreenPoint(Vector3 pPoint)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(pPoint);
			Vector2 half = HalfSize(-view.z);
			Rect screen = pixelRect;
			return new Vector3(screen.x + (view.x / half.x + 1) / 2 * screen.width, screen.y + (view.y / half.y + 1) / 2 * screen.height, -view.z);
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 pFrom, Vector3 pTo)
		{
		}

		public static void DrawSphere(Vector3 pCenter, float pRadius)
		{
		}

		public static void DrawIcon(Vector3 pCenter, string pName)
		{
		}
	}

	public static class Resources
	{
		static Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		public static Object Load(string pPath)
		{
			string directory = Path.Combine(Host.Root, "src", "Resources", Path.GetDirectoryName(pPath) ?? "");
			string name = Path.GetFileName(pPath);
			if (!Directory.Exists(directory))
				return null;
			foreach (string file in Directory.GetFiles(directory, name + ".*").OrderBy(path => path))
			{
				Object asset;
				if (!_cache.TryGetValue(file, out asset))
				{
					string extension = Path.GetExtension(file).ToLowerInvariant();
					if (extension == ".txt" || extension == ".json")
						asset = new TextAsset(File.ReadAllText(file));
					else if (extension == ".png" || extension == ".jpg" || extension == ".jpeg")
						asset = new Texture2D(0, 0);
					else if (extension == ".wav" || extension == ".ogg" || extension == ".mp3")
						asset = new AudioClip();
					else
						continue;
					asset.name = name;
					_cache[file] = asset;
				}
				return asset;
			}
			return null;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}
}
