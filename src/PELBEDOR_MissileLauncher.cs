/*
 * Launches missiles from this object's position every shotFreq seconds while it is active during
 * the Race state. Each missile starts 5 faster than the player's Vel.y and gets the player's
 * transversal value.
 */
using UnityEngine;

public class PELBEDOR_MissileLauncher : MonoBehaviour 
{
    public GameObject missilePrefab;
    
    public PELBEDOR_Player player;
	public PELBEDOR_PlayerPhysics	playerPhysics;

    public float shotFreq = 0.25f;
    float shotTime;

    bool	isActive;

    public void SetActive (bool value)
    {
        isActive = value;
        if (isActive)
        {
            // Unlike the wave generator, the first shot waits one full interval.
            shotTime = TimeManager.Instance.MasterSource.TotalTime + shotFreq;
        }
    }

    void 	ShotMissile ()
    {
        GameManager.Instance.ingameSounds.PlayGenericSound(PELBEDOR_IngameSounds.SoundType.MissileLaunch);

        GameObject go = Instantiate(missilePrefab, transform.position, transform.rotation) as GameObject;
        PELBEDOR_Missile missile = go.GetComponent<PELBEDOR_Missile>();
		missile.vel = playerPhysics.Vel.y + 5.0f;
        missile.linearTrasv = playerPhysics.LinearTrasversal;
    }

    void	Update ()
    {
        if (isActive && GameManager.Instance.GetState() == GameManager.GameState.Race)
        {
            float time = TimeManager.Instance.MasterSource.TotalTime;
            if (time >= shotTime)
            {
                // This advances the schedule by exactly shotFreq (due at 3.0, seen at 3.1, next at
                // 3.25). If time runs far ahead, one missile fires per frame until the schedule
                // catches up.
                shotTime = time + shotFreq - (time - shotTime);
                ShotMissile();
            }
        }
    }
}
