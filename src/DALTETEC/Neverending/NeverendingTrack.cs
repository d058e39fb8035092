using System;
using System.Collections.Generic;
using UnityEngine;

namespace DALTETEC.Neverending
{
	/// <summary>
	/// The running track, on the GameObject that also holds the Track geometry. It places blocks
	/// from a blocks set at the end (PushBlock) or the front (EnqueueBlock) of a branch, so that a
	/// place keeps its track position both ways, removes those too far from the player
	/// (ClearBranches), and lends pool objects from the world and environment data. StartRunning,
	/// EndRunning and Track_OnEnvChanged go to the player and the main camera.
	/// </summary>
	public class NeverendingTrack<W, E, BD, BR, O> : Manager<NeverendingTrack<W, E, BD, BR, O>>
		where BD : NeverendingBlockData<W, E>
		where BR : NeverendingBranchData<W, E, BD, O>, new()
	{
		/// <summary>Built length kept ahead of the player; behind it, coming back.</summary>
		public float trackLenght;
		/// <summary>How far behind the player a block must end to go; the look-ahead coming back.</summary>
		public float distanceForDeletion;

		public ScriptableObject[] blocks = new ScriptableObject[0];
		public ScriptableObject[] worlds = new ScriptableObject[0];
		public ScriptableObject[] environments = new ScriptableObject[0];

		protected List<BR> openBranches = new List<BR>();
		protected NeverendingPlayer<W, E, BD, BR, O> player;
		protected NeverendingBlocksSet<W, E, BD> currentSet;

		private Track geometry;
		private GameObject mainCamera;
		private W currentWorld;
		private readonly List<NeverendingPoolData<O>> dataSetUp = new List<NeverendingPoolData<O>>();
		private readonly Dictionary<NeverendingBlock<W, E, BD>, Stack<NeverendingBlock<W, E, BD>>> blockPools = new Dictionary<NeverendingBlock<W, E, BD>, Stack<NeverendingBlock<W, E, BD>>>();

		/// <summary>
		/// A free pool object of id, active and not held by a placeholder; give it back with
		/// PoolCollection.Free.
		/// </summary>
		public NeverendingPoolObject<O> InstantiatePoolObject(O id)
		{
			NeverendingPoolObject<O> obj = TakePoolObject(id, openBranches.Count > 0 ? openBranches[0].environment : default(E));
			if (obj == null)
				return null;
			obj.placeholder = null;
			obj.gameObject.SetActive(true);
			obj.gameObject.SendMessage("PoolObject_AfterPlacing", SendMessageOptions.DontRequireReceiver);
			return obj;
		}

		/// <summary>
		/// Sets up the blocks set, the world and every environment, and finds the player. Data this
		/// track has not set up yet is set up again: its pooled objects died with an earlier scene.
		/// </summary>
		protected void Initialize(int blocksSetIndex, W world)
		{
			currentWorld = world;
			currentSet = (NeverendingBlocksSet<W, E, BD>)blocks[blocksSetIndex];
			currentSet.Setup(world);
			foreach (ScriptableObject sobj in worlds)
			{
				NeverendingWorldData<W, E, O> data = (NeverendingWorldData<W, E, O>)sobj;
				if (EqualityComparer<W>.Default.Equals(data.id, world))
					SetUp(data);
			}
			foreach (ScriptableObject sobj in environments)
				SetUp((NeverendingEnvData<E, O>)sobj);
			if (geometry == null)
				geometry = GetComponent<Track>();
			if (player == null)
			{
				GameObject go = GameObject.FindGameObjectWithTag("Player");
				if (go != null)
					player = go.GetComponent<NeverendingPlayer<W, E, BD, BR, O>>();
			}
			if (player != null)
			{
				TrackData trackData = player.GetComponent<TrackData>();
				if (trackData != null && trackData.track == null)
					trackData.track = geometry;
			}
			if (mainCamera == null)
				mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		}

		/// <summary>
		/// Opens the root branch in startEnv, lets fillTrack place the first blocks, then sends
		/// StartRunning.
		/// </summary>
		protected void StartRunning(E startEnv, Action fillTrack)
		{
			CloseBranches();
			BR root = new BR();
			root.trackBranch = geometry.AddBranch();
			openBranches.Add(root);
			SwitchEnvironmentOnBranch(root, startEnv);
			fillTrack();
			Send("StartRunning");
		}

		/// <summary>
		/// Removes every block and branch, then sends EndRunning. The data stay set up.
		/// </summary>
		protected void EndRunning()
		{
			CloseBranches();
			Send("EndRunning");
		}

		/// <summary>
		/// Removes the front blocks ending more than distanceForDeletion behind the player and the
		/// end blocks beginning more than trackLenght ahead of it; a branch keeps one block.
		/// </summary>
		protected void ClearBranches()
		{
			float position = player.GetTrackPosition();
			foreach (BR branch in openBranches)
			{
				while (branch.blocks.Count > 1 && branch.blocks[0].GetMaxEndTrackPosition() < position - distanceForDeletion)
					RemoveBlock(branch, 0);
				while (branch.blocks.Count > 1 && branch.GetLastBlock().GetBeginTrackPosition() > position + trackLenght)
					RemoveBlock(branch, branch.blocks.Count - 1);
			}
		}

		/// <summary>
		/// Blocks placed from now on take the environment; for the root branch, Track_OnEnvChanged
		/// is sent.
		/// </summary>
		protected virtual void SwitchEnvironmentOnBranch(BR branch, E environment)
		{
			branch.environment = environment;
			if (openBranches.Count > 0 && branch == openBranches[0])
				Send("Track_OnEnvChanged");
		}

		/// <summary>
		/// Places an instance of blockPrefab at the end of branch: its root on the last block's exit
		/// anchor (on this transform for an empty branch), beginning where the last block ends.
		/// </summary>
		protected NeverendingBlock<W, E, BD> PushBlock(NeverendingBlocksSet<W, E, BD> set, NeverendingBlock<W, E, BD> blockPrefab, int confIndex, BR branch)
		{
			NeverendingBlock<W, E, BD> prev = branch.GetLastBlock();
			NeverendingBlock<W, E, BD> block = TakeBlock(blockPrefab);
			Vector3 position = transform.position;
			Quaternion rotation = transform.rotation;
			float begin = 0.0f;
			if (prev != null)
			{
				prev.GetAnchor(0, ref position, ref rotation);
				begin = prev.GetMaxEndTrackPosition();
			}
			block.transform.position = position;
			block.transform.rotation = rotation;
			block.prevBlockInBranch = prev;
			branch.blocks.Add(block);
			return Place(block, begin, branch, branch.trackBranch.tokens.Count, confIndex);
		}

		/// <summary>
		/// Places an instance of blockPrefab at the front of branch: its exit anchor 0 on the first
		/// block's root, ending where the first block begins.
		/// </summary>
		protected NeverendingBlock<W, E, BD> EnqueueBlock(NeverendingBlocksSet<W, E, BD> set, NeverendingBlock<W, E, BD> blockPrefab, int confIndex, BR branch)
		{
			NeverendingBlock<W, E, BD> next = branch.GetFirstBlock();
			if (next == null)
				return PushBlock(set, blockPrefab, confIndex, branch);
			NeverendingBlock<W, E, BD> block = TakeBlock(blockPrefab);
			block.transform.position = Vector3.zero;
			block.transform.rotation = Quaternion.identity;
			Vector3 anchorPosition = Vector3.zero;
			Quaternion anchorRotation = Quaternion.identity;
			block.GetAnchor(0, ref anchorPosition, ref anchorRotation);
			Quaternion rotation = next.transform.rotation * Quaternion.Inverse(anchorRotation);
			block.transform.rotation = rotation;
			block.transform.position = next.transform.position - rotation * anchorPosition;
			block.prevBlockInBranch = null;
			next.prevBlockInBranch = block;
			next.lastAnchorIndex = 0;
			branch.blocks.Insert(0, block);
			return Place(block, next.GetBeginTrackPosition() - block.Length, branch, 0, confIndex);
		}

		protected override void OnDestroy()
		{
			foreach (NeverendingPoolData<O> data in dataSetUp)
				data.Destroy();
			dataSetUp.Clear();
			base.OnDestroy();
		}

		/// <summary>
		/// An inactive instance of id: from the pools of the environment's data first, then the
		/// world's; null when none holds it.
		/// </summary>
		internal NeverendingPoolObject<O> TakePoolObject(O id, E environment)
		{
			foreach (ScriptableObject sobj in environments)
			{
				NeverendingEnvData<E, O> env = (NeverendingEnvData<E, O>)sobj;
				if (env.IsInitialized() && EqualityComparer<E>.Default.Equals(env.id, environment) && env.Pool.Contains(id))
					return env.Pool.Take(id);
			}
			foreach (ScriptableObject sobj in worlds)
			{
				NeverendingWorldData<W, E, O> world = (NeverendingWorldData<W, E, O>)sobj;
				if (world.IsInitialized() && EqualityComparer<W>.Default.Equals(world.id, currentWorld) && world.Pool.Contains(id))
					return world.Pool.Take(id);
			}
			return null;
		}

		private void SetUp(NeverendingPoolData<O> data)
		{
			if (dataSetUp.Contains(data))
				return;
			if (data.IsInitialized())
				data.Destroy();
			data.Setup();
			dataSetUp.Add(data);
		}

		// The tokens go in before the block is activated: what it shows projects onto them then.
		private NeverendingBlock<W, E, BD> Place(NeverendingBlock<W, E, BD> block, float begin, BR branch, int tokenIndex, int confIndex)
		{
			block.lastAnchorIndex = 0;
			block.Attach(begin, branch.environment, confIndex);
			float position = begin;
			foreach (Token token in block.Tokens)
			{
				branch.trackBranch.Insert(tokenIndex++, token, position);
				position += token.Length;
			}
			block.gameObject.SetActive(true);
			block.SetupForConfiguration(confIndex, block.prevBlockInBranch != null ? block.prevBlockInBranch.ConfigurationFlags : 0);
			return block;
		}

		private NeverendingBlock<W, E, BD> TakeBlock(NeverendingBlock<W, E, BD> blockPrefab)
		{
			Stack<NeverendingBlock<W, E, BD>> pool;
			if (!blockPools.TryGetValue(blockPrefab, out pool))
			{
				pool = new Stack<NeverendingBlock<W, E, BD>>();
				blockPools[blockPrefab] = pool;
			}
			if (pool.Count > 0)
				return pool.Pop();
			GameObject go = (GameObject)UnityEngine.Object.Instantiate(blockPrefab.gameObject);
			go.SetActive(false);
			NeverendingBlock<W, E, BD> block = go.GetComponent<NeverendingBlock<W, E, BD>>();
			block.prefab = blockPrefab;
			return block;
		}

		// Deactivated first: its placeholders give their objects back before the block resets.
		private void RemoveBlock(BR branch, int index)
		{
			NeverendingBlock<W, E, BD> block = branch.blocks[index];
			block.gameObject.SetActive(false);
			block.Release();
			foreach (Token token in block.Tokens)
				branch.trackBranch.Remove(token);
			branch.blocks.RemoveAt(index);
			if (index < branch.blocks.Count && branch.blocks[index].prevBlockInBranch == block)
				branch.blocks[index].prevBlockInBranch = null;
			blockPools[block.prefab].Push(block);
		}

		private void CloseBranches()
		{
			foreach (BR branch in openBranches)
			{
				while (branch.blocks.Count > 0)
					RemoveBlock(branch, branch.blocks.Count - 1);
				geometry.RemoveBranch(branch.trackBranch);
			}
			openBranches.Clear();
		}

		private void Send(string message)
		{
			if (player != null)
				player.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			if (mainCamera != null)
				mainCamera.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
