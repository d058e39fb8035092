using UnityEngine;

/// <summary>
/// Singleton base for the managers: Awake registers the instance, Get returns the live one or
/// null. Get never creates a manager; subclasses declare their own static Instance over it.
/// </summary>
public class Manager<T> : MonoBehaviour where T : Manager<T>
{
	private static T instance;

	public static T Get()
	{
		return instance != null ? instance : null;
	}

	protected virtual void Awake()
	{
		instance = (T)this;
	}

	protected virtual void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}

/// <summary>
/// The same lookup as Manager&lt;T&gt;.Get, written Manager.Get&lt;T&gt;().
/// </summary>
public static class Manager
{
	public static T Get<T>() where T : Manager<T>
	{
		return Manager<T>.Get();
	}
}
