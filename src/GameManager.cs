/*
 * Runs a play session as a singleton that persists across scene loads. It loads the stage scene
 * and binds the player, camera, track and sound objects found there. It then moves a GameState
 * through Intro, Race, Inversion, Finish or Death and back to Offgame. Cutscene and death
 * callbacks change the state and message the player and camera by method name. Update adds
 * distance score during Race, schedules turbulence after the inversion and counts levelEndTimer
 * down to the reward page. Quitting must come before loading, because LoadStage asserts Offgame;
 * coin-chain scoring, tuning statics and fire-and-forget pings also live here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DALTETEC.Core;

public class GameManager : Manager<GameManager> {
	/// <summary>
	/// Ping targets passed to TrackEvent by the language and button handlers below; their responses
	/// are never read.
	/// </summary>
	private const string track_en_version_only = "http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_en_version_only/184856@x01";
	private const string track_non_en = "http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_non_en/184856@x01";
	private const string track_click_en_flag = "http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_click_en_flag/184856@x01";
	private const string track_return_to_original_language = "http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_return_to_original_language/184856@x01";
	private const string track_cs_version_only = "http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_cs_version_only/184856@x01";
	private const string track_jp_version_only = "http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_jp_version_only/184856@x01";
	private const string track_in_version_only = "http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_in_version_only/184856@x01";
	private const string track_kr_version_only = "http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_kr_version_only/184856@x01";
	private const string track_moregames_button = "http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_moregames_button/184856@x01";
	private const string track_norronorlogo_button = "http://ads.example/RealMedia/ads/adstream_sx.ads/ads.example/pelbedor_norronorlogo_button/184856@x01";

	/// <summary>
	/// Loading lasts only until Start sets Offgame, and PELBEDORQuitGame asserts that it has been
	/// left.
	/// </summary>
	public enum GameState
	{
		Loading,
		Offgame,
		Intro,
		Race,
		Inversion,
		Finish,
		Death
	};
	
	/// <summary>
	/// None marks a run still in progress; LoadLevel resets to it, and Die or OnFinalCutscene set
	/// the outcome.
	/// </summary>
	public enum GameEndType
	{
		None = -1,
		Finish = 0,
		GameOver = 1
	};
	
	/// <summary>
	/// LoadLevel binds listeners to these by method name (StartGame, QuitGame), and the flag values
	/// are passed to them.
	/// </summary>
	public DALTETEC.Core.Signal onStartGame = DALTETEC.Core.Signal.Create<StartGameFlags>();
	public DALTETEC.Core.Signal onQuitGame = DALTETEC.Core.Signal.Create<QuitGameFlags>();
	
	protected GameState state = GameState.Loading; 
	protected GameEndType gameEndType = GameEndType.None;
	
	/// <summary>
	/// Score earned per unit of track distance travelled during Race; see Update.
	/// </summary>
	public static float trackScoreCoeff = 0.1f;
	/// <summary>
	/// Master-clock time at which GoToReward fires; any value of 0 or below, such as -1, means no
	/// countdown is running.
	/// </summary>
	protected float levelEndTimer = -1;
	/// <summary>
	/// Master-clock time of the next turbulence burst after the inversion; -1 turns the bursts off.
	/// </summary>
	protected float comingBackTurbolanceTimer = -1;
	
	/// <summary>
	/// Culling mask saved by DisableCamera; 0 means nothing is saved, so EnableCamera then does
	/// nothing.
	/// </summary>
	protected int prevCamCullingMask = 0;	
	
	protected bool levelEndFadeOutDone = false;
	
	protected float trackScore = 0f;	
	protected float prevTrackPos = 0f;	
	protected int diamondsCount = 0;
	
	/// <summary>
	/// Built once by CreateStages and shared by every instance because it is static.
	/// </summary>
	public static Dictionary<string, StageData> Stages = null;
	
	public static StageData CurrentStage = null;
	
	public static InputTypes InputType;
	/// <summary>
	/// Set on each load by LoadLevel: 3 when vehicle 4 is unlocked, otherwise 2.
	/// </summary>
	protected float boostTrackScoreMultiplier;
	
	public static int BonusCoinScore = 10;

	/// <summary>
	/// -1 means no chain is active; each bonus coin taken adds 1, so the first coin of a chain
	/// brings it to 0.
	/// </summary>
	private int coinChainValue = 0;
	[System.NonSerialized]
	public float lastChainBonusTrackPos = 0; 
	
	public static int unlockMediumValue = 20;
	public static int unlockHardValue = 36;
	
  	public static int unlockCar2Level = 2;
  	public static int unlockCar3Level = 7;
  	public static int unlockCar4Level = 12;

  	public static int levelTripsEasy = 5;
  	public static int levelTripsMedium = 6;
  	public static int levelTripsHard = 7;
	
	public static bool Invulnerability = false;
	
	public enum InputTypes
	{
		KEYS,
		TILT,
		UIBUTTONS
	}
	
	[System.Flags]
	public enum QuitGameFlags
	{
		None = 0,
		ToSaveMe = 1
	}
	
	[System.Flags]
	public enum StartGameFlags
	{
		None = 0,
		WithStartScene = 1,
		FromSaveMe = 2
	}
		
	[System.NonSerialized]
	public PELBEDOR_Player    player = null;
	[System.NonSerialized]
	public PELBEDOR_Camera    playerCamera = null;
	[System.NonSerialized]
	public TrackData     playerTrackData = null;
	[System.NonSerialized]
	public PELBEDOR_PlayerInputs playerInputs = null;
	[System.NonSerialized]
	public PELBEDOR_Track     track = null;
	[System.NonSerialized]
	public PELBEDOR_IngameSounds ingameSounds = null;
	[System.NonSerialized]
	public bool ComingBack = false;
	
	[System.NonSerialized]
	public UIFader uiFader = null;
	
	[System.NonSerialized]
	public bool ElectricWaveActive = false;
	
	[System.NonSerialized]
	public UIIngamePage  ingamePage;
	
	public static GameManager Instance
	{
		get
		{
			return Manager<GameManager>.Get();
		}
	}
	
	/// <summary>
	/// Maps power levels 0 to 8 to seconds, e.g. level 3 gives 12; any level outside 0 to 8 gives
	/// 0.
	/// </summary>
	public static float GetBonusDuration(int powerLevel)
	{
		float bonusDuration = 0f;
		switch(powerLevel)
		{
		case 0:
			bonusDuration = 5f;
			break;
		case 1:
			bonusDuration = 8f;
			break;
		case 2:
			bonusDuration = 10f;
			break;
		case 3:
			bonusDuration = 12f;
			break;
		case 4:
			bonusDuration = 15f;
			break;
		case 5:
			bonusDuration = 18f;
			break;
		case 6:
			bonusDuration = 20f;
			break;
		case 7:
			bonusDuration = 22f;
			break;
		case 8:
			bonusDuration = 25f;
			break;
		}
		
		return bonusDuration;
	}
	
	/// <summary>
	/// Levels 0 to 7 cost 3 times (level + 1), so level 4 costs 15; level 8 costs 50, and any other
	/// level costs 0.
	/// </summary>
	public static int GetUpgradeCost(int carId, int powerLevel)
	{
		int upgradeCost = 0;
		switch(powerLevel)
		{
		case 0:
			upgradeCost = 3;
			break;
		case 1:
			upgradeCost = 6;
			break;
		case 2:
			upgradeCost = 9;
			break;
		case 3:
			upgradeCost = 12;
			break;
		case 4:
			upgradeCost = 15;
			break;
		case 5:
			upgradeCost = 18;
			break;
		case 6:
			upgradeCost = 21;
			break;
		case 7:
			upgradeCost = 24;
			break;
		case 8:
			upgradeCost = 50;
			break;
		}
		
		return upgradeCost;
	}
	
	
	/// <summary>
	/// Giving WWW a one-byte body makes it send a POST; the coroutine only waits for completion and
	/// never reads the reply.
	/// </summary>
	IEnumerator TrackEvent(string evt) {
		byte[] bytes = new byte[1];
		WWW wwwEvent = new WWW(evt, bytes);

		Debug.Log("[ TRACKING ] : LAUNCH EVENT: " + evt);

		yield return wwwEvent;
	}
	
	/// <summary>
	/// cs, jp, in and kr each send their own ping, and en sends the English-only ping. Every other
	/// code, listed or not, sends the non-English ping.
	/// </summary>
	public void TrackLanguage(string embeddedLanguage) {
		if (embeddedLanguage == "cs") {
			StartCoroutine(TrackEvent(track_cs_version_only));
		} else if (embeddedLanguage == "jp") {
			StartCoroutine(TrackEvent(track_jp_version_only));
		} else if (embeddedLanguage == "in") {
			StartCoroutine(TrackEvent(track_in_version_only));
		} else if (embeddedLanguage == "kr") {
			StartCoroutine(TrackEvent(track_kr_version_only));
		} else if (embeddedLanguage != "en" && embeddedLanguage != "es" && embeddedLanguage != "it" && embeddedLanguage != "fr" && embeddedLanguage != "de" && embeddedLanguage != "ro"
			&& embeddedLanguage != "br" && embeddedLanguage != "tr" && embeddedLanguage != "pl" && embeddedLanguage != "pt" && embeddedLanguage != "ru" && embeddedLanguage != "hu" && embeddedLanguage != "se") {
			StartCoroutine(TrackEvent(track_non_en));
		} else if (embeddedLanguage == "es" || embeddedLanguage == "it" || embeddedLanguage == "fr" || embeddedLanguage == "de" || embeddedLanguage == "ro"
			|| embeddedLanguage == "br" || embeddedLanguage == "tr" || embeddedLanguage == "pl" || embeddedLanguage == "pt" || embeddedLanguage == "ru" || embeddedLanguage == "hu" || embeddedLanguage == "se") {
			StartCoroutine(TrackEvent(track_non_en));
		} else {
			StartCoroutine(TrackEvent(track_en_version_only));
		}
	}
	
	/// <summary>
	/// Only the first switch (count 1), to "en", and the second (count 2), back to a non-"en"
	/// language, send pings.
	/// </summary>
	private int languageChangeCount = 0;
	public void TrackLanguageChanged(string strLang) {
		languageChangeCount++;
		
		if (languageChangeCount == 1 && strLang.Equals("en")) {
			StartCoroutine(TrackEvent(track_click_en_flag));
		} else if (languageChangeCount == 2 && !strLang.Equals("en")) {
			StartCoroutine(TrackEvent(track_return_to_original_language));
		}
	}
	
	public void OnNorronorBtnClick() {
		StartCoroutine(TrackEvent(track_norronorlogo_button));
	}
	
	public void OnMoreGamesBtnClick() {
		StartCoroutine(TrackEvent(track_moregames_button));
	}
	
	public int DiamondsCount
	{
		get
		{
			return diamondsCount;
		}
		set
		{
			diamondsCount = value;
		}
	}
	
	public float TrackScore
	{
		get
		{
			return trackScore;
		}
		set
		{
			trackScore = value;
		}
	}
	
	/// <summary>
	/// Called from LoadLevel once the scene is bound; the gameplay camera stays hidden until
	/// OnEndIntroCutscene turns it back on. The tutorial popup appears on the first run only,
	/// because the flag is saved at once.
	/// </summary>
	private void StartIntroCutscene()
	{
		Debug.Log("*** ***** ******* StartIntroCutscene");
		
		ingameSounds.PlayGenericSound(PELBEDOR_IngameSounds.SoundType.Intro);
		
		state = GameState.Intro;
		player.SendMessage("OnIntro");
		playerCamera.gameObject.SetActive(false);

		if (!PELBEDOR_PersistentData.Instance.TutorialDone) {
			UIManager.Instance.PushPopup("TutorialHelpPopup");
			
			PELBEDOR_PersistentData.Instance.TutorialDone = true;
			PELBEDOR_PersistentData.Instance.Save();
		}
	}
	
	public void OnEndIntroCutscene()
	{
		Debug.Log("*** ***** ******* OnEndIntro");
		
		state = GameState.Race;
		playerCamera.gameObject.SetActive(true);
		player.SendMessage("OnEndIntro");
	}
	
	/// <summary>
	/// The inversion can happen at most once per run: after OnEndInversionCutscene sets ComingBack,
	/// later calls return early, and the state check ignores repeated calls during the cutscene.
	/// </summary>
	public void OnInversionCutscene()
	{
		Debug.Log("*** ***** ******* OnInversion");
		
		if (ComingBack) {
			return;
		}
		
		if (state != GameState.Inversion)
		{
			Instance.ingameSounds.FadeIngameMusic(0, 1);
			
			state = GameState.Inversion;
			player.SendMessage("OnInversion");
			playerCamera.gameObject.SetActive(false);
		}
	}
	
	public void OnEndInversionCutscene()
	{
		Debug.Log("*** ***** ******* OnEndInversion");
		
		// ComingBack reverses the direction in which missiles and electric waves travel, and it
		// stays set until LoadLevel clears it.
		ComingBack = true;
		state = GameState.Race;
		player.SendMessage("OnEndInversion");
		playerCamera.gameObject.SetActive(true);
		Instance.ingameSounds.FadeIngameMusic(1, 1);

		// Swaps trackLenght and distanceForDeletion, so each takes the other's place for the
		// return leg.
		float t = track.trackLenght;
		track.trackLenght = track.distanceForDeletion;
		track.distanceForDeletion = t;

		// An opening camera shake and a full blackout (coefficient 1) mark the turn; Update then
		// schedules further bursts from comingBackTurbolanceTimer.
		Instance.playerCamera.StartCamNoise(TimeManager.Instance.MasterSource.TotalTime, 0.8f, 1.50f, true);
		comingBackTurbolanceTimer = TimeManager.Instance.MasterSource.TotalTime;
		
		PELBEDOR_Blackout.BlackoutCoeff = 1;
		PELBEDOR_Blackout.Instance.StartBlackout(PELBEDOR_Blackout.BlackoutType.COMINGBACK);
		
		ingamePage.ShowDangerFlyer();
	}
	
	public void OnFinalCutscene()
	{
		Instance.ingameSounds.PlayJingle(true);
		Debug.Log("OnFinalCutscene");
		
		// The camera is hidden here; the run ends only after OnEndFinalCutscene starts the
		// countdown.
		state = GameState.Finish;
		gameEndType = GameEndType.Finish;
		player.SendMessage("OnFinish");
		playerCamera.gameObject.SetActive(false);
		
		// The completion flyer is shown only while the in-game page is active, because ingamePage
		// belongs to that page.
		if (Manager<UIManager>.Get().ActivePageName.Equals("IngamePage")) {
			ingamePage.ShowLevelCompletedFlyer(PELBEDOR_DataLoader.Instance.GetLocaleString("level_completed"));
		}
	}
	
	public void OnEndFinalCutscene()
	{
		// Two seconds later Update calls GoToReward, fading out during the last second.
		levelEndTimer = TimeManager.Instance.MasterSource.TotalTime + 2;
		levelEndFadeOutDone = false;
	}
	
	/// <summary>
	/// Called once by Update when levelEndTimer expires: it quits the run, switches to the empty
	/// scene and opens a reward page that gets filled.
	/// </summary>
	void GoToReward()
	{
		PELBEDORQuitGame();
		LoadEmptyScene();
		
		

		UIRewardPage.DontPlayAnim = false;
		UIRewardPage.HaveToFill = true;
		Manager<UIManager>.Get().GoToPage("RewardPage");
		uiFader.StartFadeIn(0.5f, 1);
	}
	
	public void RestartStage()
	{
		// Quitting first puts the state in Offgame, which LoadStage asserts.
		PELBEDORQuitGame();

		LoadStage();
	}
	
	public void ReturnToChoose()
	{
		PELBEDORQuitGame();
		state = GameState.Offgame;
		LoadEmptyScene();
		Manager<UIManager>.Get().GoToPage("ChoosePage");
	}
	

	/// <summary>
	/// Candidates are cars 0 to 3 that are unlocked and not being driven, and the previous car is
	/// dropped if another choice remains. Example: unlocked 0, 1 and 2, with current 1 and previous
	/// 0, gives [0, 2] and then [2], so 2 is returned. -1 means no other car is unlocked.
	/// </summary>
	public int GetJunctionVehicleId()
	{
		List<int> carsIdList = new List<int>();
		for(int i = 0; i < 4; i++)
		{
			if(PELBEDOR_PersistentData.Instance.IsCarUnlocked(i) && player.currentVehicleIdx != i)
				carsIdList.Add(i);
		}
		
		if (carsIdList.Count == 0) {
			return -1;
		} else {
			if (carsIdList.Count > 1) {
				carsIdList.Remove(player.prevVehicleIdx);
			}
			// The int overload of Random.Range excludes its upper bound, so every index it returns
			// is valid.
			return carsIdList[Random.Range(0, carsIdList.Count)];
		}
	}
	

	
	public void OnChangeCarOnJunction(int carId)
	{
		// No swap happens while vehicle index 4 is in use.
		if (player.currentVehicleIdx != 4) {
			player.SwapVehicle(carId, false);
		}
	}

	public GameState GetState()
	{
		return state;
	}

	public GameEndType GetGameEndType()
	{
		return gameEndType;
	}
	
	/// <summary>
	/// Death ends the run as GameOver and starts the same two-second countdown to the reward page
	/// as a finish does.
	/// </summary>
	public void Die()
	{
		ingameSounds.PlayGenericSound(PELBEDOR_IngameSounds.SoundType.ExplosionPlayer);
		Instance.ingameSounds.PlayJingle(false);
		
		state = GameState.Death;
		gameEndType = GameEndType.GameOver;
		levelEndTimer = TimeManager.Instance.MasterSource.TotalTime + 2;
		levelEndFadeOutDone = false;
		
		
		playerCamera.SendMessage("OnDeath");
		Instance.playerCamera.StartCamNoise(TimeManager.Instance.MasterSource.TotalTime, 0.8f, 1.65f, true);
		player.SendMessage("OnDeath");
	}
	
	/// <summary>
	/// Only valid from Offgame, so callers must run PELBEDORQuitGame first.
	/// </summary>
	public void LoadStage()
	{
		Asserts.Assert(GameState.Offgame == state);
		LoadStage(CurrentStage.SceneName);
	}

	public void PELBEDORQuitGame()
	{
		// A second call returns early without raising onQuitGame again.
		if (state == GameState.Offgame) 	return;
		Asserts.Assert(GameState.Loading != state && GameState.Offgame != state);
		
		onQuitGame.Invoke(QuitGameFlags.None);
		state = GameState.Offgame;
	}
	
	/// <summary>
	/// The state is left as Race; only the listeners see a quit flagged ToSaveMe followed by a
	/// start flagged FromSaveMe, with the ingame music restarted in between.
	/// </summary>
	public void SaveMe()
	{
		Asserts.Assert(GameState.Race == state);
		
		onQuitGame.Invoke(QuitGameFlags.ToSaveMe);
		
		if (ingameSounds != null)
			ingameSounds.PlayIngameMusic();
		
		onStartGame.Invoke(StartGameFlags.FromSaveMe);
	}

	public void LoadEmptyScene()
	{
		StartCoroutine(LoadEmptySceneCoroutine());
	}

	private IEnumerator LoadEmptySceneCoroutine()
	{
		// Polls each frame until the scene can be loaded, then waits for the async load to finish
		// before switching to offgame music.
		while (true != Application.CanStreamedLevelBeLoaded("empty_scene"))
		{
			yield return new WaitForEndOfFrame();
		}
		AsyncOperation asyncOp = Application.LoadLevelAsync("empty_scene");
		
		while (false == asyncOp.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		StartInterfaceSnd();
	}
	
	
	public void LoadStage(string name)
	{
		StartCoroutine(LoadLevel(CurrentStage.SceneName));
	}

	private IEnumerator LoadLevel(string name) {

		float startLoadingTime = Time.realtimeSinceStartup;
		
		// Per-run state is reset before the scene loads, so score, diamonds, the coin chain,
		// ComingBack and both timers start fresh.
		levelEndTimer = -1;
		trackScore = 0;
		prevTrackPos = 0;
		diamondsCount = 0;
		boostTrackScoreMultiplier = PELBEDOR_PersistentData.Instance.IsCarUnlocked(4)?3:2;
		
		
		gameEndType = GameEndType.None;
		
		coinChainValue = -1;
		ComingBack = false;
		ElectricWaveActive = false;
		
		comingBackTurbolanceTimer = -1;
		
		Manager<UIManager>.Get().GoToPage("LoadingPage");
		
		while (true != Application.CanStreamedLevelBeLoaded(name))
		{
			yield return new WaitForEndOfFrame();
		}
		AsyncOperation asyncOp = Application.LoadLevelAsync(name);
		
		UILoadingPage uiLoading = GameObject.Find("LoadingPage").GetComponent<UILoadingPage>();
		while (false == asyncOp.isDone)
		{
			// progress runs from 0 to 1, so 0.456 is shown as 46 percent.
			float streamPerc = asyncOp.progress * 100f;
			int perc = Mathf.RoundToInt(streamPerc);
			
			uiLoading.SetLoadingPerc(perc);
			yield return new WaitForEndOfFrame();		
		}
		// The new scene must contain objects tagged Player, MainCamera, Track and IngameSounds, or
		// these lookups fail.
		player    		 = GameObject.FindGameObjectWithTag("Player").GetComponent<PELBEDOR_Player>();
		playerCamera     = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PELBEDOR_Camera>();
		playerTrackData  = player.gameObject.GetComponent<TrackData>();
		playerInputs     = player.gameObject.GetComponent<PELBEDOR_PlayerInputs>();
		track     		 = GameObject.FindGameObjectWithTag("Track").GetComponent<PELBEDOR_Track>();
		ingameSounds     = GameObject.FindGameObjectWithTag("IngameSounds").GetComponent<PELBEDOR_IngameSounds>();
		yield return new WaitForEndOfFrame();		


		gameObject.SendMessage("OnStartGame", SendMessageOptions.DontRequireReceiver);
		
		// Targets are cleared before binding, so each load wires the signals only to the objects
		// of the newly loaded scene.
		onStartGame.RemoveAllTargets();
		onStartGame.AddTarget(player.gameObject, "StartGame");
		onStartGame.AddTarget(playerCamera.gameObject, "StartGame");
		onStartGame.AddTarget(track.gameObject, "StartGame");
		
		onQuitGame.RemoveAllTargets();
		onQuitGame.AddTarget(track.gameObject, "QuitGame");
		onQuitGame.AddTarget(player.gameObject, "QuitGame");
		
		// The listeners are bound by this point, so this start reaches the player, camera and
		// track.
		onStartGame.Invoke(StartGameFlags.None);

		Manager<UIRoot>.Get().gameObject.GetComponent<PELBEDOR_InterfaceSounds>().StopOffgameMusic();
		ingameSounds.PlayIngameMusic();

		RenderSettings.fog = true;
		RenderSettings.fogDensity = 0.0125f;
		RenderSettings.fogColor = Color.black;
		RenderSettings.fogEndDistance = 3000;


		// The intro starts before the page switch; ingamePage is cached afterwards for the flyers
		// shown later in the run.
		StartIntroCutscene();
		
		Manager<UIManager>.Get().GoToPage("IngamePage");
		ingamePage = Manager<UIManager>.Get().ActivePage.gameObject.GetComponent<UIIngamePage>();
		uiFader.StartFadeIn(1.5f, 1);
	}
	
	
	public void DisableCamera(StartGameFlags flags = 0)
	{
		// A zero culling mask makes the camera render nothing; the nonzero check stops a second
		// call from overwriting the saved mask with 0.
		if (null != playerCamera && playerCamera.camera.cullingMask != 0)
		{
			prevCamCullingMask = playerCamera.camera.cullingMask;
			playerCamera.camera.cullingMask = 0;
		}
	}
	
	public void EnableCamera()
	{
		// Restores only a mask that DisableCamera saved, then clears it so that a repeated call
		// does nothing.
		if (null != playerCamera && prevCamCullingMask != 0 )
		{
			playerCamera.camera.cullingMask = prevCamCullingMask;
			prevCamCullingMask = 0;
		}
	}
	
	public void NotifyBonusCoinMissed()
	{
		// The chain-lost flyer appears only if at least one coin was taken since the last reset,
		// that is, when the chain is 0 or more.
		if (coinChainValue >= 0) {
			ingamePage.ShowChainLostFlyer(PELBEDOR_DataLoader.Instance.GetLocaleString("ingame_chain_lost"));
		}
		
		coinChainValue = -1;
	}
	
	public void NotifyBonusCoinTaken(float trackPos)
	{
		lastChainBonusTrackPos = trackPos;
		coinChainValue++;
	}
	
	/// <summary>
	/// Returns the base score plus the chain value: a chain of 2 gives 12 with BonusCoinScore 10,
	/// and no active chain (-1) gives 9.
	/// </summary>
	public int GetBonusCoinScore()
	{
		return BonusCoinScore + coinChainValue;
	}
	
	void StartInterfaceSnd() {
		PELBEDOR_InterfaceSounds uiSnd = Manager<UIRoot>.Get().gameObject.GetComponent<PELBEDOR_InterfaceSounds>();
		
		// Offgame music starts, after any ingame music is stopped, unless the offgame clip is
		// already playing.
		if (SoundsManager.Instance.musicClip != uiSnd.offgameMusic) {
			if (ingameSounds != null) {
				ingameSounds.StopIngameMusic();
			}
			
			uiSnd.PlayOffgameMusic();
		}
	}
	
	private void CreateStages()
	{
		// Stages is static, so this early return keeps a second GameManager from rebuilding it;
		// the single stage maps STAGE1 to the scene "level" and becomes the current stage.
		if (null != Stages) return;
		
		Stages = new Dictionary<string, StageData>();
		StageData stage1 = new StageData();
		stage1.StageIndex = 1;
		stage1.SceneName  = "level";
		
		Stages.Add("STAGE1", stage1);
	
	    CurrentStage = Stages["STAGE1"];
	}
	
	void Awake()
	{
		// Kept across scene loads, because LoadLevel and LoadEmptyScene replace the scene this
		// object would otherwise belong to.
		DontDestroyOnLoad( gameObject );
		
		base.Awake();
		
		CreateStages();
	}
	
	/// <summary>
	/// Pausing affects only the in-game page. If the front popup already pauses the game, no pause
	/// popup is added; otherwise an existing pause popup is brought to the front or a new one is
	/// pushed.
	/// </summary>
	void OnPause() {
		UIManager uiManager = Manager<UIManager>.Get();
		if (uiManager == null || uiManager.ActivePageName == null) return;
		if (uiManager.ActivePageName != "IngamePage") return;
		
		uiManager.ActivePage.gameObject.GetComponent<UIIngamePage>().OnPause();
		
		if (uiManager.FrontPopup != null && uiManager.FrontPopup.pausesGame) {
			return;
		}
		
		if (!uiManager.BringPopupToFront("PausePopup")) {
			uiManager.PushPopup("PausePopup");
		}
	}
	
	void OnResume() {
		UIManager uiManager = Manager<UIManager>.Get();
		if (uiManager == null || uiManager.ActivePageName == null) return;
		if (uiManager.ActivePageName != "IngamePage") return;
		
		uiManager.ActivePage.gameObject.GetComponent<UIIngamePage>().OnResume();
	}
	
	void Start()
	{
		Shader.WarmupAllShaders ();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		state = GameState.Offgame;
		gameEndType = GameEndType.None;
		Manager<UIRoot>.Get().gameObject.GetComponent<PELBEDOR_InterfaceSounds>().PlayOffgameMusic();
		uiFader = Manager<UIRoot>.Get().gameObject.GetComponentInChildren<UIFader>();
		
		// Pause and resume handlers are registered by method name, so renaming OnPause or OnResume
		// breaks them.
		TimeManager.Instance.onGamePaused.AddTarget(gameObject, "OnPause");
		TimeManager.Instance.onGameResumed.AddTarget(gameObject, "OnResume");
	}
	
	void Update()
	{
		
		// P opens the pause popup only on the in-game page while the master clock is running,
		// reusing the popup if it is already stacked.
		if (Input.GetKeyDown(KeyCode.P))
		{
			UIManager uiManager = Manager<UIManager>.Get();
			if (uiManager.ActivePageName.Equals("IngamePage") && !TimeManager.Instance.MasterSource.IsPaused)
			{
				if (uiManager.IsPopupInStack("PausePopup")) {
					if ("PausePopup" != uiManager.FrontPopup.name) {
						uiManager.BringPopupToFront("PausePopup");
					}
				} else {
					uiManager.PushPopup("PausePopup");
				}
			}
			
		}
		
		if (state == GameState.Race) {
			// Distance since the last frame earns trackScoreCoeff points per unit, and boosting
			// multiplies it. Moving 50 units with the default 0.1 adds 5, or 10 with a multiplier
			// of 2; Abs makes a drop in position score the same as a rise.
			float delta = Mathf.Abs(playerTrackData.TrackPosition - prevTrackPos) * trackScoreCoeff;
			
			if (playerInputs.Boosting) {
				delta *= boostTrackScoreMultiplier;
			}
			
			trackScore += delta;
			prevTrackPos = playerTrackData.TrackPosition;

			if (comingBackTurbolanceTimer > 0) {
				// Bursts happen only past position 200 and once any blackout has ended. Their
				// strength scales with position over trackInfoLenght: 600 of 1200 gives
				// coefficient 0.5 and noise 0.775, and the next burst is set 0.5 to 2.5 seconds
				// later.
				if (!PELBEDOR_Blackout.Instance.IsOn() && playerTrackData.TrackPosition > 200) {
					if (TimeManager.Instance.MasterSource.TotalTime - comingBackTurbolanceTimer > 0) {
						PELBEDOR_Blackout.BlackoutCoeff = playerTrackData.TrackPosition / track.trackInfoLenght;
						PELBEDOR_Blackout.Instance.StartBlackout(PELBEDOR_Blackout.BlackoutType.COMINGBACK);
	
						playerCamera.StartCamNoise(TimeManager.Instance.MasterSource.TotalTime, 1, 1.55f * (playerTrackData.TrackPosition / track.trackInfoLenght), true);
	
						comingBackTurbolanceTimer = TimeManager.Instance.MasterSource.TotalTime + 0.5f + UnityEngine.Random.Range(0f, 2f);
					}
				}
			}
		}
		
		// The fade-out starts once one second or less remains and lasts for the time left; the
		// timer is set to -1 after firing, so GoToReward runs once.
		if (levelEndTimer > 0) {
			if (TimeManager.Instance.MasterSource.TotalTime > levelEndTimer) {
				GoToReward();
				levelEndTimer = -1;
			}
			
			if (!levelEndFadeOutDone && levelEndTimer - TimeManager.Instance.MasterSource.TotalTime <= 1) {
				uiFader.StartFadeOut(levelEndTimer - TimeManager.Instance.MasterSource.TotalTime, 0);
				levelEndFadeOutDone = true;
			}
		}
	}
	
		
	/// <summary>
	/// Writes the pending encrypted preferences before the application exits.
	/// </summary>
	void OnApplicationQuit() {
		EncryptedPlayerPrefs.Save();
	}
}
