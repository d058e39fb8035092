/*
 * These tests load the shipped configuration, localization and level files, which are embedded in
 * the game assembly, into a data loader. The loader is built inside a registered scene, so its
 * inputs are set up as part of loading that scene. One test walks stages 1 to 18 and checks their
 * shape. The other checks that a fixed list of text keys resolves in French and in English.
 */
using System.IO;
using System.Linq;
using PELBEDOR;
using UnityEngine;
using Xunit;

// The shipped data files, read by PELBEDOR_DataLoader's own Awake as the startup scene hands them over.
public class DataFilesTests
{
	/// <summary>
	/// The name has to match a manifest resource name exactly. For an unknown name the stream is
	/// null, and the StreamReader constructor then throws ArgumentNullException.
	/// </summary>
	static TextAsset Shipped(string name)
	{
		using (StreamReader reader = new StreamReader(typeof(PELBEDOR_DataLoader).Assembly.GetManifestResourceStream(name)))
			return new TextAsset(reader.ReadToEnd());
	}

	static PELBEDOR_DataLoader Load()
	{
		EngineHost.Reset();
		PELBEDOR_DataLoader loader = null;
		// The lambda creates the loader and sets all three assets together during scene setup. It
		// also fills the captured local that Load returns, which stays null if the scene never
		// builds.
		EngineHost.RegisterScene("data", () =>
		{
			loader = new GameObject("DataLoader").AddComponent<PELBEDOR_DataLoader>();
			loader.configuration = Shipped("config.xml");
			loader.localization = Shipped("localization.xml");
			loader.levelConfig = Shipped("levels.xml");
		});
		EngineHost.LoadScene("data");
		return loader;
	}

	[Fact]
	public void EveryLevelRunsFromStartToInversionWithBonusesAndObstaclesAndGrowsLonger()
	{
		PELBEDOR_DataLoader loader = Load();
		int previous = 0, withJunction = 0;
		// Levels are read by the names STAGE1 to STAGE18. previous starts at 0, so the first level
		// needs at least one block, and each later level needs strictly more blocks than the one
		// before.
		for (int id = 1; id <= 18; id++)
		{
			var blocks = loader.GetLevelSetup("STAGE" + id).blockSetupList;
			Assert.Equal(PELBEDOR_Track.BlockType.START, blocks[0].blockId);
			Assert.Equal(PELBEDOR_Track.BlockType.INVERSION, blocks[blocks.Count - 1].blockId);
			Assert.True(blocks.Count > previous, "level " + id);
			previous = blocks.Count;
			// The layers of all blocks are joined into one list. Line or spiral bonuses and
			// obstacles are recognised by the prefix of the enum name, so any new layer of those
			// kinds must keep that prefix.
			var layers = blocks.SelectMany(b => b.layers).ToList();
			Assert.Contains(PELBEDOR_BlockLayer.BonusDiamond, layers);
			Assert.Contains(PELBEDOR_BlockLayer.BonusSpecial, layers);
			Assert.Contains(layers, l => l.ToString().StartsWith("BonusLine") || l.ToString().StartsWith("BonusSpiral"));
			Assert.Contains(layers, l => l.ToString().StartsWith("OBS_"));
			if (blocks.Any(b => b.blockId == PELBEDOR_Track.BlockType.JUNCTION))
				withJunction++;
		}
		// Greater than 9 means at least 10 of the 18 levels contain a JUNCTION block.
		Assert.True(withJunction > 9);
	}

	[Fact]
	public void EnglishAndFrenchHaveATextForEveryKeyTheCodeAsksFor()
	{
		// Keys are split on single spaces, so a doubled space would add an empty key to the check.
		string[] keys = ("play_btn more_games_btn skip story1_1 story1_2 story1_3 story2 story3 story4 story5 story6 story7 story8 story9 story10 "
			+ "choose_gate_title overall_score sector_locked_frozen sector_locked_volcanic lands frozen_lands volcanic_lands gate help_title loading "
			+ "drive_info use_turbo_info use_turbo_info2 collect_info collect_info2 upgrade_info ingame_game_paused ingame_restart ingame_exit "
			+ "ingame_resume restart_game_confirm reset_game_confirm reset_confirmation_endgame reset_confirmation_endgame_info ingame_turbo "
			+ "best_score score ingame_danger_return purple_charge_loaded orange_charge_released travel_back level_completed ingame_chain_lost "
			+ "tutorial_scorebonuses tutorial_shield tutorial_magnet tutorial_laser tutorial_emp magnet submit_btn continue_btn reward_playagain "
			+ "tryagain_btn back_to_choose level_score new_record reward_neg_feedback end_game_reward end_game1 end_game2 end_game3 end_game4 "
			+ "end_game5 boost_title boost_blackcar_locked boost_shield boost_magnet boost_laser boost_emp boost_shield_info boost_magnet_info "
			+ "boost_laser_info boost_emp_info shield_vehicle_locked magnet_vehicle_locked laser_vehicle_locked emp_vehicle_locked "
			+ "boost_duration_info vehicle_boost_level ultra_vehicle boost_blackcar_info not_enough_diamonds shield_vehicle_unlocked "
			+ "magnet_vehicle_unlocked laser_vehicle_unlocked emp_vehicle_unlocked boost_blackcar_unlocked new_mode_unlocked please_wait "
			+ "credits credits_info").Split(' ');
		PELBEDOR_DataLoader loader = Load();
		foreach (string lang in new[] { "fr", "en" })
		{
			// A key counts as missing if its text ends in "###" or is blank.
			loader.ChangeLanguage(lang);
			foreach (string key in keys)
				Assert.False(loader.GetLocaleString(key).EndsWith("###") || loader.GetLocaleString(key).Trim() == "", lang + " " + key);
		}
		// Different texts for play_btn show that the two languages use separate tables.
		Assert.NotEqual(loader.GetLocaleStringWithLocale("en", "play_btn"), loader.GetLocaleStringWithLocale("fr", "play_btn"));
	}
}
