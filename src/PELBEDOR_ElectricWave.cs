/*
 * Moves a wave along the track by track position, accelerating toward MaxVel and running backwards
 * while ComingBack is set, and turns it to face along the track tangent. The wave is destroyed
 * once it leaves the track or is more than 125 units from the player.
 */
using UnityEngine;

public class PELBEDOR_ElectricWave : MonoBehaviour {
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
		if (trackData.Token == null || Mathf.Abs(trackData.TrackPosition - GameManager.Instance.playerTrackData.TrackPosition) > 125) {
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
		
		Vector3 pos = Vector3.zero, tangent = Vector3.zero;
		
		// At a vel of 50 and a 0.02 second frame the wave advances 1 unit; a position below 0 is
		// clamped to the start of the track.
		float tempTrackPos = trackData.TrackPosition + dir * vel * TimeManager.Instance.MasterSource.DeltaTime;
		if (tempTrackPos < 0) {
			tempTrackPos = 0;
		}
		trackData.track.EvaluateAt(trackData.TrackBranch, tempTrackPos, 0.0f, trackData.branchesMask, ref pos, ref tangent);
		transform.position = pos;
		
		trackData.ForceUpdate();
		if ( trackData.Token == null ) {
			Destroy(gameObject);
			return;
		}
		transform.position = pos;
		transform.LookAt(transform.position + dir*tangent, Vector3.up);
	}
}
