/*
 * When a Player-tagged collider enters this trigger and a GameManager exists, asks it to switch to
 * car carId.
 */
using UnityEngine;

public class PELBEDOR_ChangeCarTrigger : MonoBehaviour {
	public int carId;
	void OnTriggerEnter(Collider collider) {
		if (GameManager.Instance != null && collider.gameObject.CompareTag ("Player")) {
			Debug.Log ("PELBEDOR_ChangeCarTrigger OnTriggerEnter " + collider.gameObject.name);
			GameManager.Instance.OnChangeCarOnJunction (carId);
		}
	}
}
