/*
 * Declares bit flags describing what a level block contains, such as bonuses, end walls, obstacles
 * and ramps per lane; each value is a distinct power of two, so flags combine with bitwise OR.
 */
using UnityEngine;
///  Enum containing the possible block flags. Can be scaled as necessary.
namespace PELBEDOR
{
    [System.FlagsAttribute]
	public enum PELBEDOR_BlockFlags
    {
        Relax = 1,
        BonusLine = 2,
        BonusSpiral = 4,
        BonusSpecial = 8,
        EndWallLeft = 16,
        EndWallCenter = 32,
        EndWallRight = 64,
        ObstacleOnLeft = 128,
        ObstacleOnCenter = 256,
        ObstacleOnRight = 512,
        /// <summary>
        /// Example: a block with ObstacleOnLeft and BonusX2 holds 128 | 1024 = 1152.
        /// </summary>
        BonusX2 = 1024,
        BeginRampLeft = 2048,
        BeginRampCenter = 4096,
        BeginRampRight = 8192,
        BonusButterfly = 16384,
        BonusRainbow = 32768,
        BonusWateringCan = 65536
    }
}
