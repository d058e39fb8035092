using UnityEngine;

/// <summary>
/// A MonoBehaviour that links itself into an IntrusiveList; next is the following node, null at
/// the end.
/// </summary>
public class IntrusiveListNode<T> : MonoBehaviour where T : IntrusiveListNode<T>
{
	[System.NonSerialized]
	public T next;

	[System.NonSerialized]
	internal T prev;
}
