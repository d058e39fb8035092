using UnityEngine;
/// Enum containing Kinds of Environment.
namespace PELBEDOR
{
    public enum PELBEDOR_World
    {
        Default
    }

    /// <summary>
    /// Values follow declaration order, 0 to 4; reordering changes the number each name maps to.
    /// </summary>
    public enum PELBEDOR_Env
    {
        Bucolic,
        Trunk,
        Houses,
        Autumn,
        ShoreSide
    }
}
