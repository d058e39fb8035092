// A stand-in for the Unity engine: the base object, with fake null, Instantiate (a deep copy) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal string m_name = "";
		[NonSerialized] internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.m_name : m_name; }
			set { if (this is Component c) c.gameObject.m_name = value; else m_name = value; }
		}

		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool IsNull(Object o) => (object)o == null || o.destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public static implicit operator bool(Object o) => !IsNull(o);

		public static Object Instantiate(Object original) => Clone(original, false, default(Vector3), default(Quaternion));

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				EngineHost.QueueDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

		/// <summary>
		/// The flag is ignored in this stub; Unity refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineHost.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child marks its whole root here, unlike Unity, which applies this only to root
			// objects and warns for a child.
			if (!IsNull(go))
				go.transform.root.gameObject.keepOnLoad = true;
		}

		// Copies a GameObject hierarchy with every component and its fields; references into the copied
		// hierarchy point at the copies, references outside stay as they are.
		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.m_name = original.m_name + "(Clone)";
				CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { { original, copy } });
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root;
			EngineHost.deferDepth++;
			try
			{
				root = CloneTree(src, null, map, pairs);
				foreach (var p in pairs)
					CopyFields(p.Key, p.Value, p.Key.GetType(), map);
				root.m_name = src.m_name + "(Clone)";
				if (place)
				{
					root.transform.localPosition = position;
					root.transform.localRotation = rotation;
				}
			}
			finally { EngineHost.deferDepth--; }
			EngineHost.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.m_name);
			go.activeSelfField = src.activeSelfField;
			go.tag = src.tag;
			go.layer = src.layer;
			Transform t = go.transform, st = src.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null)
			{
				t.parentField = parent;
				parent.children.Add(t);
			}
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.components.ToArray())
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = go.AddComponentRaw(c.GetType());
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.children.ToArray())
				CloneTree(child.gameObject, t, map, pairs);
			return go;
		}

		static readonly object Skip = new object();

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every other instance field is copied, private ones too, unlike Unity, which
					// copies only the fields it serializes and so leaves out private fields not
					// marked SerializeField.
					if ((f.Attributes & (FieldAttributes.NotSerialized | FieldAttributes.InitOnly)) != 0)
						continue;
					object v = CopyValue(f.GetValue(src), map);
					if (v != Skip)
						f.SetValue(dst, v);
				}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null)
				return null;
			if (v is Object uo)
				return map.TryGetValue(uo, out object m) ? m : uo;
			Type t = v.GetType();
			if (v is string || t.IsPrimitive || t.IsEnum || t.IsPointer)
				return v;
			if (v is Delegate)
				return Skip;
			if (map.TryGetValue(v, out object done))
				return done;
			if (v is Array arr)
			{
				Array a = Array.CreateInstance(t.GetElementType(), arr.Length);
				map[v] = a;
				for (int i = 0; i < arr.Length; i++)
				{
					object e = CopyValue(arr.GetValue(i), map);
					a.SetValue(e == Skip ? arr.GetValue(i) : e, i);
				}
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				map[v] = l;
				foreach (object e in (IList)v)
				{
					object c = CopyValue(e, map);
					l.Add(c == Skip ? e : c);
				}
				return l;
			}
			if (t.IsValueType)
			{
				object box = v;
				CopyFields(v, box, t, map);
				return box;
			}
			if (t.Namespace != null && t.Namespace.StartsWith("System") || !t.IsDefined(typeof(SerializableAttribute), false))
				return Skip;
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			// Recording the copy before filling it keeps a plain object reached through several
			// fields, or through a cycle, shared in the copy; Unity's serializer, without
			// SerializeReference, gives each field its own copy.
			map[v] = copy;
			CopyFields(v, copy, t, map);
			return copy;
		}
	}
}
