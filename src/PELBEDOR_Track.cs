/*
 * Builds the running track for the current level from an ordered list of block setups. Going
 * forward, blocks are appended one at a time to the root branch as the player advances; when
 * coming back, the list is walked in reverse. StartGame picks the block set from the level and
 * loads the level setup from the data loader or a built-in fallback. It then precomputes the track
 * length and junction positions and starts the framework run. During a race, Update clears
 * branches and extends the track each frame, and each new block gets its layers shown, its
 * obstacles configured from per-layer data, and its special bonuses hidden or given a power index.
 */
using UnityEngine;
using DALTETEC.Core;
using DALTETEC.Neverending;
using System.Collections.Generic;
using System.Runtime;
using System;

/***	Project specific class derived and project logic implemented
/***    derived from framework class to separate project specific
/***    world, env, blockdata, branchdata and objects
/************************************************************/
public class PELBEDOR_Track :
	NeverendingTrack<
		PELBEDOR.PELBEDOR_World,
		PELBEDOR.PELBEDOR_Env,
		PELBEDOR.PELBEDOR_BlockData,
		PELBEDOR.PELBEDOR_BranchData,
		PELBEDOR.PELBEDOR_Objects
	> {

    /// <summary>
    /// Values index the block set's blocks and blockLengthInfo through GetIntBlockId, so their
    /// order must match the order of blocks in the set.
    /// </summary>
    public enum BlockType
    {
        RECT = 0,
        RECT_GLASS1,
        RECT_GLASS2,
        RECT_GRID1,
        RECT_GRID2,
        CURVE_LEFT,
        CURVE_LEFT_GLASS,
        CURVE_LEFT_GRID,
        CURVE_RIGHT,
        CURVE_RIGHT_GLASS,
        CURVE_RIGHT_GRID,
        CURVEBIG_LEFT,
        CURVEBIG_LEFT_GLASS,
        CURVEBIG_LEFT_GRID,
        CURVEBIG_RIGHT,
        CURVEBIG_RIGHT_GLASS,
        CURVEBIG_RIGHT_GRID,
        START,
        INVERSION,
        JUNCTION,
        NORMAL_TO_LARGE,
        LARGE,
        LARGE_TO_NORMAL,
        NORMAL_TO_TIGHT,
        TIGHT,
        TIGHT_TO_NORMAL,
    };

	/// <summary>
	/// Describes one block of a level: which block to add, its environment, which layers to show,
	/// and obstacle data keyed by layer.
	/// </summary>
	public class BlockSetup
	{
		public BlockType blockId;
		public PELBEDOR.PELBEDOR_Env envId;
		public PELBEDOR.PELBEDOR_BlockLayer[]  layers;
        public Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData> blockLayerDatas;

        public bool obstacleDetroyed = false; 
        
        public BlockSetup(BlockType _blockType, PELBEDOR.PELBEDOR_Env _envId, PELBEDOR.PELBEDOR_BlockLayer[] _layers, Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData> _blockLayerDatas )
        {
            blockId = _blockType;
			envId = _envId;
			layers = _layers;
            blockLayerDatas = _blockLayerDatas;
        }

    }

	/// <summary>
	/// The ordered block list of a level; UpdateExtendTrack walks it using blockIdToAdd.
	/// </summary>
	public class LevelSetup
	{
		public List<BlockSetup> blockSetupList;

		public LevelSetup()
		{
			blockSetupList = new List<BlockSetup>();
		}

		/// <summary>
		/// Clears the destroyed flags so a fresh run of an already loaded level shows all obstacles
		/// again.
		/// </summary>
		public void Reset()
		{
			foreach (var blockSetup in blockSetupList) {
				blockSetup.obstacleDetroyed = false;
			}
		}
	}

	/***	Public members
	/************************************************************/
	public PELBEDOR.PELBEDOR_Env startingEnv;
	public float bonusDoublingPropagationSpeed = 10;
	public float envChangeTimeMin = 30;
	public float envChangeTimeMax = 40;
	protected LevelSetup levelSetup;
	public float junctionCapDistance = 20;

	protected int				specialBonusIdx;
	protected bool				isRunning;
	protected PELBEDOR_Player		playerRef;
    /// <summary>
    /// The index into blockSetupList of the last block added. InitLevelData sets it to -1, so the
    /// first forward extension adds index 0.
    /// </summary>
    protected int				blockIdToAdd = 0;
    protected float				startGameTime;
    protected float				beginningTrackLen;

    /// <summary>
    /// Selects the block set that blocks and block lengths are read from; StartGame derives it from
    /// the current level.
    /// </summary>
    protected int               currentBlockSetId = 0;

    /// <summary>
    /// The total length of one pass through the level's blocks, computed in InitTrackInfo.
    /// </summary>
    public float trackInfoLenght = 0.0f;

    /// <summary>
    /// Track positions of the midpoints of junction blocks, used to hide special bonuses near
    /// junctions.
    /// </summary>
    public List<float> trackInfoJunctionsTrackPos;

    /***	Properties
	/************************************************************/
	public static PELBEDOR_Track Instance { get { return (PELBEDOR_Track)Manager<NeverendingTrack<PELBEDOR.PELBEDOR_World, PELBEDOR.PELBEDOR_Env, PELBEDOR.PELBEDOR_BlockData, PELBEDOR.PELBEDOR_BranchData, PELBEDOR.PELBEDOR_Objects>>.Get(); } }

	/***	Public Methods
	/************************************************************/
	public void InitLevelData()
	{
		// Stage names are 1-based: current level 0 loads "STAGE1".
		levelSetup = PELBEDOR_DataLoader.Instance.GetLevelSetup("STAGE" + (PELBEDOR_PersistentData.Instance.GetCurrentLevel() + 1).ToString() );
		if (levelSetup != null)
		{
			levelSetup.Reset();
		}

		// The fallback used when the loader has no setup: a start block, eight alternating grid
		// straights and an inversion, all Bucolic and with no layers to show.
		if (levelSetup == null)
		{
			levelSetup = new LevelSetup();
			levelSetup.blockSetupList.Add(new BlockSetup(BlockType.START, PELBEDOR.PELBEDOR_Env.Bucolic, null, new Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData>()));
			Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData> blockdataDico = new Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData>();
			levelSetup.blockSetupList.Add(new BlockSetup( BlockType.RECT_GRID1, PELBEDOR.PELBEDOR_Env.Bucolic, null, blockdataDico));
			blockdataDico = new Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData>();
			levelSetup.blockSetupList.Add(new BlockSetup(BlockType.RECT_GRID2, PELBEDOR.PELBEDOR_Env.Bucolic, null, blockdataDico));
			blockdataDico = new Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData>();
			levelSetup.blockSetupList.Add(new BlockSetup(BlockType.RECT_GRID1, PELBEDOR.PELBEDOR_Env.Bucolic, null, blockdataDico));
			blockdataDico = new Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData>();
			levelSetup.blockSetupList.Add(new BlockSetup(BlockType.RECT_GRID2, PELBEDOR.PELBEDOR_Env.Bucolic, null, blockdataDico));
			blockdataDico = new Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData>();
			levelSetup.blockSetupList.Add(new BlockSetup(BlockType.RECT_GRID1, PELBEDOR.PELBEDOR_Env.Bucolic, null, blockdataDico));
			blockdataDico = new Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData>();
			levelSetup.blockSetupList.Add(new BlockSetup(BlockType.RECT_GRID2, PELBEDOR.PELBEDOR_Env.Bucolic, null, blockdataDico));
			blockdataDico = new Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData>();
			levelSetup.blockSetupList.Add(new BlockSetup(BlockType.RECT_GRID1, PELBEDOR.PELBEDOR_Env.Bucolic, null, blockdataDico));
			blockdataDico = new Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData>();
			levelSetup.blockSetupList.Add(new BlockSetup(BlockType.RECT_GRID2, PELBEDOR.PELBEDOR_Env.Bucolic, null, blockdataDico));
			blockdataDico = new Dictionary<PELBEDOR.PELBEDOR_BlockLayer, PELBEDOR.PELBEDOR_BlockLayerData>();
			levelSetup.blockSetupList.Add(new BlockSetup(BlockType.INVERSION, PELBEDOR.PELBEDOR_Env.Bucolic, null, blockdataDico));
		}
		
		// Track info reads lengths from blocks[currentBlockSetId], so it depends on the set
		// StartGame chose before this call.
		InitTrackInfo();

		blockIdToAdd = -1;
	}

	private int GetIntBlockId(BlockType blockType)
	{
		return (int)blockType;
	}

	/// <summary>
	/// Sums block lengths in list order and records each junction at its start plus half its
	/// length. Example: with lengths 50 and 30 followed by a junction of length 40, the junction is
	/// recorded at 80 + 20 = 100 and the total is 120.
	/// </summary>
	private void InitTrackInfo()
	{
		trackInfoLenght = 0.0f;
		trackInfoJunctionsTrackPos = new List<float>();
		int blockNum = levelSetup.blockSetupList.Count;
		for (int i = 0; i < blockNum; ++i)
		{
			float blockLenght = ((PELBEDOR_BlocksSet)blocks[currentBlockSetId]).GetBlockLength(GetIntBlockId(levelSetup.blockSetupList[i].blockId));

			if (levelSetup.blockSetupList[i].blockId == BlockType.JUNCTION)
			{
				trackInfoJunctionsTrackPos.Add(trackInfoLenght + 0.5f * blockLenght);
			}

			trackInfoLenght += blockLenght;
		}
	}

	/// <summary>
	/// Returns the indices of open branches that need another block, scanning from the last open
	/// branch to the first.
	/// </summary>
	protected List<int> HasBranchesToExtend()
	{
		List<int> openBranchList = new List<int>();

		for (int i = openBranches.Count - 1; i >= 0; --i) {
			PELBEDOR.PELBEDOR_BranchData currentBranch = openBranches[i];
			NeverendingBlock<PELBEDOR.PELBEDOR_World, PELBEDOR.PELBEDOR_Env, PELBEDOR.PELBEDOR_BlockData> lastBlock = currentBranch.GetLastBlock();
			NeverendingBlock<PELBEDOR.PELBEDOR_World, PELBEDOR.PELBEDOR_Env, PELBEDOR.PELBEDOR_BlockData> firstBlock = currentBranch.GetFirstBlock();

			if (GameManager.Instance.ComingBack)
			{
				// When coming back, a branch needs a block while the player is still within
				// distanceForDeletion of its first block, or when it is still empty.
				if (null == firstBlock || player.GetTrackPosition() < firstBlock.GetBeginTrackPosition() + distanceForDeletion)
				{
					if ( null == lastBlock || lastBlock != currentBranch.GetFirstBlock())
					{
						openBranchList.Add(i);
					}
					else
					{
						openBranchList.Add(i);
					}
				}
			}
			else {

				// Going forward, a branch needs a block when it is empty or when the player is
				// within trackLenght of its last block's maximum end. For example, with an end of
				// 500 and trackLenght 200, any position past 300 qualifies.
				if (null == lastBlock || player.GetTrackPosition() > lastBlock.GetMaxEndTrackPosition() - trackLenght)
				{
					if (null == lastBlock || lastBlock != currentBranch.GetFirstBlock())
					{
						openBranchList.Add(i);
					}
					else
					{
						openBranchList.Add(i);
					}
				}
			}


		}
		// UpdateExtendTrack only checks whether this list is empty and always extends branch 0.
		return openBranchList;
	}

	public void OnNotificationClosed()
	{
		beginningTrackLen = 0;
	}

	/// <summary>
	/// blockId is the blockSetupList index that was passed to SetupObstacle when the block was
	/// added, not a BlockType.
	/// </summary>
	public void NotifyObstacleDestruction(int blockId)
	{
		levelSetup.blockSetupList[blockId].obstacleDetroyed = true;
	}

    /// <summary>
    /// The root branch is the first open branch; every block the track adds goes onto it.
    /// </summary>
    public PELBEDOR.PELBEDOR_BranchData GetRootBranchData()
    {
        return openBranches[0];
    }

	/***	Protected Methods
	/************************************************************/
	private int currentWorldId = 0;
	private void StartGame(GameManager.StartGameFlags flags)
	{

		// Flags are a bit mask: a new game (WithStartScene) is bit 1 and a comeback (FromSaveMe) bit 2, and both must
		// not be set together.
		bool newgame =  (1 == ((int)flags & (int)GameManager.StartGameFlags.WithStartScene));
		bool comeback = (2 == ((int)flags & (int)GameManager.StartGameFlags.FromSaveMe));
		Asserts.Assert(!(comeback && newgame));

        currentWorldId = 0;

        currentBlockSetId = 0;
        int currentLevel = PELBEDOR_PersistentData.Instance.GetCurrentLevel();
        // Levels 0–5 use set 0, levels 6–11 use set 1 and levels 12–17 use set 2; any other level
        // keeps set 0.
        if (currentLevel < 6)
        {
            currentBlockSetId = 0;
        }
        else if (currentLevel >= 6 && currentLevel < 12)
        {
            currentBlockSetId = 1;
        }
        else if(currentLevel >= 12 && currentLevel < 18)
        {
            currentBlockSetId = 2;
        }

        // Level data must load after the block set is chosen, since track lengths are read from
        // that set. A comeback keeps the loaded data, its block index and destroyed obstacles.
        if (!comeback)
            InitLevelData();

        // Reinitializes the framework with the chosen block set, on a comeback as well as on a new
        // game.
        Init();

		beginningTrackLen = 0;

		if (!comeback)
		{
			((PELBEDOR.PELBEDOR_WorldData)worlds[currentWorldId]).BeforePlaying();
		}

		isRunning = true;

        playerRef = (PELBEDOR_Player)player;

        int currentBranchFlag = 0;

        if (!comeback)
		{
			// A new run starts its clock now. A comeback moves the start time later by the time
			// passed since the obstacle hit, which shortens the elapsed time measured from
			// startGameTime by the same amount.
			startGameTime = TimeManager.Instance.MasterSource.TotalTime;
		}
        else
        {
            var timePassed = playerRef.GetTimePassedSinceObstacleHit();
			startGameTime += timePassed;
        }

		// The delegate passed to StartRunning resets specialBonusIdx and extends the track once.
		base.StartRunning(PELBEDOR.PELBEDOR_Env.Bucolic, delegate() {
			specialBonusIdx = 0;
            UpdateExtendTrack();
		});

		// beginningTrackLen was just set to 0, so wantedFlags ends up 0 here, and invalidFlags is
		// always 0.
		openBranches[ 0 ].wantedFlags = (beginningTrackLen > 0) ? 1 : 0;
		openBranches[ 0 ].invalidFlags = currentBranchFlag;
	}

	/// <summary>
	/// Ends the framework run, then deactivates the junction objects of every initialized
	/// environment.
	/// </summary>
	private void QuitGame(GameManager.QuitGameFlags flags)
	{
	   base.EndRunning();

		foreach(ScriptableObject sobj  in environments) {
			PELBEDOR.PELBEDOR_EnvData env = (PELBEDOR.PELBEDOR_EnvData)sobj;
			if(env.IsInitialized()) {
				env.QuitGame();
			}
		}
		isRunning = false;
	}

	/// <summary>
	/// Stores on the branch the env data whose id matches the target environment before the base
	/// switch runs. The assert requires that a match exists and is initialized.
	/// </summary>
	protected override void SwitchEnvironmentOnBranch(PELBEDOR.PELBEDOR_BranchData branch, PELBEDOR.PELBEDOR_Env environment)
	{
		branch.currentEnvData = null;
		foreach(ScriptableObject sobj in environments) {
			PELBEDOR.PELBEDOR_EnvData env = (PELBEDOR.PELBEDOR_EnvData)sobj;
			if(env.id == environment) {
				branch.currentEnvData = env;
				break;
			}
		}
		Asserts.Assert(branch.currentEnvData != null && branch.currentEnvData.IsInitialized());
		base.SwitchEnvironmentOnBranch(branch, environment);
	}

	/***	MonoBehaviour Methods
	/************************************************************/

	private void Init()
	{
		base.Initialize(currentBlockSetId, PELBEDOR.PELBEDOR_World.Default);
	}

	/// <summary>
	/// A one-element buffer, reused for the block added on each extension.
	/// </summary>
	private NeverendingBlock<
																				PELBEDOR.PELBEDOR_World,
																				PELBEDOR.PELBEDOR_Env,
																				PELBEDOR.PELBEDOR_BlockData
																				>[] newBlocks = new NeverendingBlock<
																								PELBEDOR.PELBEDOR_World,
																								PELBEDOR.PELBEDOR_Env,
																								PELBEDOR.PELBEDOR_BlockData
																								>[1];

	/// <summary>
	/// Adds at most one block per call. Going forward, the index advances and wraps to 0 after the
	/// last setup, so the level loops. Coming back, the index steps down, and nothing is added once
	/// it drops below 0.
	/// </summary>
	private void UpdateExtendTrack()
    {
        List<int> openBranchList = HasBranchesToExtend();
		if (openBranchList.Count > 0) {
			if(GameManager.Instance.ComingBack) 
            {
				blockIdToAdd--;
			}
			else 
            {
				blockIdToAdd++;

                // loop level
                if (blockIdToAdd > levelSetup.blockSetupList.Count - 1 ) {

                    blockIdToAdd = 0;   
                }
			}
			
			if(blockIdToAdd >= 0) 
            {
                BlockSetup nextBlock = levelSetup.blockSetupList[blockIdToAdd];
                
                if(GameManager.Instance.ComingBack)
                {
                    // Both paths add to the root branch the block from the current set that
                    // matches the setup's BlockType; coming back uses EnqueueBlock, going forward
                    // uses PushBlock.
                    newBlocks[0] = EnqueueBlock(currentSet, ((PELBEDOR_BlocksSet)this.blocks[currentBlockSetId]).GetBlock(GetIntBlockId(nextBlock.blockId)), 0, openBranches[0]);
                }
                else
                {
                    newBlocks[0] = PushBlock(currentSet, ((PELBEDOR_BlocksSet)this.blocks[currentBlockSetId]).GetBlock(GetIntBlockId(nextBlock.blockId)), 0, openBranches[0]);
                }

                if (nextBlock.blockId == BlockType.JUNCTION)
                {
                    // The junction vehicle id becomes specialBonusIdx, which the special bonuses
                    // of later blocks use when it is 0 or more.
                    int invertedJunction = GameManager.Instance.GetJunctionVehicleId();
                    specialBonusIdx = invertedJunction;
                    newBlocks[0].GetComponentInChildren<JunctionController>().SetupJunction(invertedJunction);
                }
                else if (nextBlock.blockId == BlockType.INVERSION)
                {
                    newBlocks[0].GetComponent<InversionBlockController>().SetupInversion();
                }

                PELBEDOR.PELBEDOR_BlockLayer[] layersToShow = nextBlock.layers;
                // Obstacles and special bonuses are only configured when the setup lists layers to
                // show.
                if(layersToShow != null) 
                {
                    for(int i=0; i<layersToShow.Length; ++i) {
                        newBlocks[0].ShowLayer((int)layersToShow[i]);
                    }
                
                    var obstaclesInBlock = newBlocks[0].gameObject.GetComponentsInChildren<PELBEDOR_ObstaclePlaceholder>();
                    foreach (var obs in obstaclesInBlock)
                    {
                        PELBEDOR_PoolObject obsPoolObj = obs.GetPoolObject();
                        PELBEDOR_Obstacle obsComp = obsPoolObj.gameObject.GetComponent<PELBEDOR_Obstacle>();

                        PELBEDOR.PELBEDOR_BlockLayerData blockDataForObs;
                        // The obstacle's pool id name must match an PELBEDOR_BlockLayer name, otherwise
                        // Enum.Parse throws.
                        PELBEDOR.PELBEDOR_BlockLayer enumLayer = (PELBEDOR.PELBEDOR_BlockLayer)System.Enum.Parse(typeof(PELBEDOR.PELBEDOR_BlockLayer), (obsPoolObj.id.ToString()));
                        // Obstacles without data for their layer are left as they are.
                        if ( nextBlock.blockLayerDatas.TryGetValue(enumLayer, out blockDataForObs) )
                        {
							obsComp.SetupObstacle(blockDataForObs.enterAnim, blockDataForObs.loopAnim, blockDataForObs.angle, blockIdToAdd, nextBlock.obstacleDetroyed);
                        }
                    }

                    var bonusesInBlock = newBlocks[0].gameObject.GetComponentsInChildren<PELBEDOR_Bonus>();
                    foreach(PELBEDOR_Bonus bonus in bonusesInBlock) {
                        // Only active special bonuses are checked; ordinary bonuses are left
                        // alone.
                        if( bonus.gameObject.activeSelf
                            && bonus.type == PELBEDOR_Bonus.Type.Special ) {
                            bool hide = false;
                            if(GameManager.Instance.ComingBack) {
                                float myTrackPos = bonus.GetTrackPos();
                                // Coming back, a bonus is hidden within the first 400 units of
                                // track, or when a junction lies 0 to 400 units ahead of it. For
                                // example, a bonus at 900 with a junction at 1100 is hidden.
                                if(myTrackPos < 400) {
                                    hide = true;
                                } else {
                                    for(int i = 0; i < trackInfoJunctionsTrackPos.Count; ++i) {
                                        float dist = trackInfoJunctionsTrackPos[i] - myTrackPos;
                                        if(dist > 0 && dist < 400) {
                                            hide = true;
                                        }
                                    }
                                }
                            } else {
                                float myTrackPos = bonus.GetTrackPos();
                                // Going forward, a bonus is hidden in the last 400 units of one
                                // pass through the level, or up to 400 units past a junction
                                // midpoint. For example, a junction at 1000 hides bonuses strictly
                                // between 1000 and 1400.
                                if(myTrackPos > trackInfoLenght - 400) { 
                                    hide = true;
                                } else {
                                    for(int i = 0; i < trackInfoJunctionsTrackPos.Count; ++i) {
                                        float dist = myTrackPos - trackInfoJunctionsTrackPos[i];
                                        if(dist > 0 && dist < 400) {
                                            hide = true;
                                        }
                                    }
                                }
                            }
                            if(hide) {
                                bonus.gameObject.SetActive(false);
                            } else {
                                // Uses specialBonusIdx when it is 0 or more, otherwise the
                                // player's current power.
                                bonus.SetupBonusSpecial(specialBonusIdx >= 0 ? specialBonusIdx : (int)playerRef.currentPower);
                            }
                        }
                    }
                }
			}
		}
	}

	protected void Update()
	{
		// Runs only while racing: the framework clears branches first, then at most one block is
		// added in this frame.
		if(isRunning && GameManager.Instance.GetState() == GameManager.GameState.Race) {
			base.ClearBranches();
			UpdateExtendTrack();
		}
	}
}
