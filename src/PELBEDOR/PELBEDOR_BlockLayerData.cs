using UnityEngine;
///  Structure with the controls of the layer of a block.
namespace PELBEDOR
{
    /// <summary>
    /// Being a struct, it is copied on assignment, so changes to a local copy do not reach the
    /// stored one.
    /// </summary>
    public struct PELBEDOR_BlockLayerData
    {
        public float angle;
        public bool enterAnim;
        public bool loopAnim;
    }
}
