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
		const BindingFlags DECLARED = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static string _root;
		public static float FrameStep = 1 / 60f;
		public static bool QuitRequested;
		public static Action<string> Log = Console.WriteLine;
		public static List<Touch> Touches = new List<Touch>();
		public static Vector3 Acceleration;

		internal static List<GameObject> _objects = new List<GameObject>();
		internal static List<Coroutine> _routines = new List<Coroutine>();
		/// <summary>Destroyed at the end of the frame.</summary>
		internal static List<Object> _doomed = new List<Object>();
		internal static double _time;
		internal static double _realTime;
		static int _frame;
		internal static Touch[] _touches = new Touch[0];
		internal static HashSet<KeyCode> _down = new HashSet<KeyCode>();
		static HashSet<KeyCode> _press = new HashSet<KeyCode>();
		static bool _inFrame;
		static bool _building;
		static Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		/// <summary>A level loaded during a frame loads when the frame ends.</summary>
		static string _loadName;
		static bool _loadAdditive;
		static HashSet<KeyValuePair<Collider, Collider>> _touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>The folder with Game.sln, above the current folder or the program's.</summary>
		public static string Root
		{
			get
			{
				if (_root == null)
					_root = Up(Directory.GetCurrentDirectory()) ?? Up(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
				return _root;
			}
		}

		static string Up(string pFolder)
		{
			for (string folder = pFolder; folder != null; folder = Path.GetDirectoryName(folder))
				if (File.Exists(Path.Combine(folder, "Game.sln")))
					return folder;
			return null;
		}

		public static IEnumerable<GameObject> Objects
		{
			get
			{
				return _objects.Where(go => !go._dead).ToArray();
			}
		}

		public static void RegisterScene(string pName, Action pBuild)
		{
			_scenes[pName] = pBuild;
		}

		public static void LoadScene(string pName)
		{
			Load(pName, false);
		}

		public static void PressKey(KeyCode pKey)
		{
			_press.Add(pKey);
		}

		public static void ApplicationPause(bool pPaused)
		{
			foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
				Call(behaviour, "OnApplicationPause", pPaused);
		}

		public static void Run(float pSeconds)
		{
			for (int i = Mathf.RoundToInt(pSeconds / FrameStep); i > 0 && !QuitRequested; i--)
				Frame();
		}

		/// <summary>Sets a field of any access, declared on the target's class or a base.</summary>
		public static void SetField(object pTarget, string pField, object pValue)
		{
			for (Type type = pTarget.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(pField, DECLARED | BindingFlags.Static);
				if (field != null)
				{
					field.SetValue(pTarget, pValue);
					return;
				}
			}
			throw new MissingFieldException(pTarget.GetType().Name, pField);
		}

		public static void Frame()
		{
			_inFrame = true;
			_frame++;
			// Each frame advances by a fixed FrameStep, scaled for time and unscaled for real
			// time. So realtimeSinceStartup follows simulated frames, not the wall clock as it
			// does in Unity.
			Time.deltaTime = FrameStep * Time.timeScale;
			_time += Time.deltaTime;
			_realTime += FrameStep;
			_down = new HashSet<KeyCode>(_press);
			_press.Clear();
			_touches = Touches.ToArray();
			Touches.Clear();
			foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
			{
				if (!behaviour._started && behaviour._on)
				{
					behaviour._started = true;
					IEnumerator routine = Call(behaviour, "Start") as IEnumerator;
					if (routine != null)
						StartRoutine(behaviour, routine, "Start");
				}
			}
			Broadcast("Update");
			foreach (Coroutine coroutine in _routines.ToArray())
			{
				if (coroutine._done || coroutine._steppedFrame >= _frame)
					continue;
				WWW www = coroutine._waitFor as WWW;
				// A WaitForSeconds resumes once scaled time reaches its end, and a WWW once it is
				// done. Any other yielded value resumes next frame, a nested coroutine included,
				// where Unity would wait for the nested coroutine to finish.
				if (coroutine._waitFor is WaitForSeconds ? _time >= coroutine._waitUntil - 1e-6 : www == null || www.isDone)
					Step(coroutine);
			}
			_routines.RemoveAll(routine => routine._done);
			Broadcast("LateUpdate");
			foreach (Animation animation in Live<Animation>())
				animation.Advance(Time.deltaTime);
			// No FixedUpdate or physics step runs here, unlike Unity; triggers are checked once
			// per frame, after LateUpdate.
			Triggers();
			foreach (Camera camera in Live<Camera>())
			{
				Camera.current = camera;
				// OnWillRenderObject goes to the behaviours of every enabled renderer once per
				// live camera, with no visibility test. Unity sends it only when the object is
				// visible to that camera.
				foreach (Renderer renderer in Live<Renderer>())
					foreach (MonoBehaviour behaviour in renderer._gameObject._components.OfType<MonoBehaviour>().ToArray())
						if (behaviour._on)
							Call(behaviour, "OnWillRenderObject");
			}
			Camera.current = null;
			Object[] doomed = _doomed.ToArray();
			_doomed.Clear();
			foreach (Object target in doomed)
				Kill(target);
			_down.Clear();
			_touches = new Touch[0];
			_inFrame = false;
			if (_loadName != null)
			{
				string name = _loadName;
				_loadName = null;
				Load(name, _loadAdditive);
			}
		}

		static void Broadcast(string pMethod)
		{
			foreach (MonoBehaviour behaviour in Live<MonoBehaviour>())
				if (behaviour._started && behaviour._on)
					Call(behaviour, pMethod);
		}

		/// <summary>The enabled components of type T on active objects.</summary>
		internal static T[] Live<T>() where T : Component
		{
			return _objects.Where(go => !go._dead && go.activeInHierarchy).SelectMany(go => go._components.OfType<T>()).Where(component => !component._dead && Enabled(component)).ToArray();
		}

		static bool Enabled(Component pComponent)
		{
			if (pComponent is Behaviour)
				return ((Behaviour)pComponent)._on;
			if (pComponent is Renderer)
				return ((Renderer)pComponent).enabled;
			return !(pComponent is Collider) || ((Collider)pComponent).enabled;
		}

		internal static void Load(string pName, bool pAdditive)
		{
			if (_inFrame)
			{
				_loadName = pName;
				_loadAdditive = pAdditive;
				return;
			}
			if (!pAdditive)
				foreach (GameObject gameObject in Objects)
					if ((object)gameObject.transform._parent == null && !gameObject._keep)
						Kill(gameObject);
			_building = true;
			_scenes[pName]();
			_building = false;
			foreach (GameObject gameObject in Objects)
				Sync(gameObject, false);
		}

		/// <summary>Calls Awake, OnEnable and OnDisable as the object's state asks.</summary>
		internal static void Sync(GameObject pObject, bool pDeep)
		{
			foreach (GameObject gameObject in pDeep ? pObject.Tree() : new List<GameObject> { pObject })
			{
				foreach (Component component in gameObject._components.ToArray())
				{
					if (component._dead)
						continue;
					if (component._awake == 0 && !_building && gameObject.activeInHierarchy)
					{
						component._awake = 1;
						Call(component, "Awake");
						component._awake = 2;
					}
					bool active = gameObject.activeInHierarchy;
					if (component is Behaviour)
					{
						Behaviour behaviour = (Behaviour)component;
						if (behaviour._on != (active && behaviour._enabled && component._awake == 2 && !component._dead))
						{
							behaviour._on = !behaviour._on;
							Call(behaviour, behaviour._on ? "OnEnable" : "OnDisable");
						}
					}
					if (!active && component is MonoBehaviour)
						((MonoBehaviour)component).StopAllCoroutines();
				}
			}
		}

		static void Kill(Object pTarget)
		{
			if (pTarget._dead)
				return;
			if (pTarget is GameObject)
			{
				GameObject target = (GameObject)pTarget;
				foreach (GameObject gameObject in target.Tree())
				{
					foreach (Component component in gameObject._components.ToArray())
						if (!(component is Transform))
							Kill(component);
					gameObject._dead = true;
					gameObject.transform._dead = true;
					_objects.Remove(gameObject);
				}
				if ((object)target.transform._parent != null)
					target.transform._parent._kids.Remove(target.transform);
				return;
			}
			Component killed = (Component)pTarget;
			if (killed is Transform)
				return;
			if (killed is Behaviour && ((Behaviour)killed)._on)
			{
				((Behaviour)killed)._on = false;
				Call(killed, "OnDisable");
			}
			if (killed is MonoBehaviour)
				((MonoBehaviour)killed).StopAllCoroutines();
			if (killed._awake == 2)
				Call(killed, "OnDestroy");
			killed._dead = true;
			killed._gameObject._components.Remove(killed);
		}

		/// <summary>A component class of the game named so.</summary>
		internal static Type FindType(string pName)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(pName)).FirstOrDefault(type => type != null && typeof(Component).IsAssignableFrom(type));
		}

		/// <summary>The game's method of that name with at most one parameter, of any access, or null.</summary>
		static MethodInfo Method(Type pType, string pName)
		{
			Dictionary<string, MethodInfo> methods;
			if (!_methods.TryGetValue(pType, out methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				_methods[pType] = methods;
			}
			MethodInfo method;
			if (methods.TryGetValue(pName, out method))
				return method;
			for (Type type = pType; method == null && type != null && type.Assembly != typeof(Host).Assembly; type = type.BaseType)
				method = type.GetMethods(DECLARED).FirstOrDefault(candidate => candidate.Name == pName && candidate.GetParameters().Length <= 1);
			methods[pName] = method;
			return method;
		}

		internal static object Call(object pTarget, string pMethod, object pValue = null)
		{
			MethodInfo method = Method(pTarget.GetType(), pMethod);
			if (method == null)
				return null;
			try
			{
				return method.Invoke(pTarget, method.GetParameters().Length == 0 ? null : new[] { pValue });
			}
			catch (Exception exception)
			{
				Debug.LogError(exception is TargetInvocationException ? exception.InnerException : exception);
			}
			return null;
		}

		internal static void Send(IEnumerable<GameObject> pObjects, string pMethod, object pValue, SendMessageOptions pOptions)
		{
			bool received = false;
			foreach (GameObject gameObject in pObjects.Where(go => go.activeInHierarchy).ToArray())
			{
				foreach (Component component in gameObject._components.ToArray())
				{
					if (!component._dead && Method(component.GetType(), pMethod) != null)
					{
						received = true;
						Call(component, pMethod, pValue);
					}
				}
			}
			if (!received && pOptions == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + pMethod + " has no receiver!");
		}

		internal static Coroutine StartRoutine(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethod)
		{
			Coroutine coroutine = new Coroutine();
			coroutine._routine = pRoutine;
			coroutine._method = pMethod;
			coroutine._owner = pOwner;
			if (!pOwner._gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + pOwner.name + "' is inactive!");
				coroutine._done = true;
				return coroutine;
			}
			_routines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static void Step(Coroutine pCoroutine)
		{
			pCoroutine._steppedFrame = _frame;
			try
			{
				pCoroutine._done = !pCoroutine._routine.MoveNext();
			}
			catch (Exception exception)
			{
				pCoroutine._done = true;
				Debug.LogError(exception);
			}
			if (pCoroutine._done)
				return;
			pCoroutine._waitFor = pCoroutine._routine.Current;
			if (pCoroutine._waitFor is WaitForSeconds)
				pCoroutine._waitUntil = _time + ((WaitForSeconds)pCoroutine._waitFor)._seconds;
		}

		/// <summary>OnTriggerEnter on both objects when two boxes start to overlap, one of them a trigger.</summary>
		static void Triggers()
		{
			Collider[] colliders = Live<Collider>();
			HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider first = colliders[i];
					Collider second = colliders[j];
					// Unlike Unity, neither side needs a Rigidbody, and only OnTriggerEnter is
					// sent: there is no OnTriggerStay or OnTriggerExit.
					if ((!first.isTrigger && !second.isTrigger) || first._gameObject == second._gameObject)
						continue;
					Vector3 firstCenter;
					Vector3 firstHalf;
					Vector3 secondCenter;
					Vector3 secondHalf;
					first.Box(out firstCenter, out firstHalf);
					second.Box(out secondCenter, out secondHalf);
					Vector3 gap = firstCenter - secondCenter;
					Vector3 reach = firstHalf + secondHalf;
					// The overlap test uses axis-aligned boxes, so rotation is ignored, unlike
					// Unity's oriented colliders.
					if (Math.Abs(gap.x) > reach.x || Math.Abs(gap.y) > reach.y || Math.Abs(gap.z) > reach.z)
						continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(first, second);
					touching.Add(pair);
					if (_touching.Contains(pair))
						continue;
					Enter(first, second);
					Enter(second, first);
				}
			}
			_touching = touching;
		}

		static void Enter(Collider pCollider, Collider pOther)
		{
			foreach (MonoBehaviour behaviour in pCollider._gameObject._components.OfType<MonoBehaviour>().ToArray())
				if (!behaviour._dead)
					Call(behaviour, "OnTriggerEnter", pOther);
		}

		/// <summary>Instantiate: a copy of the object, with references into it pointing into the copy.</summary>
		internal static Object Clone(Object pOriginal, Vector3 pPosition, Quaternion pRotation)
		{
			if (!(pOriginal is GameObject))
			{
				Object copy = pOriginal.Copy();
				copy._name = pOriginal.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Copy((GameObject)pOriginal, null, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				Component source = pair.Key as Component;
				if ((object)source == null || source is Transform)
					continue;
				// Every declared field of any access is copied, not only those Unity serializes. A
				// List or other collection that isn't an array is shared with the original, where
				// Unity's serializing copy would build a new one.
				for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
					foreach (FieldInfo field in type.GetFields(DECLARED))
						field.SetValue(pair.Value, Remap(field.GetValue(source), map));
				if (source is Behaviour)
					((Behaviour)pair.Value)._enabled = ((Behaviour)source)._enabled;
			}
			root._name = pOriginal.name + "(Clone)";
			root.transform.position = pPosition;
			root.transform.rotation = pRotation;
			if (!_building)
				Sync(root, true);
			return root;
		}

		static GameObject Copy(GameObject pOriginal, Transform pParent, Dictionary<object, object> pMap)
		{
			GameObject copy = new GameObject(pOriginal.name);
			copy.tag = pOriginal.tag;
			copy._activeSelf = pOriginal._activeSelf;
			Transform transform = copy.transform;
			Transform original = pOriginal.transform;
			transform._localPosition = original._localPosition;
			transform._localRotation = original._localRotation;
			transform._localScale = original._localScale;
			transform._parent = pParent;
			if ((object)pParent != null)
				pParent._kids.Add(transform);
			pMap[pOriginal] = copy;
			pMap[original] = transform;
			foreach (Component component in pOriginal._components)
			{
				if (component is Transform || component._dead)
					continue;
				Component copied = (Component)Activator.CreateInstance(component.GetType(), true);
				copied._gameObject = copy;
				copy._components.Add(copied);
				pMap[component] = copied;
			}
			foreach (Transform child in original._kids)
				Copy(child._gameObject, transform, pMap);
			return copy;
		}

		static object Remap(object pValue, Dictionary<object, object> pMap)
		{
			object mapped;
			if (pValue is Object && pMap.TryGetValue(pValue, out mapped))
				return mapped;
			Array array = pValue as Array;
			if (array == null)
				return pValue;
			Array copy = (Array)array.Clone();
			for (int i = 0; i < array.Length; i++)
				copy.SetValue(Remap(array.GetValue(i), pMap), i);
			return copy;
		}
	}

	public static class Time
	{
		static float _timeScale = 1;

		public static float deltaTime { get; internal set; }

		public static float time
		{
			get
			{
				return (float)Host._time;
			}
		}

		public static float realtimeSinceStartup
		{
			get
			{
				return (float)Host._realTime;
			}
		}

		public static float timeScale
		{
			get
			{
				return _timeScale;
			}
			set
			{
				_timeScale = Math.Max(0, value);
			}
		}
	}
}
