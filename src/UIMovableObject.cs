/*
 * Movable UI item that records its start position and registers with UIMovableManager in Awake, so
 * that manager must already exist; the manager moves it while dragged, and StartResetPosition
 * makes Update glide it back to the start.
 */
using UnityEngine;
using DALTETEC.Core;

[AddComponentMenu("PELBEDOR/UI/UIMovableObject")]
[RequireComponent (typeof (BoxCollider2D))]
public class UIMovableObject : IntrusiveListNode<UIMovableObject>
{
	protected const float resetSpeed = 5.0f;

	[System.NonSerialized]
	public bool isDragged = false;

	protected Vector3 startPosition = Vector3.zero;

	// state
	protected bool isInContainer = false;
	
	// reset position
	protected bool haveToResetPosition = false;
	protected Vector2 deltaPos = Vector2.zero;
	protected Vector3 lastPos = Vector3.zero;
	protected float resetPositionStartTime = -1.0f;
	

	public bool Contains(Vector3 pos)
	{
		return collider2D.OverlapPoint(pos);
	}

	public void UpdateMovableObjPosition(Vector2 newPos)
	{
		transform.position = newPos;
	}

	public void StartResetPosition()
	{
		resetPositionStartTime = TimeManager.Instance.MasterSource.TotalTime;
		
		deltaPos = startPosition - transform.position;
		lastPos = transform.position;
		
		haveToResetPosition = true;
	}

	public void ResetMovableObject()
	{
		transform.position = startPosition;
		isDragged = false;
		
		resetPositionStartTime = -1.0f;
		haveToResetPosition = false;
		isInContainer = false;
	}

	void Awake()
	{
		startPosition = gameObject.transform.position;
		UIMovableManager.Instance.AddMovableObject(this);
	}

	void Update()
	{
		if (haveToResetPosition)
		{
			// Elapsed seconds are clamped to 1 and scaled by 5, and Lerp stops at 1, so the return
			// takes 0.2 seconds: 0.1 seconds in, t is 0.5 and the item is halfway.
			float time = Mathf.Clamp01(TimeManager.Instance.MasterSource.TotalTime - resetPositionStartTime) * resetSpeed;
			UpdateMovableObjPosition(Vector3.Lerp(lastPos, startPosition, time));
			// The check ignores z, so gliding stops once x and y match the start.
			haveToResetPosition = ((Vector2) gameObject.transform.position != (Vector2) startPosition);
		}
	}
}
