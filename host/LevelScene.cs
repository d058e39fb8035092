using System;
using System.Collections.Generic;
using System.Reflection;
using DALTETEC.Neverending;
using PELBEDOR;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The "level" scene: the player with its cameras, vehicles and weapons, the main camera, the
	/// track with its block sets, world and environment data, the in-game sounds and the blackout.
	/// Blocks and pool objects are prefabs under an inactive holder, as project assets would be.
	/// Art is blank: a block is one token of the tube (radius Radius) with its layers of bonus and
	/// obstacle placeholders; obstacles are boxes on the tube wall.
	/// </summary>
	public static class LevelScene
	{
		const float Radius = 6.25f;
		const int Sets = 3;

		/// <summary>
		/// Token length of each block type, in BlockType order (the sets' blockLengthInfo).
		/// </summary>
		static readonly float[] Lengths = {
			100, 100, 100, 100, 100,	// RECT, RECT_GLASS1/2, RECT_GRID1/2
			100, 100, 100, 100, 100, 100,	// CURVE_LEFT(_GLASS|_GRID), CURVE_RIGHT(...)
			150, 150, 150, 150, 150, 150,	// CURVEBIG_LEFT(...), CURVEBIG_RIGHT(...)
			100, 250, 60,	// START, INVERSION, JUNCTION
			40, 100, 40, 40, 100, 40	// NORMAL_TO_LARGE, LARGE, LARGE_TO_NORMAL, NORMAL_TO_TIGHT, TIGHT, TIGHT_TO_NORMAL
		};

		// Where along the start and inversion blocks (units from their start) their triggers lie.
		const float FinishAt = 10f, InversionAt = 60f;

		public static void Build()
		{
			GameObject assets = Kit.Off(new GameObject("LevelAssets"));
			Track track = Kit.Add<Track>(null, "Track");
			PELBEDOR_Player player = Player(assets, track);
			MainCamera(player);
			TrackObject(track, assets);

			GameObject sounds = Clips(Kit.Add<PELBEDOR_IngameSounds>(null, "IngameSounds")).gameObject;
			sounds.tag = "IngameSounds";
			Kit.Add<PELBEDOR_Blackout>(null, "Blackout");
		}

		// --- The player ----------------------------------------------------------------------

		/// <summary>
		/// On the start block's first token at the tube bottom, facing +Z.
		/// </summary>
		static PELBEDOR_Player Player(GameObject assets, Track track)
		{
			GameObject go = Kit.Go(null, "Player");
			go.tag = "Player";
			go.transform.position = new Vector3(0f, -Radius, 1f);
			go.AddComponent<TrackData>().track = track;
			PELBEDOR_Player player = go.AddComponent<PELBEDOR_Player>();
			player.engine_loop = Kit.Clip("engine_loop");
			player.deathHitFxPrefab = Fx(assets, "DeathHitFx");
			player.goodInversionFx = Kit.Off(Fx(go, "goodInversionFx"));
			player.badInversionFx = Kit.Off(Fx(go, "badInversionFx"));
			PELBEDOR_PlayerPhysics physics = go.AddComponent<PELBEDOR_PlayerPhysics>();
			physics.MaxVel = new Vector2(45f, 65f);
			physics.Acc = new Vector2(200f, 0f);
			physics.Dec = new Vector2(120f, 40f);
			go.AddComponent<PELBEDOR_PlayerInputs>();
			go.AddComponent<PELBEDOR_PlayerFX>().hitFX = Fx(go, "hitFX").GetComponent<ParticleSystem>();
			Clips(go.AddComponent<PELBEDOR_PlayerSounds>());
			BoxCollider body = go.AddComponent<BoxCollider>();
			body.size = new Vector3(1.6f, 1f, 3f);
			body.center = new Vector3(0f, 0.5f, 0f);

			Kit.Anim(go, "intro_anim", 3f, WrapMode.Once);
			Kit.Anim(go, "inversion_anim", 4f, WrapMode.Once, "1:StartInversionPlayerFxAnimEvent", "3:StopInversionPlayerFxAnimEvent");
			Kit.Anim(go, "finish_anim", 3f, WrapMode.Once);
			Cam(go, "cam", new Vector3(0f, 3f, -8f), 10f);
			Cam(go, "Gfx/cam_inversion", new Vector3(0f, 3f, 8f), 190f);

			PELBEDOR_PlayerGfx gfx = Kit.Add<PELBEDOR_PlayerGfx>(go, "Gfx");
			gfx.players = new GameObject[5];
			for (int i = 0; i < gfx.players.Length; i++)
				gfx.players[i] = Vehicle(gfx.gameObject, "car" + i);
			gfx.shieldFxPrefab = Fx(assets, "ShieldFx", true);
			gfx.changeCarFxPrefab = Fx(assets, "ChangeCarFx");
			gfx.chargeMat = Mat("charge");
			gfx.chargeFxMat = Mat("charge_fx");
			gfx.chargeMat2 = Mat("charge2");
			gfx.chargeFxMat2 = Mat("charge_fx2");

			PELBEDOR_MissileLauncher launcher = Kit.Add<PELBEDOR_MissileLauncher>(go, "MissileLauncher");
			launcher.transform.localPosition = new Vector3(0f, 0.5f, 2f);
			launcher.player = player;
			launcher.playerPhysics = physics;
			GameObject missile = Kit.Go(assets, "Missile");
			missile.AddComponent<TrackData>();
			PELBEDOR_Missile shot = missile.AddComponent<PELBEDOR_Missile>();
			shot.MaxVel = 120f;
			shot.layerMask = 1 << LayerMask.NameToLayer("Obstacles");
			shot.explosionFx = Fx(assets, "ExplosionFx");
			launcher.missilePrefab = missile;

			PELBEDOR_ElectricWaveGenerator generator = Kit.Add<PELBEDOR_ElectricWaveGenerator>(go, "ElectricWaveGenerator");
			generator.transform.localPosition = new Vector3(0f, 0.5f, 2f);
			generator.player = player;
			generator.playerPhysics = physics;
			GameObject wave = Kit.Go(assets, "ElectricWave");
			wave.AddComponent<TrackData>();
			wave.AddComponent<PELBEDOR_ElectricWave>().MaxVel = 120f;
			SphereCollider sphere = wave.AddComponent<SphereCollider>();
			sphere.radius = Radius + 1f;
			sphere.isTrigger = true;
			wave.AddComponent<PELBEDOR_ElectricWaveTrigger>();
			generator.electricWavePrefab = wave;
			return player;
		}

		static void Cam(GameObject player, string path, Vector3 position, float yaw)
		{
			GameObject cam = Kit.Off(Kit.Go(player, path));
			cam.AddComponent<Camera>();
			cam.transform.localPosition = position;
			cam.transform.localRotation = Quaternion.Euler(10f, yaw, 0f);
		}

		/// <summary>
		/// A vehicle model (layer Players) with the engines and the charge PELBEDOR_PlayerGfx finds
		/// by name; the rear engines leave wakes.
		/// </summary>
		static GameObject Vehicle(GameObject gfx, string name)
		{
			GameObject car = Kit.Go(gfx, name);
			car.layer = LayerMask.NameToLayer("Players");
			foreach (string e in new[] { "BL", "BR", "FL", "FR" })
			{
				GameObject engine = Kit.Go(car, "engine_" + e);
				Kit.Go(engine, "engine_fx_main_" + e);
				if ('B' == e[0])
					engine.AddComponent<PELBEDOR_WakeFx>().specialPolylineMaterial = Mat("wake");
			}
			Kit.Add<MeshRenderer>(car, "charge").sharedMaterial = Mat("charge");
			Kit.Add<MeshRenderer>(car, "charge/charge_fx").sharedMaterial = Mat("charge_fx");
			return car;
		}

		// --- The main camera -----------------------------------------------------------------

		static void MainCamera(PELBEDOR_Player player)
		{
			GameObject go = Kit.Go(null, "Main Camera");
			go.tag = "MainCamera";
			go.transform.position = player.transform.position + new Vector3(0f, 2.5f, -4f);
			go.AddComponent<Camera>().fieldOfView = 62f;
			PELBEDOR_Camera cam = go.AddComponent<PELBEDOR_Camera>();
			cam.player = player;
			cam.playerPhysics = player.GetComponent<PELBEDOR_PlayerPhysics>();
			go.AddComponent<MotionBlur>();
			go.AddComponent<DepthOfField>();
			go.AddComponent<TurboBlurController>();
			CameraDustEffect dust = go.AddComponent<CameraDustEffect>();
			dust.cameraOffset = new Vector3(0f, 0f, 10f);
			dust.dustNodes = new ParticleSystem[2];
			dust.fallingLeavesNodes = new ParticleSystem[2];
			for (int i = 0; i < 2; i++)
			{
				dust.dustNodes[i] = Fx(go, "dust" + i, true).GetComponent<ParticleSystem>();
				dust.fallingLeavesNodes[i] = Fx(go, "leaves" + i, true).GetComponent<ParticleSystem>();
			}
		}

		// --- The track -----------------------------------------------------------------------

		/// <summary>
		/// Tagged Track at the world origin: the three block sets (one prefab per block type, in
		/// BlockType order), the world data with every pool object and the Bucolic environment.
		/// </summary>
		static void TrackObject(Track geometry, GameObject assets)
		{
			GameObject go = geometry.gameObject;
			go.tag = "Track";
			PELBEDOR_Track track = go.AddComponent<PELBEDOR_Track>();
			track.trackLenght = 150f;
			track.distanceForDeletion = 40f;
			track.startingEnv = PELBEDOR_Env.Bucolic;

			string[] layers = Enum.GetNames(typeof(PELBEDOR_BlockLayer));
			GameObject[] blocks = new GameObject[Lengths.Length];
			for (int i = 0; i < blocks.Length; i++)
				blocks[i] = Block(assets, (PELBEDOR_Track.BlockType)i, layers);
			track.blocks = new ScriptableObject[Sets];
			for (int i = 0; i < Sets; i++)
				track.blocks[i] = new PELBEDOR_BlocksSet { name = "BlocksSet" + i, blocks = blocks, blockLengthInfo = Lengths };

			List<GameObject> pool = new List<GameObject>();
			pool.Add(Bonus(assets, PELBEDOR_Objects.BonusCoin));
			pool.Add(Bonus(assets, PELBEDOR_Objects.BonusSpecial));
			pool.Add(Bonus(assets, PELBEDOR_Objects.BonusDiamond));
			foreach (PELBEDOR_Objects id in Enum.GetValues(typeof(PELBEDOR_Objects)))
				if (id.ToString().StartsWith("OBS_"))
					pool.Add(Obstacle(assets, id));
			pool.Add(PoolFx(assets, PELBEDOR_Objects.FxBonusTaken));
			pool.Add(PoolFx(assets, PELBEDOR_Objects.FxDoubleBonus));
			track.worlds = new ScriptableObject[] {
				new PELBEDOR_WorldData { name = "World", id = PELBEDOR_World.Default, poolObjects = pool.ToArray(), structuresMaterial = Mat("structures"), trailMaterial = Mat("trail") }
			};
			track.environments = new ScriptableObject[] {
				new PELBEDOR_EnvData { name = "Bucolic", id = PELBEDOR_Env.Bucolic, dustType = CameraDustEffect.DustType.Simple, ambience = Kit.Clip("ambience") }
			};
		}

		/// <summary>
		/// A block prefab: one token (straight, or a level arc for the curves), its 17 layers (inactive
		/// until shown) and the START, INVERSION and JUNCTION pieces.
		/// </summary>
		static GameObject Block(GameObject assets, PELBEDOR_Track.BlockType type, string[] layers)
		{
			string name = type.ToString();
			GameObject go = Kit.Go(assets, name);
			PELBEDOR_Block block = go.AddComponent<PELBEDOR_Block>();
			block.data = new PELBEDOR_BlockData { name = name, layers = layers };
			block.data.configurations = new[] { new NeverendingBlockConf { name = "default", layers = new int[0] } };

			Token token = Kit.Add<Token>(go, "token");
			token.length = Lengths[(int)type];
			token.angle = name.StartsWith("CURVE") ? (name.StartsWith("CURVEBIG") ? 45f : 30f) * (name.Contains("LEFT") ? -1f : 1f) : 0f;
			PELBEDOR_TokenInfo tube = token.gameObject.AddComponent<PELBEDOR_TokenInfo>();
			tube.tokenType = TubeType(name);
			tube.radius = tube.radiusEnd = Radius;

			float l = token.length;
			for (int k = 0; k < layers.Length; k++)
			{
				string layer = layers[k];
				GameObject holder = Kit.Off(Kit.Go(go, layer));
				holder.AddComponent<PELBEDOR_BlockObject>().layer = layer;
				PELBEDOR_Objects id;
				if (layer.StartsWith("BonusLine") || layer.StartsWith("BonusSpiral"))
				{
					// Five coins in the block's first half, down (0°) or up (180°), or winding from
					// one to the other.
					float from = "BonusLine_Down" == layer || layer.EndsWith("DownToUp") ? 0f : 180f;
					float turn = layer.StartsWith("BonusSpiral") ? 45f : 0f;
					for (int i = 0; i < 5; i++)
						Pickup(At(holder, "coin" + i, token, l * (0.1f + 0.07f * i), from + turn * i, Radius - 1f), PELBEDOR_Bonus.Type.Coin);
				}
				else if ("BonusSpecial" == layer || "BonusDiamond" == layer)
					Pickup(At(holder, layer, token, l * 0.45f, 0f, Radius - 1f), "BonusSpecial" == layer ? PELBEDOR_Bonus.Type.Special : PELBEDOR_Bonus.Type.Diamond);
				else if (Enum.TryParse(layer, out id))
				{
					// On the axis, in the block's second half: each kind at its own place, so that
					// obstacles of one block stand one after the other.
					GameObject spot = At(holder, "obstacle", token, l * (0.5f + 0.06f * Math.Min(k - (int)PELBEDOR_BlockLayer.OBS_CROSS, 6)), 0f, 0f);
					spot.AddComponent<PELBEDOR_Placeholder>().id = id;
					spot.AddComponent<PELBEDOR_ObstaclePlaceholder>();
				}
			}

			Vector3 across = new Vector3(2f * Radius + 2f, 2f * Radius + 2f, 0f);
			if (PELBEDOR_Track.BlockType.START == type)
				Trigger<PELBEDOR_FinishTrigger>(At(go, "finish", token, FinishAt, 0f, 0f), across + 6f * Vector3.forward);
			else if (PELBEDOR_Track.BlockType.INVERSION == type)
			{
				InversionBlockController inversion = go.AddComponent<InversionBlockController>();
				inversion.badNucleoGos = new[] { Kit.Go(go, "nucleo/bad") };
				inversion.goodNucleoGos = new[] { Kit.Go(go, "nucleo/good") };
				inversion.nucleoMeshRenderer = Kit.Add<MeshRenderer>(go, "nucleo/mesh");
				inversion.nucleoMeshRenderer.sharedMaterial = Mat("nucleo");
				inversion.nucleoMeshRenderer.transform.position = new Vector3(0f, 0f, l * 0.5f);
				Trigger<PELBEDOR_InversionTrigger>(At(go, "inversion", token, InversionAt, 0f, 0f), across + 4f * Vector3.forward);
			}
			else if (PELBEDOR_Track.BlockType.JUNCTION == type)
			{
				JunctionController junction = Kit.Add<JunctionController>(go, "junction");
				Kit.Add<MeshRenderer>(junction.gameObject, "tube_change_car").sharedMaterials = new[] { Mat("tube"), Mat("tube_light") };
				junction.triggerGo = At(junction.gameObject, "trigger", token, l * 0.5f, 0f, 0f);
				Trigger<PELBEDOR_ChangeCarTrigger>(junction.triggerGo, across + 4f * Vector3.forward);
				junction.fxGo = Fx(junction.gameObject, "fx", true);
				junction.colors = new[] { new Color(1f, 0.72f, 0f, 1f), new Color(0.57f, 0.85f, 1f, 1f), new Color(1f, 0f, 0.1f, 1f), new Color(0.28f, 1f, 0f, 1f) };
			}
			return go;
		}

		static PELBEDOR_TokenInfo.TokenType TubeType(string block)
		{
			switch (block)
			{
				case "NORMAL_TO_LARGE": return PELBEDOR_TokenInfo.TokenType.FLAT_TO_EXTERNAL;
				case "LARGE": return PELBEDOR_TokenInfo.TokenType.EXTERNAL;
				case "LARGE_TO_NORMAL": return PELBEDOR_TokenInfo.TokenType.EXTERNAL_TO_FLAT;
				case "NORMAL_TO_TIGHT": return PELBEDOR_TokenInfo.TokenType.FLAT_TO_INTERNAL;
				case "TIGHT": return PELBEDOR_TokenInfo.TokenType.INTERNAL;
				case "TIGHT_TO_NORMAL": return PELBEDOR_TokenInfo.TokenType.INTERNAL_TO_FLAT;
			}
			return PELBEDOR_TokenInfo.TokenType.FLAT;
		}

		/// <summary>
		/// A child at a spot of the tube: along the token, turned by angle (0 is the bottom) and
		/// radius out from the axis; its up faces the axis, its forward runs along the track.
		/// </summary>
		static GameObject At(GameObject parent, string name, Token token, float along, float angle, float radius)
		{
			Vector3 axis = Vector3.zero, tangent = Vector3.zero;
			token.TokenToWorld(along / token.length, 0f, ref axis, ref tangent);
			Quaternion turn = Quaternion.AngleAxis(angle, tangent);
			GameObject go = Kit.Go(parent, name);
			go.transform.position = axis + turn * Vector3.down * radius;
			go.transform.rotation = turn * Quaternion.LookRotation(tangent, Vector3.up);
			return go;
		}

		/// <summary>
		/// A bonus in a layer: its trigger sphere and the placeholder of its pool object.
		/// </summary>
		static void Pickup(GameObject go, PELBEDOR_Bonus.Type type)
		{
			go.AddComponent<PELBEDOR_Bonus>().type = type;
			go.GetComponent<SphereCollider>().isTrigger = true;
			go.GetComponent<PELBEDOR_Placeholder>().id = (PELBEDOR_Objects)Enum.Parse(typeof(PELBEDOR_Objects), "Bonus" + type);
		}

		// --- Pool objects --------------------------------------------------------------------

		static GameObject PoolObject(GameObject assets, PELBEDOR_Objects id)
		{
			GameObject go = Kit.Go(assets, id.ToString());
			go.AddComponent<PELBEDOR_PoolObject>().id = id;
			return go;
		}

		/// <summary>
		/// The visible coin, special or diamond: it floats, goes up to the car when taken with its
		/// sound and burst; the special shows the model of its power.
		/// </summary>
		static GameObject Bonus(GameObject assets, PELBEDOR_Objects id)
		{
			GameObject go = PoolObject(assets, id);
			go.AddComponent<PELBEDOR_BonusGfx>();
			PELBEDOR_BonusFx fx = go.AddComponent<PELBEDOR_BonusFx>();
			fx.bonusTakenFx = Fx(assets, id + "TakenFx");
			fx.bonusTakenFxColor = new Color(1f, 0.9f, 0f, 1f);
			if (PELBEDOR_Objects.BonusSpecial != id)
			{
				go.AddComponent<PELBEDOR_BonusSounds>().scoreCoin = Kit.Clip(id.ToString());
				return go;
			}
			PELBEDOR_BonusSpecialGfx special = go.AddComponent<PELBEDOR_BonusSpecialGfx>();
			special.magnetGo = Kit.Go(go, "magnet");
			special.shieldGo = Kit.Go(go, "shield");
			special.missileGo = Kit.Go(go, "missile");
			special.empGo = Kit.Go(go, "emp");
			Clips(go.AddComponent<PELBEDOR_BonusSpecialSounds>());
			return go;
		}

		/// <summary>
		/// An obstacle, all on the layer Obstacles: boxes under its animated child (shown by the
		/// enter animation), spanning the tube wall from the bottom as its name says, and a pass
		/// trigger across the tube.
		/// </summary>
		static GameObject Obstacle(GameObject assets, PELBEDOR_Objects id)
		{
			GameObject go = PoolObject(assets, id);
			go.AddComponent<TrackData>();
			PELBEDOR_Obstacle obstacle = go.AddComponent<PELBEDOR_Obstacle>();
			obstacle.enterAnimName = "obstacle_enter";
			obstacle.loopAnimName = "obstacle_loop";
			obstacle.enterAnimSpeed = obstacle.loopAnimSpeed = 1f;
			PELBEDOR_ObstacleFx fx = go.AddComponent<PELBEDOR_ObstacleFx>();
			fx.playerHitFxPrefab = Fx(assets, id + "HitFx");
			fx.missileHitFxPrefab = Fx(assets, id + "MissileFx");
			go.AddComponent<PELBEDOR_Obstacle_ElectroFx>().particleSystemPrefab = Fx(assets, id + "ElectroFx", true);

			GameObject anim = Kit.Go(go, "anim");
			Kit.Anim(anim, obstacle.enterAnimName, 0.5f, WrapMode.Once);
			Kit.Anim(anim, obstacle.loopAnimName, 2f, WrapMode.Loop);
			int i = 0;
			foreach (Vector3 spot in Bricks(id.ToString()))
			{
				BoxCollider brick = Kit.Add<BoxCollider>(anim, "brick" + i++);
				brick.transform.localPosition = spot;
				brick.size = new Vector3(2.5f, 2.5f, 3f);
			}
			Trigger<PELBEDOR_ObstacleTrigger>(Kit.Go(go, "pass"), new Vector3(2f * Radius, 2f * Radius, 2f));
			foreach (Transform part in go.GetComponentsInChildren<Transform>(true))
				part.gameObject.layer = LayerMask.NameToLayer("Obstacles");
			return go;
		}

		/// <summary>
		/// Brick centres: a half, quarter or three quarters of the wall around the bottom, the
		/// bottom and the top, or a column (and for the cross a row) across the tube.
		/// </summary>
		static List<Vector3> Bricks(string obstacle)
		{
			List<Vector3> spots = new List<Vector3>();
			float reach = "OBS_HALF" == obstacle ? 90f : "OBS_QUARTER" == obstacle ? 45f : "OBS_THREEQUARTER" == obstacle ? 135f : "OBS_OPPOSITE" == obstacle ? 22.5f : -1f;
			for (float a = -reach; reach >= 0f && a <= reach; a += 22.5f)
			{
				spots.Add(Quaternion.AngleAxis(a, Vector3.forward) * Vector3.down * (Radius - 1f));
				if ("OBS_OPPOSITE" == obstacle)
					spots.Add(Quaternion.AngleAxis(a, Vector3.forward) * Vector3.up * (Radius - 1f));
			}
			for (int i = -2; reach < 0f && i <= 2; i++)
			{
				spots.Add(Vector3.up * i * (Radius - 1f) * 0.5f);
				if ("OBS_CROSS" == obstacle && 0 != i)
					spots.Add(Vector3.right * i * (Radius - 1f) * 0.5f);
			}
			return spots;
		}

		static GameObject PoolFx(GameObject assets, PELBEDOR_Objects id)
		{
			GameObject go = PoolObject(assets, id);
			go.AddComponent<ParticleSystem>().loop = false;
			go.AddComponent<PELBEDOR_PoolParticleFx>();
			return go;
		}

		// --- Blank assets --------------------------------------------------------------------

		/// <summary>
		/// A particle effect; a burst unless it loops.
		/// </summary>
		static GameObject Fx(GameObject parent, string name, bool loop = false)
		{
			GameObject go = Kit.Go(parent, name);
			go.AddComponent<ParticleSystem>().loop = loop;
			return go;
		}

		static Material Mat(string name)
		{
			return new Material { name = name };
		}

		/// <summary>
		/// A trigger box of the given size with its script.
		/// </summary>
		static void Trigger<T>(GameObject go, Vector3 size) where T : Component
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			go.AddComponent<T>();
		}

		/// <summary>
		/// Gives every public AudioClip field (and clip array) a blank clip of its name.
		/// </summary>
		static T Clips<T>(T sounds) where T : Component
		{
			foreach (FieldInfo f in typeof(T).GetFields())
				if (typeof(AudioClip) == f.FieldType)
					f.SetValue(sounds, Kit.Clip(f.Name));
				else if (typeof(AudioClip[]) == f.FieldType)
				{
					AudioClip[] clips = (AudioClip[])f.GetValue(sounds);
					for (int i = 0; i < clips.Length; i++)
						clips[i] = Kit.Clip(f.Name + i);
				}
			return sounds;
		}
	}
}
