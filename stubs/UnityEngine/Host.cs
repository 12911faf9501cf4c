// Stand-in for the Unity engine (UnityEngine): Host (the player loop, scenes, input and the messages it sends) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static string _root;
		public static string Root => _root ??= Up(Directory.GetCurrentDirectory()) ?? Up(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
		static string Up(string d)
		{
			for (; d != null; d = Path.GetDirectoryName(d)) if (File.Exists(Path.Combine(d, "Game.sln"))) return d;
			return null;
		}
		public static float FrameStep = 1 / 60f;
		public static bool QuitRequested;
		public static Action<string> Log = Console.WriteLine;
		public static List<Touch> Touches = new List<Touch>();
		public static Vector3 Acceleration;
		public static IEnumerable<GameObject> Objects => _objs.Where(g => !g._dead).ToArray();

		internal static List<GameObject> _objs = new List<GameObject>();
		internal static List<Coroutine> _routines = new List<Coroutine>();
		internal static List<(Object o, double at)> _kill = new List<(Object, double)>();
		internal static double _time, _real;
		internal static int _frame, _building;
		internal static bool _inFrame;
		internal static Touch[] _touches = new Touch[0];
		internal static HashSet<KeyCode> _down = new HashSet<KeyCode>(), _press = new HashSet<KeyCode>(), _held = new HashSet<KeyCode>();
		static Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static (string name, bool add)? _load;
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		public static void RegisterScene(string pName, Action pBuild) => _scenes[pName] = pBuild;
		public static void LoadScene(string pName) => Load(pName, false);
		public static void PressKey(KeyCode pKey) => _press.Add(pKey);
		public static void ApplicationPause(bool pPaused) { foreach (var b in Live<MonoBehaviour>()) Call(b, "OnApplicationPause", pPaused); }
		public static void Run(float pSeconds) { for (int i = Mathf.RoundToInt(pSeconds / FrameStep); i > 0 && !QuitRequested; i--) Frame(); }

		public static void SetField(object pTarget, string pField, object pValue)
		{
			for (Type t = pTarget.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(pField, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(pTarget, pValue); return; }
			}
			throw new MissingFieldException(pTarget.GetType().Name, pField);
		}

		public static void Frame()
		{
			_inFrame = true;
			_frame++;
			Time.deltaTime = FrameStep * Time.timeScale;
			_time += Time.deltaTime;
			_real += FrameStep;
			_down = new HashSet<KeyCode>(_press);
			_press.Clear();
			_touches = Touches.ToArray();
			Touches.Clear();
			foreach (var b in Live<MonoBehaviour>())
				if (!b._started && b._on)
				{
					b._started = true;
					if (Call(b, "Start") is IEnumerator e) StartRoutine(b, e, "Start");
				}
			foreach (var b in Live<MonoBehaviour>()) if (b._started && b._on) Call(b, "Update");
			foreach (var c in _routines.ToArray())
			{
				if (c.done || c.f >= _frame) continue;
				object w = c.w;
				if (w is WaitForSeconds ? _time >= c.until - 1e-6 : w is not WWW x || x.isDone) Step(c);
			}
			_routines.RemoveAll(c => c.done);
			foreach (var b in Live<MonoBehaviour>()) if (b._started && b._on) Call(b, "LateUpdate");
			foreach (var a in Live<Animation>()) a.Advance(Time.deltaTime);
			Triggers();
			foreach (var cam in Live<Camera>())
			{
				Camera.current = cam;
				foreach (var r in Live<Renderer>())
					foreach (var b in r._go._comps.OfType<MonoBehaviour>().ToArray()) if (b._on) Call(b, "OnWillRenderObject");
			}
			Camera.current = null;
			foreach (var d in _kill.ToArray()) { _kill.Remove(d); Kill(d.o); }
			_down.Clear();
			_touches = new Touch[0];
			_inFrame = false;
			if (_load != null) { var l = _load.Value; _load = null; Load(l.name, l.add); }
		}

		internal static T[] Live<T>() where T : Component =>
			_objs.Where(g => !g._dead && g.activeInHierarchy).SelectMany(g => g._comps.OfType<T>()).Where(c => !c._dead &&
				(c is Behaviour b ? b._on : c is Renderer r ? r.enabled : c is not Collider l || l.enabled)).ToArray();

		internal static void Load(string n, bool add)
		{
			if (_inFrame) { _load = (n, add); return; }
			Action build = _scenes[n];
			if (!add) foreach (var g in Objects) if (g.transform._parent is null && !g._keep) Kill(g);
			_building++;
			try { build(); }
			finally { _building--; }
			if (_building == 0) foreach (var g in Objects) Sync(g, false);
		}

		internal static void Sync(GameObject g, bool deep)
		{
			foreach (var o in deep ? g.Tree() : new List<GameObject> { g })
				foreach (var c in o._comps.ToArray())
				{
					if (c._dead) continue;
					if (c._awake == 0 && _building == 0 && o.activeInHierarchy)
					{
						c._awake = 1;
						Call(c, "Awake");
						c._awake = 2;
					}
					bool act = o.activeInHierarchy;
					if (c is Behaviour b && b._on != (act && b._enabled && c._awake == 2 && !c._dead))
					{
						b._on = !b._on;
						Call(b, b._on ? "OnEnable" : "OnDisable");
					}
					if (!act && c is MonoBehaviour m) m.StopAllCoroutines();
				}
		}

		internal static void Kill(Object o)
		{
			if (o is null || o._dead) return;
			if (o is GameObject g)
			{
				foreach (var x in g.Tree())
				{
					foreach (var c in x._comps.ToArray()) if (c is not Transform) Kill(c);
					x._dead = x.transform._dead = true;
					_objs.Remove(x);
				}
				g.transform._parent?._kids.Remove(g.transform);
			}
			else
			{
				var c = (Component)o;
				if (c is Transform) return;
				if (c is Behaviour b && b._on) { b._on = false; Call(b, "OnDisable"); }
				if (c is MonoBehaviour m) m.StopAllCoroutines();
				if (c._awake == 2) Call(c, "OnDestroy");
				c._dead = true;
				c._go._comps.Remove(c);
			}
		}

		internal static Type FindType(string n) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n))
			.FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t));

		static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo Method(Type type, string n)
		{
			if (_methods.TryGetValue((type, n), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == n && x.GetParameters().Length <= 1);
			return _methods[(type, n)] = m;
		}
		internal static object Call(object o, string n, object v = null)
		{
			MethodInfo m = Method(o.GetType(), n);
			try { return m?.Invoke(o, m.GetParameters().Length == 0 ? null : new[] { v }); }
			catch (Exception e) { Debug.LogError(e is TargetInvocationException ? e.InnerException : e); }
			return null;
		}
		internal static void Send(IEnumerable<GameObject> l, string n, object v, SendMessageOptions opt)
		{
			bool got = false;
			foreach (var g in l.Where(g => g.activeInHierarchy).ToArray())
				foreach (var c in g._comps.ToArray())
					if (!c._dead && Method(c.GetType(), n) != null) { got = true; Call(c, n, v); }
			if (!got && opt == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + n + " has no receiver!");
		}

		internal static Coroutine StartRoutine(MonoBehaviour o, IEnumerator e, string n)
		{
			var c = new Coroutine { e = e, n = n, o = o };
			if (!o._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + o.name + "' is inactive!");
				c.done = true;
				return c;
			}
			_routines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			c.f = _frame;
			try { c.done = c.done || !c.e.MoveNext(); }
			catch (Exception x) { c.done = true; Debug.LogError(x); }
			if (c.done) return;
			c.w = c.e.Current;
			if (c.w is WaitForSeconds s) c.until = _time + s.s;
		}

		static void Triggers()
		{
			var cols = Live<Collider>();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < cols.Length; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Collider a = cols[i], b = cols[j];
					if ((!a.isTrigger && !b.isTrigger) || a._go == b._go) continue;
					a.Box(out Vector3 ca, out Vector3 ha);
					b.Box(out Vector3 cb, out Vector3 hb);
					if (Math.Abs(ca.x - cb.x) > ha.x + hb.x || Math.Abs(ca.y - cb.y) > ha.y + hb.y || Math.Abs(ca.z - cb.z) > ha.z + hb.z) continue;
					now.Add((a, b));
					if (_touching.Contains((a, b))) continue;
					foreach (var m in a._go._comps.OfType<MonoBehaviour>().ToArray()) if (!m._dead) Call(m, "OnTriggerEnter", b);
					foreach (var m in b._go._comps.OfType<MonoBehaviour>().ToArray()) if (!m._dead) Call(m, "OnTriggerEnter", a);
				}
			_touching = now;
		}

		internal static Object Clone(Object o, Vector3 p, Quaternion r)
		{
			if (o is not GameObject src)
			{
				Object n = o.Copy();
				n._name = o.name + "(Clone)";
				return n;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Copy(src, null, map);
			foreach (var kv in map.ToArray())
				if (kv.Key is Component sc && sc is not Transform)
				{
					var dc = (Component)kv.Value;
					for (Type t = sc.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue(dc, Remap(f.GetValue(sc), map));
					if (sc is Behaviour b) ((Behaviour)dc)._enabled = b._enabled;
				}
			root._name = src.name + "(Clone)";
			root.transform.position = p;
			root.transform.rotation = r;
			if (_building == 0) Sync(root, true);
			return root;
		}
		static GameObject Copy(GameObject s, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag, _self = s._self };
			Transform t = g.transform, st = s.transform;
			(t._lp, t._lr, t._ls, t._parent) = (st._lp, st._lr, st._ls, parent);
			parent?._kids.Add(t);
			map[s] = g;
			map[st] = t;
			foreach (var c in s._comps)
				if (c is not Transform && !c._dead)
				{
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					n._go = g;
					g._comps.Add(n);
					map[c] = n;
				}
			foreach (var k in st._kids) Copy(k._go, t, map);
			return g;
		}
		static object Remap(object v, Dictionary<object, object> map)
		{
			if (v is Object u) return map.TryGetValue(u, out object m) ? m : v;
			if (v is Array a)
			{
				var n = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			return v;
		}
	}

	public static class Time
	{
		static float _scale = 1;
		public static float deltaTime { get; internal set; }
		public static float time => (float)Host._time;
		public static float realtimeSinceStartup => (float)Host._real;
		public static float timeScale { get => _scale; set => _scale = Math.Max(0, value); }
	}
}
