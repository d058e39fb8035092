/*
 * Holds the player's saved progress in one lazily created instance backed by EncryptedPlayerPrefs:
 * score, diamonds, difficulty, car and level unlocks, per-level tank and best-score arrays, and
 * completion and tutorial flags. Init sizes the arrays from carsCount and levelsCount and then
 * calls Load, which copies the stored keys into the fields. Each setter writes its field and its
 * key at once, while Save rewrites all keys from the fields. Some getters read the stored key
 * again and others return the field, so the two must agree. Reset and the cheat methods rebuild
 * state and then call Save.
 */
using UnityEngine;
using DALTETEC.Core;
using DALTETEC.Math;

public class PELBEDOR_PersistentData
{
   protected static PELBEDOR_PersistentData instance;
	
	/// <summary>
	/// Array lengths are fixed from these counts when Init runs, but Load and Save loop over the
	/// current counts, so the counts must not grow after that.
	/// </summary>
	public static int carsCount = 5;
	public static int levelsCount = 18;

	public static PELBEDOR_PersistentData Instance{
		get{
			// The instance is created and loaded on first access; later accesses return the same
			// object.
			if(instance == null){
				instance = new PELBEDOR_PersistentData();
				instance.Init();
			}
			
			return instance;
		}
	}

	/// <summary>
	/// Cached copies of stored values. Each key is the field name, with the index appended for
	/// array entries, for example "levelsTank3" for levelsTank[3].
	/// </summary>
	protected int currentLevel;
	protected int levelToPlay;
	protected int totalScore;
	protected bool[] carUnlocked;
	protected int[] carLevel;
	protected bool[] levelsUnlocked;
	protected int[] levelsTank;
	protected int[] levelsBestScore;
	protected bool easyUnlocked;
	protected bool mediumUnlocked;
	protected bool hardUnlocked;
	protected bool extractionCompleted;
	protected bool boostAnimDone;
	protected bool gameCompleted;
	protected bool invitedToReset;
	protected int diamonds;
	protected int difficulty;
	protected bool introShowed;

	protected bool tutorialDone;
	protected bool tutorialCar1Done;
	protected bool tutorialCar2Done;
	protected bool tutorialCar3Done;
	protected bool tutorialCar4Done;
	protected bool tutorialCoinsDone;

	private void Init ()
	{
		// The arrays must exist before Load, which indexes into them.
		carUnlocked = new bool[carsCount];
		carLevel = new int[carsCount];

		levelsTank = new int[levelsCount];
		levelsUnlocked = new bool[levelsCount];
		levelsBestScore = new int[levelsCount];
		introShowed = false;
		// Load runs inside the first Instance access, before any caller can use the object.
		Load();
	}
	
	public void CheatPreExtractionCompleted(){
		// Levels are grouped as 0–5, 6–11 and 12–17; each group gets its tier's trip count from
		// GameManager and is unlocked.
		for(int i = 0; i < 6; i++){
			SetLevelTank(i, GameManager.levelTripsEasy);
			SetLevelsUnlocked(i, true);
		}
		for(int i = 6; i < 12; i++){
			SetLevelTank(i, GameManager.levelTripsMedium);
			SetLevelsUnlocked(i, true);
		}
		for(int i = 12; i < 18; i++){
			SetLevelTank(i, GameManager.levelTripsHard);
			SetLevelsUnlocked(i, true);				
		}
		// Level 17 is left one short of the hard count.
		SetLevelTank(17, GameManager.levelTripsHard - 1);
		// These fields are set directly without writing keys, so the Save at the end is what
		// persists them; easyUnlocked keeps its loaded value.
		mediumUnlocked = true;
		hardUnlocked = true;
		extractionCompleted = false;
		gameCompleted = false;
		boostAnimDone = false;
		
		// Save also writes every other cached field, overwriting those keys with the in-memory
		// values.
		Save();
	}
	
