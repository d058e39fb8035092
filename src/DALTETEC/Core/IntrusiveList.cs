using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A list threaded through its nodes' own links. Add puts the node at the head and does nothing
/// if it is already in; Remove unlinks it and does nothing if it is not. A removed node keeps its
/// next, so a walk that removes the node it stands on goes on.
/// </summary>
public class IntrusiveList<T> : IEnumerable<T> where T : IntrusiveListNode<T>
{
	private T head;

	public T Head
	{
		get { return head; }
	}

	public void Add(T node)
	{
		if (Contains(node))
			return;
		node.prev = null;
		node.next = head;
		if ((object)head != null)
			head.prev = node;
		head = node;
	}

	public void Remove(T node)
	{
		if (!Contains(node))
			return;
		if ((object)node.prev != null)
			node.prev.next = node.next;
		else
			head = node.next;
		if ((object)node.next != null)
			node.next.prev = node.prev;
		node.prev = null;
	}

	private bool Contains(T node)
	{
		return (object)node.prev != null || (object)head == (object)node;
	}

	public IEnumerator<T> GetEnumerator()
	{
		T it = head;
		while ((object)it != null)
		{
			T following = it.next;
			yield return it;
			it = following;
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
