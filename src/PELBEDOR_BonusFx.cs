/*
 * Plays visual effects for a bonus model in response to messages. On OnBonusTaken, it spawns the
 * configured particle prefab under the player, tints it and destroys it after 1.5 seconds.
 * StartDoubling and StartPopping each place a pooled double-bonus effect at the model's position.
 */
using BT;
using UnityEngine;


public class PELBEDOR_BonusFx : MonoBehaviour
{
    public GameObject bonusTakenFx;

	public Color bonusTakenFxColor;

    // ===========================================
    // MAIN INTERFACE

	private void StartDoubling()
	{
		PELBEDOR_PoolObject poolObject     = PELBEDOR_Track.Instance.Instantiate(PELBEDOR.PELBEDOR_Objects.FxDoubleBonus);
		poolObject.transform.position = this.transform.position;
	}

	private void StartPopping()
	{
		PELBEDOR_PoolObject poolObject     = PELBEDOR_Track.Instance.Instantiate(PELBEDOR.PELBEDOR_Objects.FxDoubleBonus);
		poolObject.transform.position = this.transform.position;
	}

    private void OnBonusTaken(bool fromMagnet = false)
    {
        if(null != bonusTakenFx)
        {
            GameObject taken = Instantiate(bonusTakenFx) as GameObject;
            // Parented to the player at a fixed local offset (0.5 up, 0.75 forward), so the effect
            // moves with the vehicle.
            taken.transform.parent = GameManager.Instance.player.transform;
            taken.transform.localPosition   = new Vector3(0, 0.5f, 0.75f);
            taken.SetActive(true);

            taken.GetComponent<ParticleSystem>().startColor = bonusTakenFxColor;

			Destroy(taken, 1.5f);

            Debug.Log("PELBEDOR_BonusFx OnBonusTaken");
        }
    }

} // class PELBEDOR_BonusFx
