/*
 * Exercises the neverending track framework with blocks built in code from (length, angle) tokens.
 * Build wires a tagged player and a track onto one block set, one world pool and one environment.
 * TestTrack starts a run from a given block, pushes blocks forward, enqueues them backward and
 * clears branches. MovePlayerTo places the player at a track position, so clearing can be tested
 * against trackLenght and distanceForDeletion. The last tests check TrackData's projection onto a
 * curved token and a placeholder's pooled instance on showing and hiding its layer.
 */
using System.Linq;
using DALTETEC.Neverending;
using PELBEDOR;
using UnityEngine;
using Xunit;

// The track framework, on the rules the race rests on.
public class TrackFrameworkTests
{
	/// <summary>
	/// An empty subclass that closes the generic parameters, so the player object can carry a
	/// concrete player component.
	/// </summary>
	class TestPlayer : NeverendingPlayer<PELBEDOR_World, PELBEDOR_Env, PELBEDOR_BlockData, PELBEDOR_BranchData, PELBEDOR_Objects> { }

	/// <summary>
	/// Exposes the track's protected members for the tests. Push, Enqueue and Root all work on the
	/// current set and on the first open branch.
	/// </summary>
	class TestTrack : NeverendingTrack<PELBEDOR_World, PELBEDOR_Env, PELBEDOR_BlockData, PELBEDOR_BranchData, PELBEDOR_Objects>
	{
		public void Run(PELBEDOR_Block start)
		{
			Initialize(0, PELBEDOR_World.Default);
			// The start block is pushed from the StartRunning callback, after Initialize has set
			// world 0.
			StartRunning(PELBEDOR_Env.Bucolic, delegate { Push(start); });
		}

		public PELBEDOR_Block Push(PELBEDOR_Block prefab) { return (PELBEDOR_Block)PushBlock(currentSet, prefab, 0, openBranches[0]); }
		public PELBEDOR_Block Enqueue(PELBEDOR_Block prefab) { return (PELBEDOR_Block)EnqueueBlock(currentSet, prefab, 0, openBranches[0]); }
		public void Clear() { ClearBranches(); }
		public PELBEDOR_BranchData Root { get { return openBranches[0]; } }
	}

	static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	// An inactive block prefab whose tokens are (length, angle) pairs laid end to end.
	static PELBEDOR_Block Block(params float[] tokens)
	{
		GameObject root = new GameObject("block");
		// The block root starts inactive.
		root.SetActive(false);
		PELBEDOR_Block block = root.AddComponent<PELBEDOR_Block>();
		block.data = new PELBEDOR_BlockData();
		// One layer name, which the placeholder test's layer object also uses, so that layer is
		// index 0.
		block.data.layers = new[] { "BonusLine_Down" };
		Vector3 p = Vector3.zero, t = Vector3.zero;
		Quaternion r = Quaternion.identity;
		for (int i = 0; i < tokens.Length; i += 2)
		{
			GameObject go = Child(root.transform, "token");
			go.transform.localPosition = p;
			go.transform.localRotation = r;
			Token token = go.AddComponent<Token>();
			token.length = tokens[i];
			token.angle = tokens[i + 1];
			// Each token is laid at the end position and rotation of the one before: TokenToWorld
			// moves p forward and GetEndRotation gives the next start rotation.
			token.TokenToWorld(1f, 0f, ref p, ref t);
			r = token.GetEndRotation();
		}
		return block;
	}

	static TestTrack Build(GameObject[] poolObjects, params PELBEDOR_Block[] prefabs)
	{
		GameObject player = new GameObject("player");
		player.tag = "Player";
		player.AddComponent<TrackData>();
		player.AddComponent<TestPlayer>();
		GameObject go = new GameObject("track");
		go.AddComponent<Track>();
		TestTrack track = go.AddComponent<TestTrack>();
		PELBEDOR_BlocksSet set = new PELBEDOR_BlocksSet();
		set.blocks = prefabs.Select(b => b.gameObject).ToArray();
		PELBEDOR_WorldData world = new PELBEDOR_WorldData();
		world.poolObjects = poolObjects;
		track.blocks = new ScriptableObject[] { set };
		track.worlds = new ScriptableObject[] { world };
		track.environments = new ScriptableObject[] { new PELBEDOR_EnvData() };
		// Lookahead is 60 and the distance kept behind is 20. The clearing test swaps these two
		// values for the return trip.
		track.trackLenght = 60f;
		track.distanceForDeletion = 20f;
		return track;
	}

