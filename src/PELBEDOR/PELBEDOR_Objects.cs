using UnityEngine;
///  Enum containing PELBEDOR_Objects, used for identification. OBS objects to be added after the regular blocks, so that way their indexes are after the bonus index.
namespace PELBEDOR
{
    public enum PELBEDOR_Objects
    {
        BonusSpecial,
        BonusCoin,
        BonusDiamond,
        /// <summary>
        /// Groups start at 100, 300 and 400 and count up, so OBS_COLUMN_SPECIAL_FIRE is 108; a
        /// group past 99 members would run into the next.
        /// </summary>
        OBS_CROSS = 100,
        OBS_COLUMN,
        OBS_HALF,
        OBS_OPPOSITE,
        OBS_QUARTER,
        OBS_THREEQUARTER,
        OBS_COLUMN_SPECIAL_LAND,
        OBS_COLUMN_SPECIAL_ICE,
        OBS_COLUMN_SPECIAL_FIRE,
        FxBonusTaken = 300,
        FxDoubleBonus,
        Butterflies = 400,
        BigButterfly,
        RainbowBridge,
        SpringFlower
    }

}
