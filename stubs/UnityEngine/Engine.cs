// Stand-in for Unity's engine (UnityEngine): the player loop that the host drives (Engine.Reset, Engine.Frame, Engine.Building).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();        // scene objects, in creation order
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();       // Awake/OnEnable held back while building
		static int building;
		internal static int serial;

		internal class PendingInvoke { public MonoBehaviour target; public string method; public float due; }

		/// <summary>Set by Application.Quit.</summary>
		public static bool quit;
		/// <summary>Exceptions thrown by scripts (logged and swallowed, as Unity does).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>A clean engine: every object gone without callbacks, no scene, time, input or pending load; PlayerPrefs reloaded.
		/// SceneManager.sceneLoaded handlers are kept.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) MarkDestroyed(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			pending.Clear();
			exceptions.Clear();
			building = 0;
			quit = false;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			SceneManager.Reset();
			Resources.Reset();
			PlayerPrefs.Load();
		}

		/// <summary>While the scope is open (and while sceneLoaded handlers run), Awake/OnEnable of new components wait;
		/// they run in creation order when the outermost scope closes.</summary>
		public static IDisposable Building()
		{
			building++;
			return new BuildingScope();
		}
		sealed class BuildingScope : IDisposable
		{
			bool done;
			public void Dispose()
			{
				if (done) return;
				done = true;
				if (--building > 0) return;
				MonoBehaviour[] list = pending.ToArray();
				pending.Clear();
				Array.Sort(list, (a, b) => a.m_Serial.CompareTo(b.m_Serial));
				foreach (MonoBehaviour b in list) Sync(b);
			}
		}

		/// <summary>Loads a scene at once (no frame): destroys the roots not kept by DontDestroyOnLoad, then raises sceneLoaded.</summary>
		public static void LoadSceneNow(string sceneName) => SceneManager.Activate(sceneName);

		/// <summary>One frame: scene activation, Start, FixedUpdate, Update, due Invokes and coroutines, LateUpdate, destroys.</summary>
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			SceneManager.FrameStart();
			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour b = behaviours[i];
				if (b.m_Live && !b.m_Started && !b.m_Destroyed)
				{
					b.m_Started = true;
					CallMessage(b, "Start");
				}
			}
			// FixedUpdate runs exactly once per frame here, whatever deltaTime is, whereas Unity
			// runs it zero or more times per frame to keep a fixed time step.
			Each("FixedUpdate");
			Each("Update");
			foreach (PendingInvoke inv in invokes.ToArray())
			{
				if (inv.due > Time.time || !invokes.Remove(inv) || inv.target.m_Destroyed) continue;
				CallMessage(inv.target, inv.method);
			}
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.m_Done && Due(co)) Step(co);
			coroutines.RemoveAll(c => c.m_Done);
			Each("LateUpdate");
			while (destroyQueue.Count > 0)
			{
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.m_Live || !b.m_Started || b.m_Destroyed) continue;
				MethodInfo m = FindMethod(b.GetType(), message);
				if (m != null) Call(b, m, null);
			}
		}

		// ---- life cycle ----
		internal static void Register(Component c)
		{
			if (c is MonoBehaviour b)
			{
				behaviours.Add(b);
				Sync(b);
			}
		}

		// brings Awake/OnEnable/OnDisable up to date with the object's activity and the enabled flag
		internal static void Sync(MonoBehaviour b)
		{
			GameObject go = b.m_GameObject;
			if (b.m_Destroyed || go.m_Template) return;
			bool active = go.activeInHierarchy;
			// Inside a Building scope, Awake and OnEnable are queued in pending; Unity's
			// AddComponent and Instantiate run them for active objects before returning.
			if (active && building > 0 && (!b.m_Awoken || b.enabled && !b.m_Live))
			{
				if (!pending.Contains(b)) pending.Add(b);
				return;
			}
			if (active && !b.m_Awoken)
			{
				b.m_Awoken = true;
				CallMessage(b, "Awake");
				if (b.m_Destroyed) return;
				active = go.activeInHierarchy;
			}
			bool want = active && b.enabled && b.m_Awoken;
			if (want && !b.m_Live)
			{
				b.m_Live = true;
				CallMessage(b, "OnEnable");
			}
			else if (!want && b.m_Live)
			{
				b.m_Live = false;
				CallMessage(b, "OnDisable");
			}
			if (!active) StopCoroutines(b);
		}

		internal static void SyncTree(GameObject go)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			CollectBehaviours(go, list);
			foreach (MonoBehaviour b in list) Sync(b);
		}
		static void CollectBehaviours(GameObject go, List<MonoBehaviour> list)
		{
			foreach (Component c in go.m_Components) if (c is MonoBehaviour b) list.Add(b);
			foreach (Transform t in go.transform.m_Children) CollectBehaviours(t.gameObject, list);
		}

		// a built copy or template part enters the scene
		internal static void Enter(GameObject go)
		{
			go.m_Template = false;
			objects.Add(go);
			foreach (Component c in go.m_Components) if (c is MonoBehaviour b) behaviours.Add(b);
			foreach (Transform t in go.transform.m_Children) Enter(t.gameObject);
		}

		// ---- destroy ----
		internal static void DestroyNow(Object o)
		{
			if (o.m_Destroyed) return;
			if (o is GameObject go)
			{
				if (go.m_Template) return;
				go.transform.SetParentRaw(null);
				List<MonoBehaviour> list = new List<MonoBehaviour>();
				CollectBehaviours(go, list);
				foreach (MonoBehaviour b in list)
					if (b.m_Live) { b.m_Live = false; CallMessage(b, "OnDisable"); }
				foreach (MonoBehaviour b in list) EndBehaviour(b);
				MarkDestroyed(go);
				objects.RemoveAll(g => g.m_Destroyed);
				behaviours.RemoveAll(b => b.m_Destroyed);
			}
			else if (o is Component c)
			{
				// Destroying a Transform is skipped silently here; Unity refuses it too, but logs
				// an error.
				if (c is Transform || c.m_GameObject.m_Template) return;
				if (c is MonoBehaviour b)
				{
					if (b.m_Live) { b.m_Live = false; CallMessage(b, "OnDisable"); }
					EndBehaviour(b);
					behaviours.Remove(b);
				}
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
			}
			else o.m_Destroyed = true;
		}
		static void EndBehaviour(MonoBehaviour b)
		{
			StopCoroutines(b);
			invokes.RemoveAll(i => i.target == b);
			if (b.m_Awoken) CallMessage(b, "OnDestroy");
		}
		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			foreach (Transform t in go.transform.m_Children) MarkDestroyed(t.gameObject);
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.m_Components.ToArray())
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
			}
		}

		// ---- coroutines ----
		internal static void Step(Coroutine co)
		{
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (co.m_Done) return;
			if (!more)
			{
				co.m_Done = true;
				Coroutine waiter = co.m_Waiter;
				if (waiter != null && !waiter.m_Done && waiter.m_Wait == co) Step(waiter);
				return;
			}
			object y = co.m_Routine.Current;
			co.m_Wait = y;
			co.m_WaitFrame = Time.frameCount;
			if (y is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
			else if (y is Coroutine c) c.m_Waiter = co;
			else if (y is IEnumerator e)
			{
				Coroutine child = new Coroutine(co.m_Owner, e) { m_Nested = true, m_Waiter = co };
				co.m_Wait = child;
				coroutines.Add(child);
				Step(child);
			}
		}
		static bool Due(Coroutine co)
		{
			switch (co.m_Wait)
			{
				case WaitForSeconds _: return Time.time >= co.m_WaitUntil && Time.frameCount > co.m_WaitFrame;
				case Coroutine c: return c.m_Done;
				case AsyncOperation op: return op.isDone;
				default: return Time.frameCount > co.m_WaitFrame;
			}
		}
		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine co in coroutines)
				if (co.m_Owner == b) co.m_Done = true;
		}

		// ---- messages by reflection ----
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

		// the most derived parameterless method of that name
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
			methodCache[(type, name)] = found;
			return found;
		}

		// a method of that name with no parameter, or one that takes the value
		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo zero = null, one = null;
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) zero ??= m;
					else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one ??= m;
				}
				if (value != null && one != null) return one;
				if (zero != null || one != null) return zero ?? one;
			}
			return null;
		}

		internal static void CallMessage(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m != null) Call(b, m, null);
		}

		// exceptions are logged and the loop goes on, as in Unity; an IEnumerator result runs as a coroutine
		internal static void Call(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (r is IEnumerator e) b.StartCoroutine(e);
			}
			catch (Exception e) { LogException(e); }
		}

		internal static void LogException(Exception e)
		{
			exceptions.Add(e);
			Debug.LogException(e);
		}
	}
}
