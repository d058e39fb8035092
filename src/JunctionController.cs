/*
 * Sets up a tube junction for a car id. It tints the junction tube, then either enables the
 * change-car trigger (carrying that id) and the effect, or hides both when the id is negative.
 */
using UnityEngine;

public class JunctionController : MonoBehaviour
{
    public GameObject triggerGo;
    public GameObject fxGo;

    public Color[] colors;

    public int debugValue;

    public void SetupJunction(int carId) {
        // DEBUG 
        debugValue = carId;

        // This tints the second material slot, so carId must be below colors.Length.
        transform.FindChild("tube_change_car").gameObject.GetComponent<MeshRenderer>().materials[1].SetColor("_Color", carId >= 0 ? colors[carId] : Color.white);

        if (carId < 0) {
            triggerGo.SetActive(false);
            fxGo.SetActive(false);
        }
        else {
            triggerGo.SetActive(true);
            triggerGo.GetComponent<PELBEDOR_ChangeCarTrigger>().carId = carId;
            fxGo.SetActive(true);
        }
    }
}
