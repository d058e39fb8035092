using UnityEngine;
///  Enum containing the indexes of the layers of a block. The order of the layers should be the same that in the blocks in the level.
namespace PELBEDOR
{
	/// <summary>
	/// Values are positional, 0 to 16; inserting or reordering shifts every later index out of step
	/// with the block layers.
	/// </summary>
	public enum PELBEDOR_BlockLayer
    {
        BonusLine_Down,
        BonusSpiral_DownToUp,
        OBS_CROSS,
        OBS_COLUMN,
        OBS_HALF,
        OBS_OPPOSITE,
        OBS_QUARTER,
        OBS_THREEQUARTER,
        OBS_BEAM,
        BonusSpecial,
        BonusDiamond,
        BonusLine_Up,
        BonusSpiral_UpToDown,
        Junction_start,
        OBS_COLUMN_SPECIAL_LAND,
        OBS_COLUMN_SPECIAL_ICE,
        OBS_COLUMN_SPECIAL_FIRE
    }
}
