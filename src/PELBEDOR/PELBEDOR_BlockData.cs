using UnityEngine;
using System;
using DALTETEC.Core;
using DALTETEC.Neverending;
using System.Collections.Generic;

namespace PELBEDOR
{
	/************************************************************/
	/***	Project specific class derived from framework
	/***	adds a list of layers that are the steps from a tutorial profile
	/************************************************************/
	public class PELBEDOR_BlockData : NeverendingBlockData<PELBEDOR_World, PELBEDOR_Env>
	{
		protected int[] tutorialLayerIndices;
		/***	Public Methods
		/************************************************************/
		public bool IsTutorialBlock() { return tutorialLayerIndices != null; }
		/// <summary>
		/// Only valid on tutorial blocks; on any other block the array is null and this throws.
		/// </summary>
		public int GetTutorialLayersCount() { return tutorialLayerIndices.Length; }
		public int GetTutorialLayerIndex(int counter)
		{
			return tutorialLayerIndices[counter];
		}

		/***	Overridden from NeverendingBlockData
		/************************************************************/
		public override void Initialize(DALTETECTuple<int,int>[] flagsAndCounts)
		{
			base.Initialize(flagsAndCounts);
			// Cleared first so a block data initialized again without "Tutorial" in its name stops
			// being a tutorial block.
			tutorialLayerIndices = null;
			// blocks that are intended to be tutorial layers have "Tutorial" in their name
			if(name.IndexOf("Tutorial") > -1) {
				List<DALTETECTuple<int,int>> tutorialOrder = new List<DALTETECTuple<int, int>>();
				int configId = 0;
				int totalCount = 0;
				foreach(NeverendingBlockConf conf in configurations) {
					// blockconfigurations have the counter of which tutorialblocks they represent in there name after "Tutorial"
					int foundCounter = conf.name.IndexOf("Tutorial");
					int tutorialCounter = -1;
					if(foundCounter >= 0) {
						// Skips the eight characters of "Tutorial" so the index points at the step
						// digit.
						foundCounter += 8;
						Asserts.Assert(foundCounter < conf.name.Length);
						// Only one digit is read, so step counters range from 0 to 9.
						tutorialCounter = conf.name[foundCounter] - '0';
						// when a block is shared by multiple step, the configuration is declared once and the counter is defined as "Tutorialx_y"
						int shareCounter = 1;
						++foundCounter;
						if(foundCounter < conf.name.Length && conf.name[foundCounter] == '_') {
							++foundCounter;
							Asserts.Assert(foundCounter < conf.name.Length);
							// Example: "Tutorial3_2" adds configuration index twice at step 3,
							// filling two consecutive tutorial steps.
							shareCounter = conf.name[foundCounter] - '0';
							Asserts.Assert(shareCounter >= 1);
						}
						// One entry per share keeps totalCount equal to the entry count, so the
						// array below is filled exactly.
						for(int i = 0; i < shareCounter; ++i) {
							tutorialOrder.Add(new DALTETECTuple<int,int>(tutorialCounter, configId));
						}
						totalCount += shareCounter;
					}
					// Counts every configuration, tutorial or not, so the stored value is the
					// configuration's own index.
					++configId;
				}
				// sort blocks by tutorial counter
				tutorialOrder.Sort((DALTETECTuple<int,int> t0, DALTETECTuple<int,int> t1) => { return t0.First.CompareTo(t1.First); });
				// fill in final layers should be created
				tutorialLayerIndices = new int[totalCount];
				int tutorialPlace = 0;
				foreach(DALTETECTuple<int,int> order in tutorialOrder) {
					tutorialLayerIndices[tutorialPlace++] = order.Second;
				}
			}
		}
	}
}
