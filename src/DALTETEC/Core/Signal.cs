using System.Collections.Generic;
using UnityEngine;

namespace DALTETEC.Core
{
	/// <summary>
	/// A list of (GameObject, method name) targets. Invoke sends the method to every live target as
	/// SendMessage does, so a handler may take the argument or no parameter at all.
	/// </summary>
	[System.Serializable]
	public class Signal
	{
		protected struct Target
		{
			public GameObject gameObject;
			public string method;
		}

		protected List<Target> targets = new List<Target>();

		/// <summary>
		/// T names the argument the signal carries.
		/// </summary>
		public static Signal Create<T>()
		{
			return new Signal();
		}

		public void AddTarget(GameObject target, string method)
		{
			Target t;
			t.gameObject = target;
			t.method = method;
			targets.Add(t);
		}

		public void RemoveTarget(GameObject target, string method)
		{
			targets.RemoveAll(t => t.gameObject == target && t.method == method);
		}

		public void RemoveAllTargets()
		{
			targets.Clear();
		}

		/// <summary>
		/// Targets destroyed since they were added are skipped. A handler may change the targets:
		/// the ones present when Invoke started are reached.
		/// </summary>
		public void Invoke(object arg)
		{
			foreach (Target t in targets.ToArray())
			{
				if (t.gameObject != null)
					t.gameObject.SendMessage(t.method, arg);
			}
		}
	}
}
