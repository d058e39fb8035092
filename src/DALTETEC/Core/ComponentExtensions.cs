using UnityEngine;

namespace DALTETEC.Core
{
	public static class ComponentExtensions
	{
		/// <summary>
		/// The first T on the component's own GameObject or, going up, on one of its parents; null
		/// when there is none.
		/// </summary>
		public static T GetComponentInParents<T>(this Component component) where T : Component
		{
			for (Transform t = component.transform; t != null; t = t.parent)
			{
				T found = t.GetComponent<T>();
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
