/*
 * Moves a projectile along its current track token, accelerating up to MaxVel and reversing once
 * the run is coming back, and places it using the token's shape data. Each frame it sweeps a ray
 * from its last position to its new one. A hit on an active collider sends OnMissileHit to the
 * obstacle, plays an explosion sound and destroys the missile.
 */
using UnityEngine;

public class PELBEDOR_Missile : MonoBehaviour {
	
	public LayerMask layerMask;
	public GameObject explosionFx;
	
	/// <summary>
	/// Computed Vel
	/// </summary>
	
	public float MaxVel = 50;
	
	public float acc = 50;
	
	[System.NonSerialized]
	public float vel = 50;
	
	[System.NonSerialized]
	public float linearTrasv = 0;
	
	TrackData      trackData;
	
	Vector3 prevPos;
	
	void Awake()
	{
		trackData = GetComponent<TrackData>();
		trackData.track = GameManager.Instance.track.gameObject.GetComponent<Track>();
	}
	
	void OnEnable()
	{
		trackData.ForceUpdate();
		prevPos = transform.position;
	}

	void Update()
	{
		// Destroyed when it is off the track or more than 75 units from the player.
		if (trackData.Token == null || Mathf.Abs(trackData.TrackPosition - GameManager.Instance.playerTrackData.TrackPosition) > 75) {
			Destroy(gameObject);
			return;
		}
		
		vel += TimeManager.Instance.MasterSource.DeltaTime * acc;
		if (vel > MaxVel) {
			vel = MaxVel;
		}
		
		float dir = 1;
		if (GameManager.Instance.ComingBack) {
			dir = -1;
		}
		
		// The distance covered this frame is divided by the token length to turn it into a
		// fraction of the token.
		float targetLongitudinal = trackData.Longitudinal + dir * vel * TimeManager.Instance.MasterSource.DeltaTime / trackData.Token.Length;
		Vector3 pos = Vector3.zero, tangent = Vector3.zero;
		trackData.Token.TokenToWorld(targetLongitudinal, 0.0f, ref pos, ref tangent);
		transform.position = pos;
		
		trackData.ForceUpdate();
		if ( trackData.Token == null ) {
			Destroy(gameObject);
			return;
		}
		
		Vector3 normDir = Vector3.up;
		Vector3 cutVector = Vector3.zero;
		
		PELBEDOR_TokenInfo tokenInfo = trackData.Token.gameObject.GetComponent<PELBEDOR_TokenInfo>();
		// linearTrasv and the token info turn the point on the track line into the final position
		// and the up vector used for facing.
		PELBEDOR_TokenInfo.Compute3dWorldData(pos, linearTrasv, trackData.Longitudinal, trackData.TokenTangent, tokenInfo, out cutVector, out normDir);
		
		transform.position = cutVector;
		transform.LookAt(cutVector + dir*tangent, normDir);
		
		// The ray covers the whole step since the last frame, so a fast missile cannot pass
		// through a thin obstacle between frames.
		Vector3 diff = transform.position - prevPos;
		
		RaycastHit hitInfo;
		if (Physics.Raycast(prevPos, diff.normalized, out hitInfo, diff.magnitude, layerMask)) {
			// An inactive collider is skipped, and prevPos still advances so the next sweep starts
			// from here.
			if (!hitInfo.collider.gameObject.activeInHierarchy) {
				prevPos = transform.position;
				return;
			}
			
			PELBEDOR_Obstacle obstacle = hitInfo.collider.gameObject.GetComponentInParent<PELBEDOR_Obstacle>();
			obstacle.SendMessage("OnMissileHit", hitInfo.point);
			GameManager.Instance.ingameSounds.PlayGenericSound(PELBEDOR_IngameSounds.SoundType.Explosion);
			
			if (explosionFx != null) {
				// The effect faces the direction of flight and is destroyed after five seconds.
				Destroy(Instantiate(explosionFx, hitInfo.point, Quaternion.FromToRotation(Vector3.forward, diff.normalized)), 5);
			}
			
			Destroy(gameObject);
		}
		prevPos = transform.position;
	}
}
