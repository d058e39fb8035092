/*
 * Sends OnElectricWave up the hierarchy of any obstacle-layer collider this trigger touches.
 */
using UnityEngine;

public class PELBEDOR_ElectricWaveTrigger : MonoBehaviour {
	
	void OnTriggerEnter(Collider collider) {
		if (collider.gameObject.layer.Equals(LayerMask.NameToLayer("Obstacles"))) {
			collider.gameObject.SendMessageUpwards("OnElectricWave", SendMessageOptions.DontRequireReceiver);
		}
	}
}
