/*
 * Extends the framework block with the bonus components found among its children and the junction
 * object placed on it. Awake collects every bonus, inactive ones included. After each
 * configuration setup or layer change, the bonuses that are still active are refreshed with the
 * active configuration. ResetBlock resets all bonuses, then deactivates and releases the attached
 * junction.
 */
using UnityEngine;
using System;
using DALTETEC.Core;
using DALTETEC.Neverending;
using PELBEDOR;

/************************************************************/
/***	Project specific class derived from framework
/***	defines a NeverendingBlock with specific world, env
/***	and blockdata
/************************************************************/
[AddComponentMenu("PELBEDOR/Neverending/PELBEDOR_Block")]
public class PELBEDOR_Block : NeverendingBlock<PELBEDOR_World, PELBEDOR_Env, PELBEDOR_BlockData>
{
	/***	Public members
	/************************************************************/
	[NonSerialized] public GameObject	attachedJunction;

	/***	Protected members
	/************************************************************/
	protected PELBEDOR_Bonus[] bonuses;

	/***	Public Methods
	/************************************************************/
	public PELBEDOR_Bonus[] GetBonuses() { return bonuses; }

	/***	Protected Methods
	/************************************************************/
	protected override void ResetBlock()
	{
		base.ResetBlock();
		// The bonuses array is filled in Awake, so a reset depends on Awake having run first.
		foreach(PELBEDOR_Bonus bonus in bonuses) {
			bonus.ResetBonus();
		}
		// The junction instance is created and placed by the env data and reused across blocks.
		// The block only deactivates it and drops its reference, so a later placement can attach
		// it to another block.
		if(attachedJunction != null) {
			attachedJunction.SetActive(false);
			attachedJunction = null;
		}
	}

	public override void SetupForConfiguration(int confIndex, int prevBlockFlags)
	{
		base.SetupForConfiguration(confIndex, prevBlockFlags);
		foreach(PELBEDOR_Bonus bonus in bonuses) {
			// Bonuses that this configuration deactivated are skipped.
			if(bonus.gameObject.activeInHierarchy) {
				bonus.AfterSetupBlockNode(confIndex);
			}
		}
	}

	public override void ShowLayer(int layerIndex, int prevBlockFlags)
	{
		base.ShowLayer(layerIndex, prevBlockFlags);
		foreach(PELBEDOR_Bonus bonus in bonuses) {
			if(bonus.gameObject.activeInHierarchy) {
				bonus.AfterSetupBlockNode(activeConfiguration);
			}
		}
	}

	public void HideBonuses()
	{
		int layer = 0;
		// Hides each visible layer whose name starts with "Bonus" (IndexOf returns 0). For
		// example, "BonusA" is hidden but "ExtraBonus" is not; layer is the position in
		// data.layers.
		foreach(string str in data.layers) {
			if(IsLayerVisible(layer) && 0 == str.IndexOf("Bonus")) {
				HideLayer(layer);
			}
			++layer;
		}
	}

	/***	MonoBehaviour Messages
	/************************************************************/
	protected void Awake()
	{
		base.Awake();
		bonuses = gameObject.GetComponentsInChildren<PELBEDOR_Bonus>(true);
	}
}
