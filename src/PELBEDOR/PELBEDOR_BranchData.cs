using UnityEngine;
using System;
using DALTETEC.Neverending;

namespace PELBEDOR
{
	/***	Project specific class for branch data
	/***	-> stores a reference to an env data
	/************************************************************/
	public class PELBEDOR_BranchData :
	NeverendingBranchData<
		PELBEDOR_World,
		PELBEDOR_Env,
		PELBEDOR_BlockData,
		PELBEDOR_Objects
		> {

		/// <summary>
		/// Filled by the track whenever the branch switches environment; not serialized.
		/// </summary>
		[NonSerialized] public PELBEDOR_EnvData currentEnvData;
	}
}