	static void MovePlayerTo(TestTrack track, float trackPosition)
	{
		Vector3 p = Vector3.zero, t = Vector3.zero;
		track.GetComponent<Track>().EvaluateAt(null, trackPosition, 0f, 0, ref p, ref t);
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		// The player stands 6.25 below the track point. The probe test uses the same offset to be
		// found on the token.
		player.transform.position = p + Vector3.down * 6.25f;
		player.GetComponent<TrackData>().ForceUpdate();
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Compares vectors within 0.001 in distance.
		Assert.True((expected - actual).magnitude < 1e-3f, expected + " vs " + actual);
	}

	[Fact]
	public void PushedBlocksChainOnAndEnqueuedOnesComeBackToTheSamePlaces()
	{
		EngineHost.Reset();
		// A quarter turn to the right of radius 20 after a straight of 20 ends at (20, 0, 40).
		PELBEDOR_Block straight = Block(20f, 0f), curve = Block(10f * Mathf.PI, 90f), rect = Block(50f, 0f);
		TestTrack track = Build(new GameObject[0], straight, curve, rect);
		track.Run(straight);
		PELBEDOR_Block s = (PELBEDOR_Block)track.Root.GetFirstBlock(), c = track.Push(curve), r = track.Push(rect);
		// The curve starts at 20, where the 20-long straight ends.
		Assert.Equal(20f, c.GetBeginTrackPosition());
		Assert.Equal(c.GetMaxEndTrackPosition(), r.GetBeginTrackPosition());
		Assert.Same(c, r.prevBlockInBranch);
		Near(new Vector3(20f, 0f, 40f), r.transform.position);
		Near(Vector3.right, r.transform.forward);
		Vector3 curvePlace = c.transform.position;

		// Layout: the straight covers 0–20, the curve 20–51.4 and the rect 51.4–101.4. At 95 the
		// test expects the first two blocks to be dropped, leaving the rect first.
		MovePlayerTo(track, 95f);
		track.Clear();
		Assert.Same(r, track.Root.GetFirstBlock());
		Assert.False(s.gameObject.activeSelf);

		PELBEDOR_Block c2 = track.Enqueue(curve), s2 = track.Enqueue(straight);
		// Enqueued blocks are placed backward: the curve ends where the rect begins, and the
		// straight ends where the curve begins.
		Assert.Equal(r.GetBeginTrackPosition(), c2.GetMaxEndTrackPosition(), 3);
		Assert.Equal(20f, c2.GetBeginTrackPosition(), 3);
		Assert.Equal(0f, s2.GetBeginTrackPosition(), 3);
		Near(curvePlace, c2.transform.position);
		Near(Vector3.zero, s2.transform.position);
		Assert.Same(c2, r.prevBlockInBranch);
		Assert.Same(s2, track.Root.GetFirstBlock());
	}

	[Fact]
	public void ClearingDropsBlocksBehindGoingForwardAndAheadComingBack()
	{
		EngineHost.Reset();
		PELBEDOR_Block rect = Block(50f, 0f);
		TestTrack track = Build(new GameObject[0], rect);
		track.Run(rect);
		PELBEDOR_Block b0 = (PELBEDOR_Block)track.Root.GetFirstBlock(), b1 = track.Push(rect), b2 = track.Push(rect), b3 = track.Push(rect);

		// Each block is 50 long, so b0 to b3 cover 0–50 through 150–200. At 110 the test expects
		// b0 dropped and b1 to b3 kept.
		MovePlayerTo(track, 110f);
		track.Clear();
		Assert.Same(b1, track.Root.GetFirstBlock());
		Assert.Same(b3, track.Root.GetLastBlock());
		Assert.False(b0.gameObject.activeSelf);

		// The return trip swaps the two distances, as GameManager does.
		track.trackLenght = 20f;
		track.distanceForDeletion = 60f;
		// At 60 the lookahead of 20 reaches only 80, so the test expects b2 (from 100) and b3
		// dropped and b1 alone left.
		MovePlayerTo(track, 60f);
		track.Clear();
		Assert.Same(b1, track.Root.GetFirstBlock());
		Assert.Same(b1, track.Root.GetLastBlock());
		Assert.False(b2.gameObject.activeSelf || b3.gameObject.activeSelf);
	}

