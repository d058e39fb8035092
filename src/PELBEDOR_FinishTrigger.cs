/*
 * Starts the final cutscene when a Player-tagged collider enters, but only if the game manager
 * exists and is coming back.
 */
using UnityEngine;

public class PELBEDOR_FinishTrigger : MonoBehaviour {
    void OnTriggerEnter(Collider collider) {
        if (GameManager.Instance != null && GameManager.Instance.ComingBack && collider.gameObject.CompareTag("Player")) {
            Debug.Log("PELBEDOR_FinishTrigger OnTriggerEnter " + collider.gameObject.name);
            GameManager.Instance.OnFinalCutscene();
        }
    }
}