	public void CheatPreGameCompleted(){

		for(int i = 0; i < 6; i++){
			SetLevelTank(i, GameManager.levelTripsEasy);
			SetLevelsUnlocked(i, true);
		}
		for(int i = 6; i < 12; i++){
			SetLevelTank(i, GameManager.levelTripsMedium);
			SetLevelsUnlocked(i, true);
		}
		for(int i = 12; i < 18; i++){
			SetLevelTank(i, GameManager.levelTripsHard);
			SetLevelsUnlocked(i, true);				
		}
		SetLevelTank(17, GameManager.levelTripsHard - 1);
		mediumUnlocked = true;
		hardUnlocked = true;
		// Same setup as CheatPreExtractionCompleted, except that extractionCompleted is true and
		// boostAnimDone keeps its loaded value.
		extractionCompleted = true;
		gameCompleted = false;
		
		Save();
	}
	
	public void CheatUnlockCars(){

		UnityEngine.Debug.Log("CheatUnlockCars");
		// Unlocks cars 1 to 3; Load always unlocks car 0, and car 4 has its own cheat.
		SetCarUnlocked(1, true);
		SetCarUnlocked(2, true);
		SetCarUnlocked(3, true);
		Save();
	}
	
	public void CheatUnlockBlackCar(){
		
		UnityEngine.Debug.Log("CheatUnlockBlackCar");
		SetCarUnlocked(4, true);
		Save();
	}
	
	public void Reset(){
		// These scalars must be zeroed before Load. After DeleteAll, Load falls back to each
		// field's current value for these keys, so without this step they would survive the reset.
		currentLevel = 0;
		levelToPlay = 0;
		totalScore = 0;
		diamonds = 0;
		difficulty = 0;
		
		easyUnlocked = false;
		mediumUnlocked = false;
		hardUnlocked = false;
		extractionCompleted = false;
		boostAnimDone = false;
		gameCompleted = false;
		invitedToReset = false;
		
		// With every key deleted, Load resets the arrays and tutorial flags to their defaults,
		// still unlocking level 0 and car 0, and Save writes that state back.
		EncryptedPlayerPrefs.DeleteAll();
		Load();
		Save();
	}
	
	public bool TutorialDone{
		get{
			return tutorialDone;
		}
		set{
			// Bool flags are stored as 1 or 0 and read back as true only when the stored value is
			// 1.
			tutorialDone = value;
			EncryptedPlayerPrefs.SetInt("tutorialDone",tutorialDone ? 1 : 0);
		}
	}

	public bool TutorialCar1Done{
		get{
			return tutorialCar1Done;
		}
		set{
			tutorialCar1Done = value;
			EncryptedPlayerPrefs.SetInt("tutorialCar1Done",tutorialCar1Done ? 1 : 0);
		}
	}
	
	public bool TutorialCar2Done{
		get{
			return tutorialCar2Done;
		}
		set{
			tutorialCar2Done = value;
			EncryptedPlayerPrefs.SetInt("tutorialCar2Done",tutorialCar2Done ? 1 : 0);
		}
	}
	
	public bool TutorialCar3Done{
		get{
			return tutorialCar3Done;
		}
		set{
			tutorialCar3Done = value;
			EncryptedPlayerPrefs.SetInt("tutorialCar3Done",tutorialCar3Done ? 1 : 0);
		}
	}
	
	public bool TutorialCar4Done{
		get{
			return tutorialCar4Done;
		}
		set{
			tutorialCar4Done = value;
			EncryptedPlayerPrefs.SetInt("tutorialCar4Done",tutorialCar4Done ? 1 : 0);
		}
	}
	
	public bool TutorialCoinsDone{
		get{
			return tutorialCoinsDone;
		}
		set{
			tutorialCoinsDone = value;
			EncryptedPlayerPrefs.SetInt("tutorialCoinsDone",tutorialCoinsDone ? 1 : 0);		
		}
	}

