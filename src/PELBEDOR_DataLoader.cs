/*
 * Builds the game's text and level data when the object wakes, from three built-in XML text
 * assets: general configuration, localization and level layouts. Awake copies the level text and
 * calls StartParsing, which runs the configuration, localization and level parsers in that order.
 * Localization becomes per-language string tables, and level layouts become LevelSetup objects
 * keyed by stage name. The dataParsing and dataLoaded flags make the parse order matter. A
 * language must be chosen with ChangeLanguage or ForceChangeLanguage before GetLocaleString can
 * look anything up.
 */
using PELBEDOR;
using DALTETEC.Core;
using DALTETEC.XML;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PELBEDOR_DataLoader : Manager<PELBEDOR_DataLoader>
{
	public struct SaveMeData
	{
		public int maxCount;

		public int[] prices;

		public float waitTime;
	}

	private const string configurationZipFile = "config_v2.zip";

	private const string configurationFile = "config.xml";

	private const string localizationFile = "localization.xml";

	private const string levelConfigFile = "levels.xml";

	/// <summary>
	/// Built-in XML assets; when checkVersion is true they are also the reference version a loaded
	/// text is compared against.
	/// </summary>
	public TextAsset configuration;

	public TextAsset localization;

	public TextAsset levelConfig;

	[System.NonSerialized]
	public SaveMeData saveMeData;

	/// <summary>
	/// Returns the instance registered with the Manager base, or null when there is none.
	/// </summary>
	public static PELBEDOR_DataLoader Instance
	{
		get
		{
			PELBEDOR_DataLoader loader = Manager<PELBEDOR_DataLoader>.Get();
			if (null == loader)
			{
				return null;
			}
			return loader;
		}
	}

	public static string CurrentLanguage = "en";

	/// <summary>
	/// When non-null, ChangeLanguage reports this language in CurrentLanguage, while the string
	/// table still comes from the requested language.
	/// </summary>
	public static string ForcedLang;

	/// <summary>
	/// The configuration and level parsers assert that both flags are false on entry; the level
	/// parser sets dataLoaded when it finishes.
	/// </summary>
	protected bool dataLoaded;

	protected bool downloadingZip;

	protected bool stopDownloading;

	protected bool dataParsing;

	private string configurationZipPwd = OBFS("");

	public string configurationZipURL = "http://www.studio.example/test/";

	/// <summary>
	/// Table of the active language; it stays null until a language is chosen, so GetLocaleString
	/// needs that call first.
	/// </summary>
	protected Dictionary<string, string> localeHash;

	/// <summary>
	/// Maps a language id to its key-to-text table.
	/// </summary>
	protected Dictionary<string, Dictionary<string, string>> stringsHash = new Dictionary<string, Dictionary<string, string>>();

	/// <summary>
	/// Keys are "STAGE" plus the raw id attribute text, so id="3" gives "STAGE3".
	/// </summary>
	protected Dictionary<string, PELBEDOR_Track.LevelSetup> levelsConfigHash = new Dictionary<string, PELBEDOR_Track.LevelSetup>();

	private string levelConfigText;

	/// <summary>
	/// Each char's low byte is XORed with (length - i) and its high byte with i, both truncated to
	/// a byte; for "AB", 'A' becomes 0x0043 and 'B' becomes 0x0143. An empty input returns an empty
	/// string.
	/// </summary>
	private static string OBFS(string str)
	{
		int length = str.Length;
		char[] chars = new char[length];
		for (int i = 0; i < chars.Length; i++)
		{
			char c = str[i];
			byte low = (byte)(c ^ (length - i));
			byte high = (byte)((c >> 8) ^ i);
			chars[i] = (char)((high << 8) | low);
		}
		return new string(chars);
	}

	/// <summary>
	/// Names starting with OBS_COLUMN_SPECIAL get a theme suffix by level: up to 6 gives _LAND, 7
	/// to 12 gives _ICE, 13 to 18 gives _FIRE, and above 18 adds nothing. For example, level 9
	/// yields OBS_COLUMN_SPECIAL_ICE. Enum.Parse throws ArgumentException for a name that is not in
	/// the enum.
	/// </summary>
	protected PELBEDOR_BlockLayer StringToBlockLayer(string str, int levelId)
	{
		if (str.StartsWith("OBS_COLUMN_SPECIAL"))
		{
			if (levelId <= 6)
			{
				str += "_LAND";
			}
			else if (levelId > 6 && levelId <= 12)
			{
				str += "_ICE";
			}
			else if (levelId > 12 && levelId <= 18)
			{
				str += "_FIRE";
			}
		}
		return (PELBEDOR_BlockLayer)System.Enum.Parse(typeof(PELBEDOR_BlockLayer), str);
	}

	protected void ParseLevelConfigXML(string dataText, bool checkVersion)
	{
		Asserts.Assert(!dataLoaded && !dataParsing);
		dataParsing = true;
		XMLReader reader = new XMLReader();
		XMLNode root = reader.read(dataText).children[0] as XMLNode;
		// The built-in copy wins when its version is greater than or equal to the given one: given
		// 3 and built-in 3, the built-in is used silently; with built-in 4, it is used with a
		// warning.
		if (checkVersion)
		{
			int version = root.GetAttributeAsInt("version", 0);
			XMLNode builtinRoot = reader.read(levelConfig.text).children[0] as XMLNode;
			int builtinVersion = builtinRoot.GetAttributeAsInt("version", 0);
			if (builtinVersion >= version)
			{
				if (builtinVersion > version)
				{
					UnityEngine.Debug.LogWarning("Levels Configuration out of date!");
				}
				root = builtinRoot;
				UnityEngine.Debug.Log("Switching to builtin Levels Configuration");
			}
		}
		foreach (XMLNode child in root.children)
		{
			if (!child.tagName.Equals("Level"))
			{
				continue;
			}
			string levelIdText = child.GetAttributeAsString("id");
			// int.Parse throws FormatException on a non-numeric id.
			int levelId = int.Parse(levelIdText);
			PELBEDOR_Track.LevelSetup levelSetup = new PELBEDOR_Track.LevelSetup();
			foreach (XMLNode blockNode in child.children)
			{
				if (!blockNode.tagName.Equals("BLOCK"))
				{
					continue;
				}
				PELBEDOR_Track.BlockType blockType;
				PELBEDOR_Env env = PELBEDOR_Env.Bucolic;
				List<PELBEDOR_BlockLayer> layers = new List<PELBEDOR_BlockLayer>();
				Dictionary<PELBEDOR_BlockLayer, PELBEDOR_BlockLayerData> layersData = new Dictionary<PELBEDOR_BlockLayer, PELBEDOR_BlockLayerData>();
				string[] specialLayers = new string[0];
				blockType = (PELBEDOR_Track.BlockType)System.Enum.Parse(typeof(PELBEDOR_Track.BlockType), blockNode.GetAttributeAsString("blocktype"));
				foreach (XMLNode layerNode in blockNode.children)
				{
					if (layerNode.tagName.Equals("ENV"))
					{
						env = PELBEDOR_Env.Bucolic;
					}
					else if (layerNode.tagName.Contains("angle"))
					{
						// Drops the last six characters, so a tag "ROCK_angle" names layer ROCK.
						// The angle applies only if that layer was already read earlier in the
						// same block, so the angle element must come after its layer element.
						// Empty text gives 0, and the invariant culture makes "1.5" parse the same
						// under any device locale.
						string str = layerNode.tagName.Substring(0, layerNode.tagName.Length - 6);
						PELBEDOR_BlockLayer angleLayer = StringToBlockLayer(str, levelId);
						if (!layers.Contains(angleLayer))
						{
							continue;
						}
						float angle = 0f;
						if (layerNode.cdata.Trim().Length > 0)
						{
							angle = float.Parse(layerNode.cdata.Trim(), System.Globalization.CultureInfo.InvariantCulture);
						}
						PELBEDOR_BlockLayerData value = default(PELBEDOR_BlockLayerData);
						if (layersData.TryGetValue(angleLayer, out value))
						{
							value.angle = angle;
							layersData[angleLayer] = value;
						}
					}
					else if (layerNode.tagName.Equals("SPECIAL_LAYERS"))
					{
						string specialText = layerNode.cdata.Trim();
						if (specialText.Length > 0)
						{
							// Semicolon-separated names with empty entries dropped, so "A;;B;"
							// gives A and B. A later SPECIAL_LAYERS element replaces the earlier
							// list.
							if (specialText.Contains(";"))
							{
								specialLayers = specialText.Split(new char[1]
								{
									';'
								}, System.StringSplitOptions.RemoveEmptyEntries);
							}
							else
							{
								specialLayers = new string[1]
								{
									specialText
								};
							}
						}
					}
					else
					{
						// Any other tag names a layer and its text gives the animation mode; empty
						// text leaves the layer out of the block.
						if (layerNode.cdata.Trim().Length <= 0)
						{
							continue;
						}
						PELBEDOR_BlockLayer layer = StringToBlockLayer(layerNode.tagName, levelId);
						layers.Add(layer);
						string animType = layerNode.cdata.Trim();
						PELBEDOR_BlockLayerData layerData = default(PELBEDOR_BlockLayerData);
						layerData.angle = 0f;
						// ENTER_STATIC sets only enterAnim, LOOP sets only loopAnim, ENTER_LOOP
						// sets both, and any other text sets neither.
						layerData.enterAnim = (animType.Equals("ENTER_STATIC") || animType.Equals("ENTER_LOOP"));
						layerData.loopAnim = (animType.Equals("LOOP") || animType.Equals("ENTER_LOOP"));
						// Dictionary.Add throws if the same layer appears twice in one block.
						layersData.Add(layer, layerData);
					}
				}
				foreach (string layerName in specialLayers)
				{
					// Special layer names are parsed as-is, with no theme suffix, and get default
					// data; a name already used in the block makes Add throw.
					PELBEDOR_BlockLayer specialLayer = (PELBEDOR_BlockLayer)System.Enum.Parse(typeof(PELBEDOR_BlockLayer), layerName);
					layers.Add(specialLayer);
					layersData.Add(specialLayer, default(PELBEDOR_BlockLayerData));
				}
				levelSetup.blockSetupList.Add(new PELBEDOR_Track.BlockSetup(blockType, env, layers.ToArray(), layersData));
			}
			// A duplicate level id throws, since Add rejects existing keys.
			levelsConfigHash.Add("STAGE" + levelIdText, levelSetup);
		}
		dataParsing = false;
		dataLoaded = true;
	}

	protected void ParseConfigXML(string dataText, bool checkVersion)
	{
		UnityEngine.Debug.Log("dataLoaded " + dataLoaded + " dataParsing " + dataParsing);
		Asserts.Assert(!dataLoaded && !dataParsing);
		dataParsing = true;
		XMLReader reader = new XMLReader();
		XMLNode root = reader.read(dataText).children[0] as XMLNode;
		if (checkVersion)
		{
			int version = root.GetAttributeAsInt("version", 0);
			XMLNode builtinRoot = reader.read(configuration.text).children[0] as XMLNode;
			int builtinVersion = builtinRoot.GetAttributeAsInt("version", 0);
			if (builtinVersion >= version)
			{
				if (builtinVersion > version)
				{
					UnityEngine.Debug.LogWarning("Configuration out of date!");
				}
				root = builtinRoot;
				UnityEngine.Debug.Log("Switching to builtin configuration");
			}
		}
		// Only clears dataParsing; dataLoaded is left for the level parser, which must run after
		// this.
		dataParsing = false;
	}

	protected void ParseLocalizationXML(string localeText, bool checkVersion)
	{
		XMLReader reader = new XMLReader();
		XMLNode root = reader.read(localeText).children[0] as XMLNode;
		if (checkVersion)
		{
			int version = root.GetAttributeAsInt("version", 0);
			XMLNode builtinRoot = reader.read(localization.text).children[0] as XMLNode;
			int builtinVersion = builtinRoot.GetAttributeAsInt("version", 0);
			if (builtinVersion >= version)
			{
				if (builtinVersion > version)
				{
					UnityEngine.Debug.LogWarning("Localization out of date!");
				}
				UnityEngine.Debug.Log("Switching to builtin localization");
				root = builtinRoot;
			}
		}
		// Each child is one language with an id attribute, and each entry's tag is a key with its
		// text as the value. Duplicate keys or language ids throw on Add.
		foreach (XMLNode child in root.children)
		{
			Dictionary<string, string> strings = new Dictionary<string, string>();
			foreach (XMLNode entry in child.children)
			{
				strings.Add(entry.tagName, entry.cdata);
			}
			stringsHash.Add(child.attributes["id"], strings);
		}
	}

	public PELBEDOR_Track.LevelSetup GetLevelSetup(string stageId)
	{
		if (levelsConfigHash.TryGetValue(stageId, out PELBEDOR_Track.LevelSetup value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// Unlike ChangeLanguage, this ignores ForcedLang. The indexer throws KeyNotFoundException for
	/// a language with no table.
	/// </summary>
	public void ForceChangeLanguage(string strLang)
	{
		CurrentLanguage = strLang;
		localeHash = stringsHash[CurrentLanguage];
	}

	public void ChangeLanguage(string strLang)
	{
		CurrentLanguage = strLang;
		localeHash = stringsHash[CurrentLanguage];
		if (ForcedLang != null)
		{
			CurrentLanguage = ForcedLang;
		}
	}

	/// <summary>
	/// Returns an empty string when either the language or the key is missing.
	/// </summary>
	public string GetLocaleStringWithLocale(string locale, string str)
	{
		Dictionary<string, string> strings = null;
		string localized = null;
		if (stringsHash.TryGetValue(locale, out strings) && strings.TryGetValue(str, out localized))
		{
			return localized;
		}
		return string.Empty;
	}

	public string GetLocaleString(string str)
	{
		string value = null;
		if (localeHash.TryGetValue(str, out value))
		{
			return value;
		}
		// A missing key comes back as itself with a suffix, so "PLAY" becomes "PLAY###".
		return str + "###";
	}

	/// <summary>
	/// Fetches levels.xml from the Export path, waits for the download and the end of the frame,
	/// then reruns all three parsers with the fetched level text.
	/// </summary>
	private IEnumerator LoadLevelConfig()
	{
		WWW stageData = new WWW(CoreUtils.GetFullPath("Export/levels.xml", true));
		yield return stageData;
		levelConfigText = stageData.text;
		yield return new WaitForEndOfFrame();
		StartParsing();
		dataLoaded = true;
	}

	/// <summary>
	/// Levels go last because their parser sets dataLoaded, which the configuration parser asserts
	/// is false.
	/// </summary>
	private void StartParsing()
	{
		ParseConfigXML(configuration.text, false);
		ParseLocalizationXML(localization.text, false);
		ParseLevelConfigXML(levelConfigText, false);
	}

	/// <summary>
	/// Data is parsed from the built-in assets before base.Awake runs, and DontDestroyOnLoad keeps
	/// the loaded tables alive across scene loads.
	/// </summary>
	private void Awake()
	{
		dataParsing = false;
		levelConfigText = levelConfig.text;
		StartParsing();
		dataLoaded = true;
		base.Awake();
		Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
	}
}
