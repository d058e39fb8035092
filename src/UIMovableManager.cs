/*
 * Lets the player drag UI objects with the mouse and drop them on one target collider; objects
 * dropped anywhere else glide back to their start. Each UIMovableObject registers itself here, and
 * Update runs a per-frame state machine over the object under the pointer. SetSpriteDestination
 * must be called before any drop, since the drop check compares hits with that collider.
 */
using UnityEngine;
using DALTETEC.Core;

[AddComponentMenu("PELBEDOR/UI/UIMovableManager")]
public class UIMovableManager : Manager<UIMovableManager>
{
	protected Camera UICamera = null;

	protected IntrusiveList<UIMovableObject> movables = new IntrusiveList<UIMovableObject>();
	/// <summary>
	/// Point queries keep at most six colliders; further overlaps at the same point are ignored.
	/// </summary>
	protected Collider2D[] movablesBuffer = new Collider2D[6];

	protected UnityEngine.PolygonCollider2D spriteDestination = null;

	protected UIMovableObject movableObjUnderMouse = null;
	protected Vector2 movableObjPosOffset = Vector2.zero;

	public static UIMovableManager Instance
	{
		get { return Get(); }
	}

    void OnEnable()
    {
        UICamera = UIManager.Instance.UICamera;
    }
	
	public void AddMovableObject(UIMovableObject mo)
	{
		movables.Add(mo);
	}
	
	public void SetSpriteDestination(UnityEngine.PolygonCollider2D dest)
	{
		spriteDestination = dest;
	}
		
	public void ResetMovables()
	{
		foreach (UIMovableObject mo in movables)
		{
			mo.ResetMovableObject();
		}
	}
	
	protected UIMovableObject GetMovableObject(Vector2 worldPos)
	{
		// Returns the first hit, in the order the physics query reports, that carries a
		// UIMovableObject, or null.
		int hitCount = Physics2D.OverlapPointNonAlloc(worldPos, movablesBuffer, UIManager.Instance.uiLayers);
		UIMovableObject result = null;
		
		for(int i = 0; i < hitCount; i++)
		{
			UIMovableObject mo = movablesBuffer[i].gameObject.GetComponent<UIMovableObject>();
			if (null == mo)
			{
				continue;
			}
			if (null == result)
			{
				result = mo;
			}
		}
		
		return result;
	}
	
	protected bool IsMovableObjectInContainer(Vector3 pos)
	{
		int hitCount = Physics2D.OverlapPointNonAlloc(pos, movablesBuffer, UIManager.Instance.uiLayers);
		
		bool result = false;
		
		for(int i = 0; i < hitCount; i++)
		{
			if (movablesBuffer[i].gameObject == spriteDestination.gameObject)
			{
				result = true;
			}
		}
	
		return result;
	}
	
	protected void UpdateMovables()
	{
		Vector2 worldPos = UICamera.ScreenToWorldPoint(Input.mousePosition);

		if (null == movableObjUnderMouse)
		{
			movableObjUnderMouse = GetMovableObject(worldPos);
		}

		else
		{
			bool bContains = movableObjUnderMouse.Contains(worldPos);
			
			// The object is placed at the pointer minus the grab offset, so the grab point stays
			// under the pointer: pressing at (2,1) on an object at (1.5,1) gives offset (0.5,0),
			// and moving to (3,1) puts it at (2.5,1).
			if (movableObjUnderMouse.isDragged)
				movableObjUnderMouse.UpdateMovableObjPosition(worldPos - movableObjPosOffset);
		
			if (bContains)
			{
				UIMovableObject newObj = GetMovableObject(worldPos);
				
				// Another movable on top takes over tracking; otherwise a press starts a drag and
				// a release ends it, sending the object back unless it sits on the destination.
				if (newObj != movableObjUnderMouse)
				{
					movableObjUnderMouse = newObj;
				}
				else if (Input.GetMouseButtonDown(0))
				{
					movableObjPosOffset = worldPos - (Vector2) movableObjUnderMouse.transform.position;
					movableObjUnderMouse.isDragged = true;
				}
				else if (Input.GetMouseButtonUp(0))
				{
					movableObjUnderMouse.isDragged = false;
					movableObjPosOffset = Vector2.zero;

					if (!IsMovableObjectInContainer(movableObjUnderMouse.transform.position))
					{
						movableObjUnderMouse.StartResetPosition();
					}
				}
			}
			else if (Input.GetMouseButton(0) && movableObjUnderMouse.isDragged)
			{
				movableObjPosOffset = worldPos - (Vector2) movableObjUnderMouse.transform.position;
				movableObjUnderMouse.isDragged = true;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				movableObjUnderMouse.isDragged = false;
				movableObjPosOffset = Vector2.zero;
				
				if (!IsMovableObjectInContainer(movableObjUnderMouse.transform.position))
				{
					movableObjUnderMouse.StartResetPosition();
				}
				
				movableObjUnderMouse = null;
			}
			else
			{
				movableObjPosOffset = Vector2.zero;
				movableObjUnderMouse.isDragged = false;
				movableObjUnderMouse = null;
			}
		}
	}


	void Awake()
	{
        base.Awake();
	}

	void Update()
	{
		UpdateMovables();
	}
}
