/*
 * Lays two interchangeable sets of particle systems, plain dust and falling leaves, in a row ahead
 * of the camera along world forward, and plays one set. PlayDust must run first: it fixes the
 * starting point, spaces the nodes nodesSize apart and fills offsets, which is what makes Update
 * active. Update then follows the camera's forward travel and moves the rearmost pair of nodes to
 * the front of the row, so the row keeps advancing. ChangeDust swaps which set is playing, and
 * StopAnyDust halts and clears both.
 */
using UnityEngine;
using DALTETEC.Core;
using PELBEDOR;

public class CameraDustEffect : MonoBehaviour
{
	public enum DustType
	{
		Simple,
		FallingLeaves
	}

	public ParticleSystem[] dustNodes;
	public ParticleSystem[] fallingLeavesNodes;
	public Vector3 cameraOffset;

	public float nodesSize = 10f;
	protected float[] offsets = null;
	protected Vector3 initialOffset;

	protected Vector3 prevPos;
	protected float currentOffset;

	/// <summary>
	/// Node positions lie on a world-space line along +Z from initialOffset, which is set only when
	/// PlayDust runs, so later sideways camera motion does not shift them.
	/// </summary>
	protected Vector3 GetDustPosition(float offset)
	{
		return initialOffset + Vector3.forward * offset;
	}

	public void PlayDust( DustType type )
	{
		int numDustNodes = dustNodes.Length;
		// Update reads offsets[lastInd-1], so at least two nodes are needed; fallingLeavesNodes is
		// indexed with the same indices and must be at least as long as dustNodes.
		Asserts.Assert(numDustNodes >= 2);

		initialOffset = transform.TransformPoint(cameraOffset);
		offsets = new float[numDustNodes];

		offsets[0] = 0f;
		dustNodes[0].transform.position = GetDustPosition(offsets[0]);
		fallingLeavesNodes[0].transform.position = dustNodes[0].transform.position;
		for(int i=1; i<numDustNodes; i++)
		{
			offsets[i] = offsets[i-1] + nodesSize;
			dustNodes[i].transform.position = GetDustPosition(offsets[i]);
			fallingLeavesNodes[i].transform.position = dustNodes[i].transform.position;
		}

		// Resetting prevPos here makes the first Update measure movement from the moment dust
		// started.
		prevPos = transform.position;
		currentOffset = 0f;

		switch( type )
		{
		case DustType.Simple:
			foreach(ParticleSystem dn in dustNodes)
				dn.Play();
			break;

		case DustType.FallingLeaves:
			foreach(ParticleSystem dn in fallingLeavesNodes)
				dn.Play();
			break;
		}
	}

	public void ChangeDust( DustType type )
	{
		switch( type )
		{
		case DustType.Simple:
			foreach(ParticleSystem dn in dustNodes)
				dn.Play();
			foreach(ParticleSystem dn in fallingLeavesNodes)
				dn.Stop();
			break;

		case DustType.FallingLeaves:
			foreach(ParticleSystem dn in dustNodes)
				dn.Stop();
			foreach(ParticleSystem dn in fallingLeavesNodes)
				dn.Play();
			break;
		}
	}

	public void StopAnyDust()
	{
		// A null offsets is what stops Update from recycling nodes until PlayDust runs again.
		offsets = null;
		foreach(ParticleSystem dn in dustNodes)
		{
			dn.Stop();
			dn.Clear();
		}
		foreach(ParticleSystem dn in fallingLeavesNodes)
		{
			dn.Stop();
			dn.Clear();
		}
	}

	void Update()
	{
		if(offsets == null)
			return;

		Vector3 curPos = this.transform.position;
		// Only movement along world forward counts, and moving backwards lowers currentOffset.
		float moveDelta = Vector3.Dot(curPos - prevPos, Vector3.forward);
		prevPos = curPos;
		currentOffset += moveDelta;

		// Recycles at most one node per frame, when the rearmost node is less than one nodesSize
		// ahead of the distance travelled; e.g. with nodesSize 10 and offsets 0, 10, 20, the first
		// Update already moves node 0 to 30 (0 < 0 + 10), and the next move waits until
		// currentOffset exceeds 0.
		if(offsets[0] < currentOffset + nodesSize)
		{
			int lastInd = offsets.Length-1;
			ParticleSystem tl = dustNodes[0];
			ParticleSystem tfl = fallingLeavesNodes[0];
			for(int i=1; i<=lastInd; i++)
			{
				offsets[i-1] = offsets[i];
				dustNodes[i-1] = dustNodes[i];
				fallingLeavesNodes[i-1] = fallingLeavesNodes[i];
			}

			// Both arrays rotate together, so index i of dustNodes and fallingLeavesNodes always
			// shares one position.
			offsets[lastInd] = offsets[lastInd-1] + nodesSize;
			dustNodes[lastInd] = tl;
			fallingLeavesNodes[lastInd] = tfl;
			tl.transform.position = GetDustPosition(offsets[lastInd]);
			tfl.transform.position = tl.transform.position;
		}
	}

	void Track_OnEnvChanged()
	{
		// Without environment data the current dust is left unchanged.
		PELBEDOR_EnvData envData = PELBEDOR_Track.Instance.GetRootBranchData().currentEnvData;
		if(null == envData)
			return;
		ChangeDust(envData.dustType);
	}
}
