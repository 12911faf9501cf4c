// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool _dead;
		internal string _name = "";

		public string name
		{
			get
			{
				Component component = this as Component;
				if ((object)component != null && (object)component._gameObject != null)
					return component._gameObject._name;
				return _name;
			}
			set
			{
				Component component = this as Component;
				if ((object)component != null && (object)component._gameObject != null)
					component._gameObject._name = value;
				else
					_name = value ?? "";
			}
		}

		/// <summary>A destroyed object equals null, as in Unity.</summary>
		public static bool operator ==(Object pLeft, Object pRight)
		{
			bool leftNull = (object)pLeft == null || pLeft._dead;
			bool rightNull = (object)pRight == null || pRight._dead;
			if (leftNull || rightNull)
				return leftNull && rightNull;
			return ReferenceEquals(pLeft, pRight);
		}

		public static bool operator !=(Object pLeft, Object pRight)
		{
			return !(pLeft == pRight);
		}

		public static implicit operator bool(Object pObject)
		{
			return (object)pObject != null && !pObject._dead;
		}

		public override bool Equals(object pOther)
		{
			return ReferenceEquals(this, pOther) || pOther == null && _dead;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object pObject)
		{
			if ((object)pObject != null)
				Host._doomed.Add(pObject);
		}

		public static void DontDestroyOnLoad(Object pTarget)
		{
			GameObject gameObject = pTarget as GameObject;
			// A component argument fails this cast and is ignored here, whereas Unity keeps that
			// component's GameObject across loads.
			if (gameObject)
				gameObject.transform.root.gameObject._keep = true;
		}

		public static Object Instantiate(Object pOriginal, Vector3 pPosition, Quaternion pRotation)
		{
			return Host.Clone(pOriginal, pPosition, pRotation);
		}

		public static Object FindObjectOfType(Type pType)
		{
			return FindObjectsOfType(pType).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type pType)
		{
			// Only components are searched, so asking for the GameObject type gives an empty array
			// here, whereas Unity returns the active GameObjects.
			Component[] found = Host.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go._components).Where(component => !component._dead && pType.IsInstanceOfType(component)).ToArray();
			Array typed = Array.CreateInstance(pType, found.Length);
			found.CopyTo(typed, 0);
			return (Object[])typed;
		}

		internal virtual Object Copy()
		{
			return (Object)MemberwiseClone();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _keep;
		Transform _transform;
		/// <summary>
		/// A plain field, so any string is accepted. In Unity, assigning a tag that is not defined
		/// in the project throws.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string pName, params Type[] pComponents)
		{
			_name = pName;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Host._objects.Add(this);
			foreach (Type type in pComponents)
				AddComponent(type);
		}

		public Transform transform
		{
			get
			{
				return _transform;
			}
		}

		public bool active
		{
			get
			{
				return _activeSelf;
			}
			set
			{
				SetActive(value);
			}
		}

		public bool activeInHierarchy
		{
			get
			{
				return _activeSelf && ((object)_transform._parent == null || _transform._parent._gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool pValue)
		{
			if (_activeSelf != pValue)
			{
				_activeSelf = pValue;
				Host.Sync(this, true);
			}
		}

		public void SetActiveRecursively(bool pValue)
		{
			foreach (GameObject gameObject in Tree())
				gameObject._activeSelf = pValue;
			Host.Sync(this, true);
		}

		/// <summary>This object and everything under it.</summary>
		internal List<GameObject> Tree(List<GameObject> pTree = null)
		{
			if (pTree == null)
				pTree = new List<GameObject>();
			pTree.Add(this);
			foreach (Transform child in _transform._kids)
				child._gameObject.Tree(pTree);
			return pTree;
		}

		public static GameObject[] FindGameObjectsWithTag(string pTag)
		{
			return Host.Objects.Where(go => go.tag == pTag && go.activeInHierarchy).ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string pName)
		{
			Type type = Host.FindType(pName);
			if (type == null)
			{
				Debug.LogError("AddComponent: no script named " + pName);
				return null;
			}
			return AddComponent(type);
		}

		public Component AddComponent(Type pType)
		{
			foreach (RequireComponent required in pType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.m_Type0) == null)
					AddComponent(required.m_Type0);
			Component component = (Component)Activator.CreateInstance(pType, true);
			component._gameObject = this;
			_components.Add(component);
			Host.Sync(this, false);
			return component;
		}

		public Component GetComponent(Type pType)
		{
			return _components.FirstOrDefault(component => !component._dead && pType.IsInstanceOfType(component));
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>() where T : Component
		{
			return _components.Where(component => !component._dead).OfType<T>().ToArray();
		}

		public void SendMessage(string pMethod, SendMessageOptions pOptions)
		{
			Host.Send(new[] { this }, pMethod, null, pOptions);
		}

		public AudioSource audio
		{
			get
			{
				return GetComponent<AudioSource>();
			}
		}

		public Animation animation
		{
			get
			{
				return GetComponent<Animation>();
			}
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		/// <summary>0 before Awake, 1 during it, 2 after.</summary>
		internal int _awake;

		public GameObject gameObject
		{
			get
			{
				return _gameObject;
			}
		}

		public Transform transform
		{
			get
			{
				return (object)_gameObject == null ? null : _gameObject.transform;
			}
		}

		public string tag
		{
			get
			{
				return _gameObject.tag;
			}
			set
			{
				_gameObject.tag = value;
			}
		}

		public Renderer renderer
		{
			get
			{
				return GetComponent<Renderer>();
			}
		}

		public Camera camera
		{
			get
			{
				return GetComponent<Camera>();
			}
		}

		public Animation animation
		{
			get
			{
				return GetComponent<Animation>();
			}
		}

		public Collider collider
		{
			get
			{
				return GetComponent<Collider>();
			}
		}

		public T GetComponent<T>() where T : Component
		{
			return _gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return _gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool pIncludeInactive = false) where T : Component
		{
			return _gameObject.Tree().Where(go => pIncludeInactive || go.activeInHierarchy).SelectMany(go => go._components).Where(component => !component._dead).OfType<T>().ToArray();
		}

		/// <summary>Sent to this object and each parent up to the root.</summary>
		public void SendMessageUpwards(string pMethod, object pValue = null, SendMessageOptions pOptions = SendMessageOptions.RequireReceiver)
		{
			List<GameObject> chain = new List<GameObject>();
			for (Transform step = transform; (object)step != null; step = step._parent)
				chain.Add(step._gameObject);
			Host.Send(chain, pMethod, pValue, pOptions);
		}

		public void SendMessageUpwards(string pMethod, SendMessageOptions pOptions)
		{
			SendMessageUpwards(pMethod, null, pOptions);
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		/// <summary>Enabled and active in the hierarchy: gets the messages.</summary>
		internal bool _on;

		public bool enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				if (_enabled != value)
				{
					_enabled = value;
					if (_gameObject)
						Host.Sync(_gameObject, false);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _started;

		public Coroutine StartCoroutine(IEnumerator pRoutine)
		{
			return Host.StartRoutine(this, pRoutine, null);
		}

		public Coroutine StartCoroutine(string pMethod, object pValue = null)
		{
			IEnumerator routine = Host.Call(this, pMethod, pValue) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + pMethod + "' couldn't be started!");
				return null;
			}
			return Host.StartRoutine(this, routine, pMethod);
		}

		public void StopCoroutine(string pMethod)
		{
			foreach (Coroutine coroutine in Host._routines)
				if (coroutine._owner == this && coroutine._method == pMethod)
					coroutine._done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in Host._routines)
				if (coroutine._owner == this)
					coroutine._done = true;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			// Only constructs the object. Unity's CreateInstance also runs the ScriptableObject's
			// Awake and OnEnable.
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}

	public sealed class WaitForFixedUpdate
	{
	}

	public sealed class WaitForSeconds
	{
		internal float _seconds;

		public WaitForSeconds(float pSeconds)
		{
			_seconds = pSeconds;
		}
	}

	public sealed class Coroutine
	{
		internal IEnumerator _routine;
		internal string _method;
		internal MonoBehaviour _owner;
		internal bool _done;
		internal object _waitFor;
		internal int _steppedFrame;
		internal double _waitUntil;
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string pMenuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type pType)
		{
			m_Type0 = pType;
		}
	}
}