	public bool IntroShowed
	{
		get{
			return introShowed;
		}
		set{
			introShowed = value;
			EncryptedPlayerPrefs.SetInt("introShowed",introShowed ? 1 : 0);		
		}
	}
	
	public int GetDifficulty(){
		// Reads storage rather than the difficulty field, returning 0 when the key is missing.
		return EncryptedPlayerPrefs.GetInt("difficulty", 0);
	}
	
	public void SetDifficulty(int value){
		// Writes both the field and the key, although GetDifficulty reads only the key.
		difficulty = value;
		EncryptedPlayerPrefs.SetInt("difficulty", value);
	}
	
	public int GetLevelsTankTotal(){
		// Sums the stored tank values of levels 0 to levelsCount-1; a missing key counts as 0.
		int total = 0;
		for(int i=0; i < levelsCount; i++){
			total += GetLevelTank(i);
		}
		return total;
	}

	public int GetLevelTank(int idx){
		return EncryptedPlayerPrefs.GetInt("levelsTank" + idx, 0);
	}

	public void SetLevelTank(int idx, int value){
		// An index outside the array throws before anything is written.
		levelsTank[idx] = value;
		EncryptedPlayerPrefs.SetInt("levelsTank" + idx, value);
	}

	public int GetTotalScore(){
		// The default is the cached field, so a missing key returns the last value set or loaded.
		return EncryptedPlayerPrefs.GetInt("totalScore", totalScore);
	}

	public void SetTotalScore(int score){
		totalScore = score;
		EncryptedPlayerPrefs.SetInt("totalScore", totalScore);
	}

	public int GetDiamonds(){
		return EncryptedPlayerPrefs.GetInt("diamonds", diamonds);
	}

	public void SetDiamonds(int value){
		diamonds = value;
		EncryptedPlayerPrefs.SetInt("diamonds", diamonds);
	}
	
	public int GetCurrentLevel(){
		return EncryptedPlayerPrefs.GetInt("currentLevel", currentLevel);
	}

	public void SetCurrentLevel(int level){
		currentLevel = level;
		EncryptedPlayerPrefs.SetInt("currentLevel", currentLevel);
	}

	public int GetLevelToPlay(){
		return EncryptedPlayerPrefs.GetInt("levelToPlay", levelToPlay);
	}

	public void SetLevelToPlay(int level){
		levelToPlay = level;
		EncryptedPlayerPrefs.SetInt("levelToPlay", levelToPlay);
	}

	public int GetCarLevel(int carIdx){
		return EncryptedPlayerPrefs.GetInt("carLevel" + carIdx, 0);
	}
	
	public void SetCarLevel(int carIdx, int value){
		carLevel[carIdx] = value;
		EncryptedPlayerPrefs.SetInt("carLevel" + carIdx, value);
	}
	
	public bool EasyUnlocked
	{
		get{
			return easyUnlocked;
		}
		set{
			easyUnlocked = value ;
			EncryptedPlayerPrefs.SetInt("easyUnlocked",easyUnlocked ? 1 : 0);
		}
	}
	
	public bool MediumUnlocked
	{
		get{
			return mediumUnlocked;
		}
		set{
			mediumUnlocked = value ;
			EncryptedPlayerPrefs.SetInt("mediumUnlocked",mediumUnlocked ? 1 : 0);
		}
	}
	
	public bool HardUnlocked
	{
		get{
			return hardUnlocked;
		}
		set{
			hardUnlocked = value ;
			EncryptedPlayerPrefs.SetInt("hardUnlocked",hardUnlocked ? 1 : 0);
		}
	}
	
	public bool IsLevelUnlocked(int idx){
		// Reads the cached array, not storage.
		return levelsUnlocked[idx];
	}

	public void SetLevelsUnlocked(int idx, bool value){
		levelsUnlocked[idx] = value;
		EncryptedPlayerPrefs.SetInt("levelsUnlocked" + idx, value ? 1 : 0);
	}

