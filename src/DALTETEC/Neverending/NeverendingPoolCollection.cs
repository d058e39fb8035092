using System.Collections.Generic;
using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// The pool of a world or environment data: instances of its prefabs by id, kept under one
	/// root at the world origin. Take hands out an inactive instance, making one when none is free.
	/// </summary>
	public class NeverendingPoolCollection<O>
	{
		private readonly GameObject root;
		private readonly Dictionary<O, GameObject> prefabs = new Dictionary<O, GameObject>();
		private readonly Dictionary<O, Stack<NeverendingPoolObject<O>>> free = new Dictionary<O, Stack<NeverendingPoolObject<O>>>();

		internal NeverendingPoolCollection(string name, GameObject[] poolObjects)
		{
			root = new GameObject(name);
			foreach (GameObject prefab in poolObjects)
			{
				O id = prefab.GetComponent<NeverendingPoolObject<O>>().id;
				prefabs[id] = prefab;
				free[id] = new Stack<NeverendingPoolObject<O>>();
			}
		}

		internal bool Contains(O id)
		{
			return prefabs.ContainsKey(id);
		}

		internal NeverendingPoolObject<O> Take(O id)
		{
			Stack<NeverendingPoolObject<O>> stack = free[id];
			while (stack.Count > 0)
			{
				NeverendingPoolObject<O> obj = stack.Pop();
				if (obj != null)
				{
					obj.isFree = false;
					return obj;
				}
			}
			GameObject go = (GameObject)Object.Instantiate(prefabs[id]);
			go.SetActive(false);
			go.transform.parent = root.transform;
			NeverendingPoolObject<O> created = go.GetComponent<NeverendingPoolObject<O>>();
			created.pool = this;
			return created;
		}

		/// <summary>
		/// Sends PoolObject_BeforeRemoving while placeholder is still set, then deactivates the
		/// object and keeps it for the next Take.
		/// </summary>
		public void Free(NeverendingPoolObject<O> obj)
		{
			if (obj == null || obj.isFree)
				return;
			obj.gameObject.SendMessage("PoolObject_BeforeRemoving", SendMessageOptions.DontRequireReceiver);
			obj.placeholder = null;
			obj.gameObject.SetActive(false);
			obj.isFree = true;
			free[obj.id].Push(obj);
		}

		internal void Destroy()
		{
			if (root != null)
				Object.Destroy(root);
		}
	}
}
