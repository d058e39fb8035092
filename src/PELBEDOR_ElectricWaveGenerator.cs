/*
 * Fires electric-wave projectiles from this object's position at a fixed interval while it is
 * active and the game is in the Race state. Each wave starts with the player's Vel.y plus 5 and
 * the player's transversal value.
 */
using UnityEngine;

public class PELBEDOR_ElectricWaveGenerator : MonoBehaviour 
{
    public GameObject electricWavePrefab;

    public PELBEDOR_Player player;
    public PELBEDOR_PlayerPhysics	playerPhysics;
    
    public float shotFreq = 0.5f;
    float shotTime;

    bool	isActive;

    public void SetActive (bool value)
    {
        isActive = value;
        if (isActive)
        {
            // The first wave comes half a second after activation, whatever shotFreq is.
            shotTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
        }
    }

    void 	ShotElectricWave ()
    {
        GameManager.Instance.ingameSounds.PlayGenericSound(PELBEDOR_IngameSounds.SoundType.EmpLaunch);
		
        GameObject go = Instantiate(electricWavePrefab, transform.position, transform.rotation) as GameObject;
        PELBEDOR_ElectricWave electric = go.GetComponent<PELBEDOR_ElectricWave>();
        electric.vel = playerPhysics.Vel.y + 5.0f;
        electric.linearTrasv = playerPhysics.LinearTrasversal;
    }

    void	Update ()
    {
        if (isActive && GameManager.Instance.GetState() == GameManager.GameState.Race)
        {
            float time = TimeManager.Instance.MasterSource.TotalTime;
            if (time >= shotTime)
            {
                // This works out to shotTime + shotFreq, so the cadence holds: a wave due at 10.0
                // but seen at 10.1 schedules the next one for 10.5.
                shotTime = time + shotFreq - (time - shotTime);
                ShotElectricWave();
            }
        }
    }
}
