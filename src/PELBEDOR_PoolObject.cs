/*
 * Swaps the shared materials of a pooled object to match the environment of the block it is placed
 * in, and restores them before the object is removed. After placement, each renderer's materials
 * are matched against materialSwitches by base material. Each match is replaced by the variant for
 * the block's active environment, and the swap is recorded in matChanged as a submesh and switch
 * index pair for that renderer. Before removal, those records drive the restore to the base
 * materials and are then cleared.
 */
using UnityEngine;
using System;
using DALTETEC.Neverending;
using DALTETEC.Core;
using PELBEDOR;

/***	Project specific and data extended version of
/***	the framework class -> can be used with framework
/***	classes
/************************************************************/
[AddComponentMenu("PELBEDOR/Neverending/PELBEDOR_PoolObject")]
public class PELBEDOR_PoolObject : NeverendingPoolObject<PELBEDOR_Objects>
{
	/***	Public Serialized Members
	/************************************************************/
	[Serializable]
	public struct EnvAndMaterial
	{
		public PELBEDOR_Env      environment;
		public Material     material;
	};

	[Serializable]
	public struct MaterialSwitch
	{
		public Material         baseMaterial;
		public EnvAndMaterial[] otherMaterials;
	};
	public MaterialSwitch[] materialSwitches;

	/***	Protected Members
	/************************************************************/
	protected Renderer[] renderers;
	/// <summary>
	/// A fixed-capacity log of swaps for one renderer. Because it is a struct, callers copy it out
	/// of the array, change it and write it back.
	/// </summary>
	protected struct MatChange
	{
		public int count;
		//first is submesh index, second is switchindex
		public Tuple<int,int>[] indices;
		public MatChange(int bufferSize)
		{
			count = 0;
			indices = new Tuple<int, int>[bufferSize];
		}
		public void AddChange(int subMeshIndex, int switchIndex)
		{
			Asserts.Assert(count < indices.Length);
			indices[count++] = new Tuple<int,int>(subMeshIndex, switchIndex);
		}
	};
	protected MatChange[] matChanged;

	/***	Protected Methods based on Restore Flags to react
	/***	based on custom game logic
	/************************************************************/
	private void PoolObject_AfterPlacing()
	{
		if(null == placeholder) {
			return;
		}
		PELBEDOR_Block block = placeholder.GetComponentInParents<PELBEDOR_Block>();
		// An index of -1 means the block has no active configuration, so there is no environment
		// to match against.
		if(block.GetActiveConfigurationIndex() == -1) {
			return;
		}
		if(materialSwitches == null || materialSwitches.Length == 0) {
			return;
		}
		PELBEDOR_Env activeEnv = block.GetActiveEnvironment();
		// Renderers and their logs are gathered once, on the first placement, inactive children
		// included. Each log holds at most 4 swaps, which the assert in AddChange enforces.
		if(renderers == null) {
			renderers = gameObject.GetComponentsInChildren<Renderer>(true);
			int count = renderers.Length;
			matChanged = new MatChange[count];
			for(int i = 0; i < count; ++i) {
				matChanged[i] = new MatChange(4);
			}
		}
		int rd = 0;
		foreach(Renderer renderer in renderers) {
			Material[] mats = renderer.sharedMaterials;
			for(int i = 0, c = mats.Length; i < c; ++i) {
				// Example: a submesh using the base material of switch 2, where otherMaterials
				// index 1 is the active environment, is logged as (i, 2) and receives that entry's
				// material.
				int foundIdx = Array.FindIndex(materialSwitches, delegate(MaterialSwitch s) { return s.baseMaterial == mats[i]; });
				if(foundIdx == -1) {
					continue;
				}
				int founOtherIdx = Array.FindIndex(materialSwitches[foundIdx].otherMaterials, delegate(EnvAndMaterial em) { return em.environment == activeEnv; });
				if(founOtherIdx == -1) {
					continue;
				}
				// Copy, modify and store back; changing mc alone would not update the array
				// element.
				MatChange mc = matChanged[rd];
				mc.AddChange(i, foundIdx);
				matChanged[rd] = mc;
				mats[i] = materialSwitches[foundIdx].otherMaterials[founOtherIdx].material;
			}
			// sharedMaterials returns a copy of the array, so the edited array must be assigned
			// back for the swap to take effect.
			renderer.sharedMaterials = mats;
			++rd;
		}
	}

	private void PoolObject_BeforeRemoving()
	{
		// matChanged only exists after a placement has run through the renderer setup.
		if(null == placeholder || materialSwitches == null || materialSwitches.Length == 0 || matChanged == null) {
			return;
		}
		for(int rd = 0, count = matChanged.Length; rd < count; ++rd) {
			MatChange mc = matChanged[rd];
			int size = mc.count;
			if(size == 0 || null == renderers[rd]) {
				continue;
			}
			Material[] mats = renderers[rd].sharedMaterials;
			for(int i = 0; i < size; ++i) {
				Tuple<int,int> val = mc.indices[i];
				// Item1 is the submesh slot and Item2 the switch whose base material goes back
				// into that slot.
				mats[val.Item1] = materialSwitches[val.Item2].baseMaterial;
			}
			renderers[rd].sharedMaterials = mats;
			// Resetting count lets the next placement reuse the same buffer.
			mc.count = 0;
			matChanged[rd] = mc;
		}
	}
}
