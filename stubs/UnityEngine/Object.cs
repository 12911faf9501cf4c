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
			get => this is Component c && c._go is not null ? c._go._name : _name;
			set { if (this is Component c && c._go is not null) c._go._name = value; else _name = value ?? ""; }
		}
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a._dead, bn = b is null || b._dead;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o is not null && !o._dead;
		public override bool Equals(object o) => ReferenceEquals(this, o) || o is null && _dead;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public static void Destroy(Object o) { if (o is not null) Host._kill.Add((o, Host._time)); }
		public static void DontDestroyOnLoad(Object o) { if (o is GameObject g && g) g.transform.root.gameObject._keep = true; }
		public static Object Instantiate(Object o, Vector3 p, Quaternion r) => Host.Clone(o, p, r);
		public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type t)
		{
			var l = Host.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._comps).Where(x => !x._dead && t.IsInstanceOfType(x)).ToArray();
			Array a = Array.CreateInstance(t, l.Length);
			l.CopyTo(a, 0);
			return (Object[])a;
		}
		internal virtual Object Copy() => (Object)MemberwiseClone();
	}

	public sealed class GameObject : Object
	{
		internal List<Component> _comps = new List<Component>();
		internal bool _self = true, _keep;
		Transform _t;
		public string tag = "Untagged";
		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			_name = name;
			_t = new Transform { _go = this };
			_comps.Add(_t);
			Host._objs.Add(this);
			foreach (Type t in components) AddComponent(t);
		}
		public Transform transform => _t;
		public bool active { get => _self; set => SetActive(value); }
		public bool activeInHierarchy => _self && (_t._parent is null || _t._parent._go.activeInHierarchy);
		public void SetActive(bool v) { if (_self != v) { _self = v; Host.Sync(this, true); } }
		public void SetActiveRecursively(bool v) { foreach (GameObject g in Tree()) g._self = v; Host.Sync(this, true); }
		internal List<GameObject> Tree(List<GameObject> l = null)
		{
			l ??= new List<GameObject>();
			l.Add(this);
			foreach (Transform k in _t._kids) k._go.Tree(l);
			return l;
		}
		public static GameObject[] FindGameObjectsWithTag(string t) => Host.Objects.Where(g => g.tag == t && g.activeInHierarchy).ToArray();
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string n)
		{
			Type t = Host.FindType(n);
			if (t == null) Debug.LogError("AddComponent: no script named " + n);
			return t == null ? null : AddComponent(t);
		}
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(t, true);
			c._go = this;
			_comps.Add(c);
			Host.Sync(this, false);
			return c;
		}
		public Component GetComponent(Type t) => _comps.FirstOrDefault(c => !c._dead && t.IsInstanceOfType(c));
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public T[] GetComponents<T>() where T : Component => _comps.Where(c => !c._dead).OfType<T>().ToArray();
		public void SendMessage(string m, SendMessageOptions o) => Host.Send(new[] { this }, m, null, o);
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
	}

	public class Component : Object
	{
		internal GameObject _go;
		internal int _awake;
		public GameObject gameObject => _go;
		public Transform transform => _go?.transform;
		public string tag { get => _go.tag; set => _go.tag = value; }
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();
		public Collider collider => GetComponent<Collider>();
		public T GetComponent<T>() where T : Component => _go.GetComponent<T>();
		public T[] GetComponents<T>() where T : Component => _go.GetComponents<T>();
		public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component =>
			_go.Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g._comps).Where(c => !c._dead).OfType<T>().ToArray();
		public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
		{
			var l = new List<GameObject>();
			for (Transform t = transform; t is not null; t = t._parent) l.Add(t._go);
			Host.Send(l, m, v, o);
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true, _on;
		public bool enabled { get => _enabled; set { if (_enabled != value) { _enabled = value; if (_go) Host.Sync(_go, false); } } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _started;
		public Coroutine StartCoroutine(IEnumerator e) => Host.StartRoutine(this, e, null);
		public Coroutine StartCoroutine(string m, object v = null)
		{
			var e = Host.Call(this, m, v) as IEnumerator;
			if (e == null) Debug.LogError("Coroutine '" + m + "' couldn't be started!");
			return e == null ? null : Host.StartRoutine(this, e, m);
		}
		public void StopCoroutine(string m) => Host._routines.ForEach(c => { if (c.o == this && c.n == m) c.done = true; });
		public void StopAllCoroutines() => Host._routines.ForEach(c => { if (c.o == this) c.done = true; });
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}

	public sealed class WaitForFixedUpdate { }
	public sealed class WaitForSeconds
	{
		internal float s;
		public WaitForSeconds(float seconds) { s = seconds; }
	}
	public sealed class Coroutine
	{
		internal IEnumerator e;
		internal string n;
		internal MonoBehaviour o;
		internal bool done;
		internal object w;
		internal int f;
		internal double until;
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type t) { m_Type0 = t; }
	}
}
