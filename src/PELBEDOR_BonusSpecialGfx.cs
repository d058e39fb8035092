/*
 * Shows the icon for a special bonus's power. SetupBonusSpecial activates the child object that
 * matches the power, hides the other three, and passes the power to the sibling
 * PELBEDOR_BonusSpecialSounds so the pickup sound matches. PELBEDOR_Bonus calls it both on the
 * placed model and on the rising copy spawned at pickup.
 */
using BT;
using UnityEngine;


public class PELBEDOR_BonusSpecialGfx : MonoBehaviour
{

    public GameObject magnetGo;
    public GameObject shieldGo;
    public GameObject missileGo;
    public GameObject empGo;

    private PELBEDOR_Player.VehicleSpecialPower specialPower;

    public void SetupBonusSpecial(PELBEDOR_Player.VehicleSpecialPower _specialPower)
    {
        specialPower = _specialPower;

        magnetGo.SetActive( PELBEDOR_Player.VehicleSpecialPower.MAGNET == specialPower);
        shieldGo.SetActive( PELBEDOR_Player.VehicleSpecialPower.SHIELD == specialPower);
        missileGo.SetActive(PELBEDOR_Player.VehicleSpecialPower.MISSILE == specialPower);
        empGo.SetActive(    PELBEDOR_Player.VehicleSpecialPower.EMP == specialPower);

        gameObject.GetComponent<PELBEDOR_BonusSpecialSounds>().SetupBonusSpecialSound(specialPower);
    }

} // PELBEDOR_BonusSpecialGfx
