/*
 * Plays a pickup sound chosen by special power. SetupBonusSpecialSound, called from
 * PELBEDOR_BonusSpecialGfx, picks the clip. The StartGoingUp message then plays whichever clip was
 * last selected, through an AudioSource created in Awake and handed to SoundsManager. Setup must
 * therefore come before StartGoingUp for the right clip to play.
 */
using BT;
using UnityEngine;


public class PELBEDOR_BonusSpecialSounds : MonoBehaviour
{

    public AudioClip bonusShieldSound;
    public AudioClip bonusEmpSound;
    public AudioClip bonusMissileSound;
    public AudioClip bonusMagnetSound;

    protected AudioSource bonusSource;
    protected AudioClip selectedClip;

    private void StartGoingUp(PELBEDOR_Bonus.Type t)
    {
        PlayScoreBonusSound(t);
    }

    public void SetupBonusSpecialSound(PELBEDOR_Player.VehicleSpecialPower specialPower)
    {
        // A power outside the four cases leaves the previous selection unchanged, which is null if
        // nothing was ever selected.
        switch (specialPower)
        {
            case PELBEDOR_Player.VehicleSpecialPower.SHIELD:     selectedClip = bonusShieldSound; break;
            case PELBEDOR_Player.VehicleSpecialPower.MISSILE:    selectedClip = bonusMissileSound; break;
            case PELBEDOR_Player.VehicleSpecialPower.EMP:        selectedClip = bonusEmpSound; break;
            case PELBEDOR_Player.VehicleSpecialPower.MAGNET:     selectedClip = bonusMagnetSound; break;
        }
    }

    private void PlayScoreBonusSound(PELBEDOR_Bonus.Type t)
    {
        bonusSource.clip = selectedClip;
        SoundsManager.Instance.PlaySource(bonusSource);
    }

    void Awake()
    {
        bonusSource = this.gameObject.AddComponent<AudioSource>();
        bonusSource.volume = 1.0f;
        bonusSource.loop = false;
        bonusSource.playOnAwake = false;
    }

} // class PELBEDOR_BonusSpecialSounds
