/*
 * Plays the score clip for a bonus model when it receives StartGoingUp, through its own
 * AudioSource created in Awake and handed to SoundsManager. The same clip plays for every bonus
 * type.
 */
using BT;
using UnityEngine;


public class PELBEDOR_BonusSounds : MonoBehaviour
{

    public AudioClip scoreCoin;
    
    protected AudioSource bonusSource;

    private void StartGoingUp(PELBEDOR_Bonus.Type t)
    {
        PlayScoreBonusSound(t);
    }

    private void PlayScoreBonusSound(PELBEDOR_Bonus.Type t)
    {
        bonusSource.clip = scoreCoin;
        SoundsManager.Instance.PlaySource(bonusSource);
    }

    void Awake()
    {
        bonusSource          = this.gameObject.AddComponent<AudioSource>();
        bonusSource.volume   = 1.0f;
        bonusSource.loop     = false;
        bonusSource.playOnAwake = false;
    }

} // class PELBEDOR_BonusSounds
