using DALTETEC.Core;
using DALTETEC.Neverending;
using UnityEngine;

/************************************************************/
/***	Project specific class derived from framework
/***	to separate project specific world, env and blockdata
/************************************************************/
public class PELBEDOR_Placeholder : NeverendingPlaceholder<
											PELBEDOR.PELBEDOR_World,
											PELBEDOR.PELBEDOR_Env,
											PELBEDOR.PELBEDOR_BlockData,
											PELBEDOR.PELBEDOR_BranchData,
											PELBEDOR.PELBEDOR_Objects>
{
	public PELBEDOR_PoolObject GetInstance()
	{
		// The pooled instance is assumed to be an PELBEDOR_PoolObject; another type makes this cast
		// throw.
		return (PELBEDOR_PoolObject)instance;
	}

	/***	MonoBehaviour Methods
	/************************************************************/
	protected void OnDrawGizmos()
	{
		// Editor-only marker of the placement point, drawn with a radius of 0.3.
		Gizmos.DrawSphere(transform.TransformPoint(localPosition), 0.3f);
	}
}
