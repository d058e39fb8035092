// A stand-in for the Unity engine: EngineHost is the host's handle on it (scenes, the frame loop, input, settings);
// it also holds the engine's lists, the lifecycle, messages by name and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static string SrcValue = "";
		public static string PrefsPath = "prefs.txt";
		public static TextWriter Out = Console.Out;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Animation> animations = new List<Animation>();
		internal static readonly List<Component> colliders = new List<Component>();
		internal static int deferDepth;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
		static long endStamp;

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		internal static bool HasScene(string name) => scenes.ContainsKey(name);

		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
				throw new ArgumentException("Scene '" + name + "' is not registered.");
			foreach (GameObject go in Roots())
				if (!go.keepOnLoad)
					DestroyNow(go);
			Application.loadedLevelName = name;
			deferDepth++;
			try { build(); }
			finally { deferDepth--; }
			foreach (GameObject go in Roots())
				Refresh(go);
		}

		internal static AsyncOperation LoadLater(string name)
		{
			AsyncOperation op = new AsyncOperation();
			if (HasScene(name))
				loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			else
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded.");
				op.isDone = true;
			}
			return op;
		}

		public static void Step(float dt)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			// Behaviours switched on during the frame join the loop on the next one, as in Unity.
			MonoBehaviour[] mbs = behaviours.FindAll(mb => mb.live).ToArray();
			foreach (MonoBehaviour mb in mbs)
				if (mb.live && !mb.started && !mb.destroyed)
				{
					mb.started = true;
					Call(mb, "Start");
				}
			foreach (MonoBehaviour mb in mbs)
				if (mb.live && mb.started && !mb.destroyed)
					Call(mb, "Update");
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && (co.kind == 0 && co.stamp < Time.frameCount || co.kind == 2 && Ready(co.wait)))
					Advance(co);
			Animation.StepAll(Time.deltaTime);
			foreach (MonoBehaviour mb in mbs)
				if (mb.live && mb.started && !mb.destroyed)
					Call(mb, "LateUpdate");
			// Physics steps once per frame here, after LateUpdate. Unity runs its fixed-step
			// physics before Update, zero or more times per frame.
			Physics.StepAll();
			endStamp++;
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && co.kind == 1 && co.stamp < endStamp)
					Advance(co);
			foreach (var d in destroys.ToArray())
				if (d.Value <= Time.time)
				{
					destroys.Remove(d);
					DestroyNow(d.Key);
				}
			while (loads.Count > 0)
			{
				var l = loads[0];
				loads.RemoveAt(0);
				LoadScene(l.Key);
				l.Value.progress = 1f;
				l.Value.isDone = true;
			}
			coroutines.RemoveAll(c => c.done);
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(o => o.destroyed);
			animations.RemoveAll(o => o.destroyed);
			colliders.RemoveAll(o => o.destroyed);
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			animations.Clear();
			colliders.Clear();
			scenes.Clear();
			coroutines.Clear();
			destroys.Clear();
			loads.Clear();
			deferDepth = 0;
			Application.loadedLevelName = "";
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Forget();
		}

		public static void SetKey(KeyCode key, bool held) => Input.SetKey(key, held);
		public static void SetAxis(string name, float value) => Input.axes[name] = value;
		public static void SetMouse(Vector3 position, bool button0) => Input.SetMouse(position, button0);

		public static void SendMouse(GameObject go, string message) => Send(go, message, null);

		public static GameObject[] Roots() => objects.FindAll(o => !o.destroyed && o.transform.parentField == null).ToArray();

		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.gameObject.activeInHierarchy)
					Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// The lifecycle: Awake once when first active, OnEnable / OnDisable as a behaviour goes live or not.
		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb)
				behaviours.Add(mb);
			else if (c is Animation a)
				animations.Add(a);
			else if (c is Collider || c is Collider2D)
				colliders.Add(c);
		}

		internal static void Refresh(GameObject go)
		{
			if (deferDepth > 0 || go.destroyed)
				return;
			foreach (Component c in go.components.ToArray())
				Refresh(c);
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void Refresh(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (deferDepth > 0 || mb == null || mb.destroyed)
				return;
			if (!mb.awoken && mb.gameObject.activeInHierarchy)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			bool should = !mb.destroyed && mb.enabledField && mb.awoken && mb.gameObject.activeInHierarchy;
			if (should && !mb.live)
			{
				mb.live = true;
				Call(mb, "OnEnable");
			}
			else if (!should && mb.live)
			{
				mb.live = false;
				Call(mb, "OnDisable");
			}
		}

		internal static void QueueDestroy(Object obj, float due) => destroys.Add(new KeyValuePair<Object, float>(obj, due));

		internal static void DestroyNow(Object o)
		{
			if (o == null)
				return;
			if (o is GameObject go)
			{
				if (go.dying)
					return;
				Disable(go);
				Teardown(go);
				go.transform.parentField?.children.Remove(go.transform);
				go.transform.parentField = null;
			}
			else if (o is Transform)
				Debug.LogError("Can't destroy a Transform.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.live)
					{
						mb.live = false;
						Call(mb, "OnDisable");
					}
					if (mb.awoken)
						Call(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else
				o.destroyed = true;
		}

		static void Disable(GameObject go)
		{
			go.dying = true;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.live)
				{
					mb.live = false;
					Call(mb, "OnDisable");
				}
			foreach (Transform child in go.transform.children.ToArray())
				Disable(child.gameObject);
		}

		static void Teardown(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken)
					Call(mb, "OnDestroy");
				c.destroyed = true;
			}
			go.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray())
				Teardown(child.gameObject);
		}

		// Messages by name: methods of any access, declared or inherited, taking the value or nothing.
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string), MethodInfo> plain = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo[] Methods(Type type, string name)
		{
			MethodInfo[] found;
			if (methods.TryGetValue((type, name), out found))
				return found;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.ContainsGenericParameters)
						l.Add(m);
			return methods[(type, name)] = l.ToArray();
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m;
			if (!plain.TryGetValue((mb.GetType(), name), out m))
				plain[(mb.GetType(), name)] = m = Array.Find(Methods(mb.GetType(), name), x => x.GetParameters().Length == 0);
			if (m != null)
				Invoke(m, mb, null);
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || !go.activeInHierarchy)
				return false;
			bool got = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
					got |= Send(mb, name, value);
			return got;
		}

		static bool Send(MonoBehaviour mb, string name, object value)
		{
			foreach (MethodInfo m in Methods(mb.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					Invoke(m, mb, null);
					return true;
				}
				bool fits = value == null ? !ps[0].ParameterType.IsValueType || ps[0].IsOptional : ps[0].ParameterType.IsInstanceOfType(value);
				if (!fits || Array.Exists(ps, p => p.Position > 0 && !p.IsOptional))
					continue;
				object[] args = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
					args[i] = i == 0 && (value != null || !ps[0].IsOptional) ? value : ps[i].DefaultValue;
				Invoke(m, mb, args);
				return true;
			}
			return false;
		}

		static void Invoke(MethodInfo m, object target, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Console.Error.WriteLine("[exception] " + e.InnerException); }
		}

		// Coroutines: resumed after Update (null, WWW, AsyncOperation, a nested routine) or at the end of the frame.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static bool Ready(object wait) =>
			wait is WWW w ? w.isDone : wait is AsyncOperation a ? a.isDone : wait is Coroutine c ? c.done : true;

		static void Advance(Coroutine co)
		{
			// An owner that is gone or inactive ends the routine silently here. Unity logs an
			// error when a coroutine is started on an inactive object.
			if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
			{
				co.done = true;
				return;
			}
			try
			{
				if (!co.routine.MoveNext())
				{
					co.done = true;
					return;
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[exception] " + e);
				co.done = true;
				return;
			}
			object y = co.routine.Current;
			co.wait = y is IEnumerator nested ? StartCoroutine(co.owner, nested) : y;
			// Any other yielded value resumes on the next frame, as null does. In Unity a
			// WaitForSeconds waits out its time and a WaitForFixedUpdate waits for the physics
			// step.
			co.kind = y is WaitForEndOfFrame ? 1 : co.wait is WWW || co.wait is AsyncOperation || co.wait is Coroutine ? 2 : 0;
			co.stamp = co.kind == 1 ? endStamp : Time.frameCount;
		}
	}
}
