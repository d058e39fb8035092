using UnityEngine;
using DALTETEC.Neverending;

/************************************************************/
/***	Project specific class derived from framework
/***	defines a NeverendingBlocksSet with specific world, env
/***	and blockdata
/************************************************************/
public class PELBEDOR_BlocksSet :
	NeverendingBlocksSet<
		PELBEDOR.PELBEDOR_World,
		PELBEDOR.PELBEDOR_Env,
		PELBEDOR.PELBEDOR_BlockData
	>
{

	/// <summary>
	/// Indexed by block id, in the same order as the blocks list and the track's BlockType values.
	/// </summary>
	public float[]  blockLengthInfo;
	protected PELBEDOR_Block tutorialBlock;

	/***	Public Methods
	/************************************************************/
	public PELBEDOR_Block GetTutorialBlock() { return tutorialBlock; }
	/***	Overridden from NeverendingBlocksSet
	/************************************************************/
	public override void Setup(PELBEDOR.PELBEDOR_World worldId)
	{
		base.Setup(worldId);
		// Stays null when no block in the set is a tutorial block.
		tutorialBlock = null;
		// find the first block that is a tutorial block
		foreach(GameObject obj in blocks) {
			PELBEDOR_Block block = obj.GetComponent<PELBEDOR_Block>();
			// Assumes every block object in the set carries an PELBEDOR_Block component.
			if(block.data.IsTutorialBlock()) {
				tutorialBlock = block;
				break;
			}
		}		
	}

	public PELBEDOR_Block GetBlock(int _blockId)
	{
		return blocks[_blockId].GetComponent<PELBEDOR_Block>();
	}

	public  float GetBlockLength(int _blockId)
	{
		return blockLengthInfo[_blockId];
	}
}