	public int GetLevelBestScore(int idx){
		return levelsBestScore[idx];
	}
	
	public void SetLevelBestScore(int idx, int value){
		// No comparison with the existing best is made here; the new value simply replaces it.
		levelsBestScore[idx] = value;
		EncryptedPlayerPrefs.SetInt("levelsBestScore" + idx, value);
	}
	
	public int GetOverallScore(){
		int total = 0;
		for(int i=0; i < levelsCount; i++){
			// Sums cached best scores, unlike GetLevelsTankTotal, which reads storage; for
			// example, best scores of 100, 0 and 250 with zeros elsewhere give 350.
			total += levelsBestScore[i];
		}
		return total;
	}

	public bool IsCarUnlocked(int idx){
		return carUnlocked[idx];
	}
	
	public void SetCarUnlocked(int idx, bool value){
		carUnlocked[idx] = value;
		EncryptedPlayerPrefs.SetInt("carUnlocked" + idx, value ? 1 : 0);
	}
	
	public bool IsExtractionCompleted(){
		// Reads the key directly and returns false when it is missing or holds anything other than
		// 1.
		return EncryptedPlayerPrefs.GetInt("extractionCompleted", 0) == 1;
	}
	
	public void SetExtractionCompleted(bool value){
		extractionCompleted = value;
		EncryptedPlayerPrefs.SetInt("extractionCompleted", extractionCompleted ? 1 : 0);
		
		// Marking extraction complete zeroes every level's tank, in both field and key; setting it
		// to false leaves the tanks untouched.
		if(extractionCompleted){
			for(int i=0; i < levelsCount; i++){
				SetLevelTank(i, 0);
			}
		}
	}
	
	public bool IsGameCompleted(){
		return EncryptedPlayerPrefs.GetInt("gameCompleted", 0) == 1;
	}
	
	public void SetGameCompleted(bool value){
		gameCompleted = value;
		EncryptedPlayerPrefs.SetInt("gameCompleted", gameCompleted ? 1 : 0);
		
	}
	
	public bool IsBoostAnimDone(){
		return EncryptedPlayerPrefs.GetInt("boostAnimDone", 0) == 1;
	}
	
	public void SetBoostAnimDone(bool value){
		boostAnimDone = value;
		EncryptedPlayerPrefs.SetInt("boostAnimDone", boostAnimDone ? 1 : 0);
		
	}
	
	public bool InvitedToReset(){
		return EncryptedPlayerPrefs.GetInt("invitedToReset", 0) == 1;
	}
	
	public void SetInvitedToReset(bool value){
		invitedToReset = value;
		EncryptedPlayerPrefs.SetInt("invitedToReset", invitedToReset ? 1 : 0);
		
	}

