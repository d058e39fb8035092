using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The game's scenes, built in code: "startup" (ManagersAdder with the Managers prefab, which
	/// holds the managers, the data, the UI with every page and popup, and the preloader),
	/// "empty_scene" (nothing) and "level" (LevelScene.Build).
	/// </summary>
	public static class Scenes
	{
		public static void Register()
		{
			EngineHost.RegisterScene("startup", Startup);
			EngineHost.RegisterScene("empty_scene", () => { });
			EngineHost.RegisterScene("level", LevelScene.Build);
		}

		/// <summary>
		/// The startup scene holds ManagersAdder; the Managers prefab it instantiates lies outside the
		/// scene, under an inactive holder, as a project asset would.
		/// </summary>
		static void Startup()
		{
			GameObject assets = Kit.Off(new GameObject("Assets"));
			Kit.Add<ManagersAdder>(null, "ManagersAdder").managersSrc = Managers(assets);
		}

		/// <summary>
		/// One object with the managers and the data loader; children UIManager (with the UI clock
		/// and camera) and UIRoot (interface sounds, the fader, the preloader, every page and popup),
		/// which parents itself under UIManager; and the inactive prefabs the pages instantiate.
		/// </summary>
		static GameObject Managers(GameObject assets)
		{
			GameObject managers = Kit.Go(assets, "Managers");
			managers.AddComponent<GameManager>();
			managers.AddComponent<BonusesManager>();
			managers.AddComponent<BonusesGfxManager>();
			managers.AddComponent<TimeManager>();
			managers.AddComponent<TimeSource>();
			managers.AddComponent<SoundsManager>();
			PELBEDOR_DataLoader loader = managers.AddComponent<PELBEDOR_DataLoader>();
			loader.configuration = Data("config.xml");
			loader.localization = Data("localization.xml");
			loader.levelConfig = Data("levels.xml");

			GameObject ui = Kit.Go(managers, "UIManager");
			ui.AddComponent<UIManager>();
			ui.AddComponent<TimeSource>();
			Kit.Add<Camera>(ui, "UICamera");

			GameObject root = Kit.Go(managers, "UIRoot");
			root.AddComponent<UIRoot>();
			PELBEDOR_InterfaceSounds sounds = root.AddComponent<PELBEDOR_InterfaceSounds>();
			sounds.offgameMusic = Kit.Clip("offgame_music");
			sounds.click = Kit.Clip("click");
			Kit.Add<UIFader>(root, "UIFader");
			Kit.Fader(root, "UIFader/cover");

			UIPreloader preloader = Kit.Add<UIPreloader>(root, "Preloader");
			preloader.sceneToLoad = "empty_scene";
			preloader.pageToLoad = "StartPage";
			preloader.loader = Kit.Anim(Kit.Go(preloader.gameObject, "loader"), "loaderAnim", 1f, WrapMode.Once);
			preloader.storeBanner = Kit.Sprite(preloader.gameObject, "storeBanner").gameObject;

			GameObject prefabs = Kit.Off(Kit.Go(managers, "Prefabs"));
			MenuPages.Build(root);
			GamePages.Build(root, prefabs);
			Popups.Build(root);
			return managers;
		}

		/// <summary>
		/// A data file embedded in the game's assembly, as a TextAsset.
		/// </summary>
		static TextAsset Data(string name)
		{
			using (Stream stream = typeof(PELBEDOR_DataLoader).Assembly.GetManifestResourceStream(name))
			using (StreamReader reader = new StreamReader(stream))
			{
				TextAsset asset = new TextAsset(reader.ReadToEnd());
				asset.name = Path.GetFileNameWithoutExtension(name);
				return asset;
			}
		}

		/// <summary>
		/// The language ids of the localization data, for the language selector's flags.
		/// </summary>
		public static string[] Languages()
		{
			MatchCollection ids = Regex.Matches(Data("localization.xml").text, "<lang id=\"(\\w+)\"");
			string[] langs = new string[ids.Count];
			for (int i = 0; i < langs.Length; i++)
				langs[i] = ids[i].Groups[1].Value;
			return langs;
		}
	}
}
