/*
 * Moves the hit particle system to the first contact point and replays it from scratch whenever
 * the player forwards an OnObstacleHit message.
 */
using UnityEngine;

public class PELBEDOR_PlayerFX : MonoBehaviour {
	
	public ParticleSystem hitFX;
	
	protected PELBEDOR_Player player;	

	void Awake() {
		player = gameObject.GetComponent<PELBEDOR_Player> ();
	}

	void Update() {
	}


	void StartGame(GameManager.StartGameFlags flags) {

	}

	void QuitGame(GameManager.QuitGameFlags flags) {
		
	}

	void OnObstacleHit(Collision collision) {
		if (hitFX != null) {
			Vector3 pointToHit = collision.contacts [0].point;
			hitFX.transform.position = pointToHit;
			hitFX.Clear ();
			hitFX.Play ();
		}
	}
}