	public void Load(){
		currentLevel = EncryptedPlayerPrefs.GetInt("currentLevel", currentLevel);
		levelToPlay = EncryptedPlayerPrefs.GetInt("levelToPlay", levelToPlay);
		totalScore = EncryptedPlayerPrefs.GetInt("totalScore", totalScore);
		diamonds = EncryptedPlayerPrefs.GetInt("diamonds", diamonds);
		difficulty = EncryptedPlayerPrefs.GetInt("difficulty", difficulty);

		for(int i = 0; i < carsCount; i++){
			// Missing keys load as 0 or false.
			carUnlocked[i] = EncryptedPlayerPrefs.GetInt("carUnlocked" + i, 0) == 1;
			carLevel[i] = EncryptedPlayerPrefs.GetInt("carLevel" + i, 0);
		}
		// Car 0 is forced unlocked regardless of storage, so at least one car is always available.
		carUnlocked[0] = true;
		
		for(int i = 0; i < levelsCount; i++){
			levelsTank[i] = EncryptedPlayerPrefs.GetInt("levelsTank" + i, 0);
			levelsUnlocked[i] = EncryptedPlayerPrefs.GetInt("levelsUnlocked" + i, 0) == 1;;
			levelsBestScore[i] = EncryptedPlayerPrefs.GetInt("levelsBestScore" + i, 0);
		}
		// Likewise, level 0 is always unlocked.
		levelsUnlocked[0] = true;
		
		easyUnlocked = EncryptedPlayerPrefs.GetInt("easyUnlocked", 0) == 1;
		mediumUnlocked = EncryptedPlayerPrefs.GetInt("mediumUnlocked", 0) == 1;
		hardUnlocked = EncryptedPlayerPrefs.GetInt("hardUnlocked", 0) == 1;
		extractionCompleted = EncryptedPlayerPrefs.GetInt("extractionCompleted", 0) == 1;
		boostAnimDone = EncryptedPlayerPrefs.GetInt("boostAnimDone", 0) == 1;
		gameCompleted = EncryptedPlayerPrefs.GetInt("gameCompleted", 0) == 1;
		invitedToReset = EncryptedPlayerPrefs.GetInt("invitedToReset", 0) == 1;
		
		introShowed = EncryptedPlayerPrefs.GetInt("introShowed", 0) == 1;
		tutorialDone = EncryptedPlayerPrefs.GetInt("tutorialDone", 0) == 1;
		tutorialCar1Done = EncryptedPlayerPrefs.GetInt("tutorialCar1Done", 0) == 1;
		tutorialCar2Done = EncryptedPlayerPrefs.GetInt("tutorialCar2Done", 0) == 1;
		tutorialCar3Done = EncryptedPlayerPrefs.GetInt("tutorialCar3Done", 0) == 1;
		tutorialCar4Done = EncryptedPlayerPrefs.GetInt("tutorialCar4Done", 0) == 1;
		tutorialCoinsDone = EncryptedPlayerPrefs.GetInt("tutorialCoinsDone", 0) == 1;

	}
	
	public void Save(){
		// Writes all the keys Load reads, taken from the cached fields, so fields set directly, as
		// in the cheats, reach storage only here.
		EncryptedPlayerPrefs.SetInt("currentLevel", currentLevel);
		EncryptedPlayerPrefs.SetInt("levelToPlay", levelToPlay);
		EncryptedPlayerPrefs.SetInt("totalScore", totalScore);
		EncryptedPlayerPrefs.SetInt("diamonds", diamonds);
		EncryptedPlayerPrefs.SetInt("difficulty", difficulty);
		
		for(int i = 0; i < carsCount; i++){
			EncryptedPlayerPrefs.SetInt("carUnlocked" + i, carUnlocked[i] ? 1 : 0);
			EncryptedPlayerPrefs.SetInt("carLevel" + i, carLevel[i]);
		}
		
		for(int i = 0; i < levelsCount; i++){
			EncryptedPlayerPrefs.SetInt("levelsTank" + i, levelsTank[i]);
			EncryptedPlayerPrefs.SetInt("levelsUnlocked" + i, levelsUnlocked[i] ? 1 : 0);
			EncryptedPlayerPrefs.SetInt("levelsBestScore" + i, levelsBestScore[i]);
		}
		
		EncryptedPlayerPrefs.SetInt("easyUnlocked", easyUnlocked ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("mediumUnlocked", mediumUnlocked ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("hardUnlocked", hardUnlocked ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("extractionCompleted", extractionCompleted ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("boostAnimDone", boostAnimDone ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("gameCompleted", gameCompleted ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("invitedToReset", invitedToReset ? 1 : 0);
		
		EncryptedPlayerPrefs.SetInt("introShowed", introShowed ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("tutorialDone", tutorialDone ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("tutorialCar1Done", tutorialCar1Done ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("tutorialCar2Done", tutorialCar2Done ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("tutorialCar3Done", tutorialCar3Done ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("tutorialCar4Done", tutorialCar4Done ? 1 : 0);
		EncryptedPlayerPrefs.SetInt("tutorialCoinsDone", tutorialCoinsDone ? 1 : 0);

	}

}