	[Fact]
	public void TrackDataProjectsOntoTheTokenUnderItAtItsTrackPosition()
	{
		EngineHost.Reset();
		PELBEDOR_Block straight = Block(20f, 0f), curve = Block(10f * Mathf.PI, 90f);
		TestTrack track = Build(new GameObject[0], straight, curve);
		track.Run(straight);
		Token curveToken = track.Push(curve).GetComponentInChildren<Token>();
		Vector3 p = Vector3.zero, t = Vector3.zero;
		// Halfway round the curve (centre (20, 0, 20)), 2 to the right of the axis.
		track.GetComponent<Track>().EvaluateAt(null, 20f + 5f * Mathf.PI, 2f, 0, ref p, ref t);
		float c45 = Mathf.Cos(Mathf.PI / 4f);
		Near(new Vector3(20f - 18f * c45, 0f, 20f + 18f * c45), p);

		TrackData probe = new GameObject("probe").AddComponent<TrackData>();
		probe.track = track.GetComponent<Track>();
		probe.transform.position = p + Vector3.down * 6.25f;
		probe.ForceUpdate();
		Assert.Same(curveToken, probe.Token);
		Assert.Equal(20f + 5f * Mathf.PI, probe.TrackPosition, 3);
		// Halfway through the token's length gives a longitudinal value of 0.5.
		Assert.Equal(0.5f, probe.Longitudinal, 3);
		Assert.Equal(2f, probe.Trasversal, 3);
		Near(new Vector3(c45, 0f, c45), probe.TokenTangent);

		// Behind the start of the straight, so no token lies under it.
		probe.transform.position = new Vector3(0f, 0f, -30f);
		probe.ForceUpdate();
		Assert.False(probe.IsOnToken);
	}

	[Fact]
	public void PlaceholderShowsAPooledInstanceAndGivesItBackWhenHidden()
	{
		EngineHost.Reset();
		GameObject coin = new GameObject("coin");
		coin.SetActive(false);
		coin.AddComponent<PELBEDOR_PoolObject>().id = PELBEDOR_Objects.BonusCoin;
		PELBEDOR_Block block = Block(20f, 0f);
		GameObject layer = Child(block.transform, "BonusLine_Down");
		layer.SetActive(false);
		layer.AddComponent<PELBEDOR_BlockObject>().layer = "BonusLine_Down";
		GameObject spot = Child(layer.transform, "spot");
		spot.transform.localPosition = new Vector3(0f, 0f, 10f);
		PELBEDOR_Placeholder placeholder = spot.AddComponent<PELBEDOR_Placeholder>();
		placeholder.id = PELBEDOR_Objects.BonusCoin;
		// The spot is at z = 10 in a block at the origin, and the placeholder's own offset is (0,
		// −5, 0), so the test expects the coin at (0, −5, 10).
		placeholder.localPosition = new Vector3(0f, -5f, 0f);
		TestTrack track = Build(new[] { coin }, block);
		track.Run(block);
		PELBEDOR_Block placed = (PELBEDOR_Block)track.Root.GetFirstBlock();
		PELBEDOR_Placeholder held = placed.GetComponentsInChildren<PELBEDOR_Placeholder>(true)[0];
		Assert.Null(held.GetInstance());

		placed.ShowLayer(0);
		PELBEDOR_PoolObject shown = held.GetInstance();
		Assert.True(shown.gameObject.activeSelf);
		Assert.Same(held, shown.placeholder);
		Near(new Vector3(0f, -5f, 10f), shown.transform.position);

		placed.HideLayer(0);
		Assert.Null(held.GetInstance());
		Assert.False(shown.gameObject.activeSelf);
		Assert.Null(shown.placeholder);
		// Hiding the layer must clear both links and return the coin to the pool, since the next
		// InstantiatePoolObject gives back the same object.
		Assert.Same(shown, track.InstantiatePoolObject(PELBEDOR_Objects.BonusCoin));
	}
}
