/*
 * Starts the inversion cutscene whenever a Player-tagged collider enters, without checking any
 * game manager state.
 */
using UnityEngine;

public class PELBEDOR_InversionTrigger : MonoBehaviour {
    void OnTriggerEnter(Collider collider) {
        if (collider.gameObject.CompareTag("Player")) {
            Debug.Log("PELBEDOR_InversionTrigger OnTriggerEnter " + collider.gameObject.name);
            GameManager.Instance.OnInversionCutscene();
        }
    }
}
