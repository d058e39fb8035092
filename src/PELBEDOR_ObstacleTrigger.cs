/*
 * Plays the obstacle-pass sound when a Player-tagged collider leaves this trigger, but only while
 * the game is in the Race state.
 */
using UnityEngine;

public class PELBEDOR_ObstacleTrigger : MonoBehaviour 
{
    void	OnTriggerExit (Collider collider)
    {
        if (GameManager.Instance.GetState () != GameManager.GameState.Race)
        {
            return;
        }

        if (collider.gameObject.CompareTag("Player"))
        {
            GameManager.Instance.ingameSounds.PlayGenericSound(PELBEDOR_IngameSounds.SoundType.ObstaclePass);
        }
    }
}
