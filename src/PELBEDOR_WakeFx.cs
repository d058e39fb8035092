/*
 * Draws a boost trail from this object's position. Start builds a DALTETEC Polyline and a separate
 * mesh object to render it, and Update appends points while the wake is active and the player is
 * boosting. Each boost begins a new segment with a point marked isFirst. ClearWake needs Start to
 * have run first, since it resets specialPolyline.
 */
using UnityEngine;
using DALTETEC.VFX;

public class PELBEDOR_WakeFx : MonoBehaviour {
	public float specialPolylineWidth = 0.5f;
	public Material specialPolylineMaterial;
	public int specialPolylinePoints = 25;
	public float specialPolylineTextureMult = 1;
	public float specialPolylineHeightOffset = 0.01f;
    protected bool specialPolylineActive;
	protected Polyline specialPolyline;
	protected GameObject specialPolylineGo;
	/// <summary>
	/// Whether Update records points at all; specialPolylineActive tracks whether a boost segment
	/// is open.
	/// </summary>
	protected bool isActive;

    /// <summary>
    /// Both switches close any open segment, so the next boost starts a fresh one.
    /// </summary>
    public void ActivateWake ()
	{
		isActive = true;
        specialPolylineActive = false;
	}

	public void DeactivateWake ()
	{
		isActive = false;
        specialPolylineActive = false;
	}

	public void ClearWake ()
	{
        Polyline.Point p = new Polyline.Point ();
		PELBEDOR_Player player = GameManager.Instance.player;
		p.normal = player.transform.up;
		p.width = specialPolylineWidth;
		p.u0 = 0;
		p.u1 = 1;
		// v is set from the current length times the multiplier, as in Update.
		p.v = specialPolyline.Length * specialPolylineTextureMult;
		specialPolyline.Reset (p);
	}

	// Use this for initialization
	void Start () {
		specialPolylineActive = false;
        DALTETEC.VFX.Polyline.Point p;
        p = new DALTETEC.VFX.Polyline.Point ();		
		p.point = Vector3.zero;
		p.tangent = Vector3.forward;
		p.normal = Vector3.up;
		p.width = specialPolylineWidth;
		p.u0 = 0;
		p.u1 = 1;
		p.v = 0;
		specialPolyline = new DALTETEC.VFX.Polyline (name + "_pl_special", specialPolylinePoints, p, null);
		specialPolyline.minDistBetweenPoints = 1;
		specialPolyline.minTimeBetweenPoints = 0;
		// The mesh object has no parent, so OnDestroy destroys it explicitly.
		specialPolylineGo = new GameObject (specialPolyline.Mesh.name);
		MeshFilter mf = specialPolylineGo.AddComponent<MeshFilter> ();
		mf.sharedMesh = specialPolyline.Mesh;
		MeshRenderer mr = specialPolylineGo.AddComponent<MeshRenderer> ();
		mr.sharedMaterial = specialPolylineMaterial;
	}

	void OnDestroy() {
		if (specialPolylineGo != null) {
			DestroyImmediate(specialPolylineGo);
		}
	}
	// Update is called once per frame
	void Update () {
		if (!isActive)
			return;

		PELBEDOR_Player player = GameManager.Instance.player;
		if (player == null)
			return;

		PELBEDOR_PlayerInputs pinputs = player.gameObject.GetComponent<PELBEDOR_PlayerInputs> ();
		TrackData td = player.gameObject.GetComponent<TrackData> ();

		DALTETEC.VFX.Polyline.Point p;
		p = new DALTETEC.VFX.Polyline.Point ();
		p.normal = player.transform.up;
		p.width = specialPolylineWidth;
		p.u0 = 0;
		p.u1 = 1;
		// v is the trail length so far times specialPolylineTextureMult.
		p.v = specialPolyline.Length * specialPolylineTextureMult;
		Vector3 position = transform.position;
		Vector3 tangent = td.TokenTangent;
		p.point = position;
		p.width = specialPolylineWidth;
		p.tangent = tangent;
		p.isFirst = false;

		bool special = pinputs.Boosting;

		if (specialPolylineActive && !special) {
			specialPolylineActive = false;
		}
		if (!specialPolylineActive && special) {
			specialPolylineActive = true;
			p.isFirst = true;
			specialPolyline.AddPoint (p);
		}
		if (specialPolylineActive) {

			// When AddPoint returns false, the last point is replaced with p so the trail's end
			// still follows this object, unless that last point starts the segment.
			if (!specialPolyline.AddPoint (p)) {
				if (!specialPolyline.Back.isFirst) {
					specialPolyline.Back = p;
				}
			}
			specialPolyline.Flush ();
		}
	}
}
