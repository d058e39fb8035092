using UnityEngine;
using DALTETEC.Core;
using DALTETEC.Neverending;

namespace PELBEDOR
{
/***	Project specific class derived from framework
/***    can be used with framework because it is placed in same project
/************************************************************/
	public class PELBEDOR_WorldData :
	NeverendingWorldData<
		PELBEDOR_World,
		PELBEDOR_Env,
		PELBEDOR_Objects
	> {

		public Material structuresMaterial;
		public Material trailMaterial;

		public override void Setup()
		{
			base.Setup();
		}

		public override void Destroy()
		{
			base.Destroy();

		}

		/// <summary>
		/// Called once per non-comeback start; it has no content here.
		/// </summary>
		public void BeforePlaying()
		{

		}
	}
}
