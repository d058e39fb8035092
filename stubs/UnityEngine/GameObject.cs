// A stand-in for the Unity engine: GameObject, with its components, activation, look-ups and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool keepOnLoad, dying;
		readonly Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			m_name = name;
			m_transform = (Transform)AddComponentRaw(typeof(Transform));
			EngineHost.objects.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform => m_transform;
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfField;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; t != null; t = t.parentField)
					if (!t.gameObject.activeSelfField)
						return false;
				return !destroyed;
			}
		}

		public Renderer renderer => GetComponent<Renderer>();

		public void SetActive(bool value)
		{
			if (activeSelfField == value)
				return;
			activeSelfField = value;
			EngineHost.Refresh(this);
		}

		/// <summary>
		/// Any string is compared as given here. Unity reports an error for a tag that is not
		/// defined in its tag list.
		/// </summary>
		public bool CompareTag(string tag) => this.tag == tag;

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = AddComponentRaw(type);
			EngineHost.Refresh(c);
			return c;
		}

		internal Component AddComponentRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			EngineHost.Register(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			List<T> l = new List<T>();
			Collect(this, l, false, true);
			return l.Count > 0 ? l[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			Collect(this, l, includeInactive, false);
			return l.ToArray();
		}

		static bool Collect<T>(GameObject go, List<T> l, bool includeInactive, bool first)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return false;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T t)
				{
					l.Add(t);
					if (first)
						return true;
				}
			foreach (Transform child in go.m_transform.children)
				if (Collect(child.gameObject, l, includeInactive, first) && first)
					return true;
			return false;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.parentField)
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components)
						if (!c.destroyed && c is T r)
							return r;
			return default(T);
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!EngineHost.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!Broadcast(this, methodName, parameter) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			bool got = EngineHost.Send(go, methodName, parameter);
			foreach (Transform child in go.m_transform.children.ToArray())
				got |= Broadcast(child.gameObject, methodName, parameter);
			return got;
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options)
		{
			bool got = false;
			for (Transform t = m_transform; t != null; t = t.parentField)
				got |= EngineHost.Send(t.gameObject, methodName, null);
			if (!got && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in EngineHost.objects)
			{
				if (go.destroyed || !go.activeInHierarchy)
					continue;
				Transform t = go.m_transform;
				int i = path.Length - 1;
				while (i >= 0 && t != null && t.gameObject.m_name == path[i])
				{
					t = t.parentField;
					i--;
				}
				if (i < 0 && (!name.StartsWith("/") || t == null))
					return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineHost.objects)
				if (!go.destroyed && go.tag == tag && go.activeInHierarchy)
					return go;
			return null;
		}
	}
}
