/*
 * Switches a nucleo block between two looks depending on whether extraction is completed in the
 * persistent data. SetupInversion chooses which object group is shown, sets the scale of the good
 * group, and sets the tint of the shared renderer.
 */
using UnityEngine;

public class InversionBlockController : MonoBehaviour
{
    public GameObject[] badNucleoGos;
    public GameObject[] goodNucleoGos;

    public MeshRenderer nucleoMeshRenderer;

    public void SetupInversion() {
        if (PELBEDOR_PersistentData.Instance.IsExtractionCompleted()) {
            // The scale rises from 0.25 toward 1 as the tank total nears six times the summed trip
            // counts. For example, a total equal to half that amount gives 0.25 + 0.375 = 0.625.
            float mul = 0.25f + 0.75f * PELBEDOR_PersistentData.Instance.GetLevelsTankTotal() / (6 * GameManager.levelTripsEasy + 6 * GameManager.levelTripsMedium + 6 * GameManager.levelTripsHard);
            foreach (GameObject g in goodNucleoGos) {
                g.SetActive(true);
                g.transform.localScale = Vector3.one * mul;
            }
            foreach (GameObject g in badNucleoGos) {
                g.SetActive(false);
            }
            // Reading material gives this renderer its own material instance, so the tint does not
            // spread to other renderers that share the asset.
            nucleoMeshRenderer.material.SetColor("_Color", new Color(1, 121 / 255f, 0, 1));
        }
        else {
            // This mirrors the extraction case and falls from 1 toward 0.25, so the same half-way
            // total also gives 0.625. The good nucleos are scaled here even though they stay
            // hidden.
            float mul = 1 - 0.75f * PELBEDOR_PersistentData.Instance.GetLevelsTankTotal() / (6 * GameManager.levelTripsEasy + 6 * GameManager.levelTripsMedium + 6 * GameManager.levelTripsHard);
            foreach (GameObject g in goodNucleoGos) {
                g.SetActive(false);
                g.transform.localScale = Vector3.one * mul;
            }
            foreach (GameObject g in badNucleoGos) {
                g.SetActive(true);
            }
            nucleoMeshRenderer.material.SetColor("_Color", new Color(230/255f, 0, 1, 1));
        }
    }
}
