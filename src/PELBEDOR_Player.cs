/*
 * Drives the player's vehicle through a run. Lifecycle messages (StartGame, StartRunning, OnIntro,
 * OnInversion, OnFinish, EndRunning, OnDeath, QuitGame) set flags that Update polls, and Update
 * reports the end of each cutscene to GameManager once its clip's normalized time reaches 1. A
 * special power picked up through OnBonusSpecial sets a deadline on the master time source. Update
 * then shows the time left on the boost bar and calls ResetSpecialPowers once the deadline passes.
 * Magnets are tracked as one bit per bonus type, and obstacle collisions are forwarded by
 * SendMessage so other components on the object also receive them.
 */
using UnityEngine;
using DALTETEC.Neverending;
using PELBEDOR;

public class PELBEDOR_Player : NeverendingPlayer<PELBEDOR_World, PELBEDOR_Env, PELBEDOR_BlockData, PELBEDOR_BranchData, PELBEDOR_Objects> {
    /// <summary>
    /// NONE is -1, so MAGNET, SHIELD, MISSILE and EMP get the values 0 to 3. These values are not
    /// car indices; the two mapping methods below convert between powers and cars.
    /// </summary>
    public enum VehicleSpecialPower {
        NONE = -1,
        MAGNET,
        SHIELD,
        MISSILE,
        EMP
    }

    /// <summary>
    /// Index of the vehicle currently shown; SwapVehicle copies the old value into prevVehicleIdx
    /// before changing it.
    /// </summary>
    public int currentVehicleIdx;
    public int prevVehicleIdx;
    public VehicleSpecialPower currentPower;

    public GameObject deathHitFxPrefab;
    /// <summary>
    /// Set by StartShield and StopShield, and read by OnObstacleHit to decide whether a hit kills
    /// the player.
    /// </summary>
    [System.NonSerialized]
    public bool HasShield;

    public AudioClip engine_loop;

    public GameObject goodInversionFx;
    public GameObject badInversionFx;

    /// <summary>
    /// intro, inversioning and finish tell Update which cutscene clip to poll. charging makes
    /// OnStartCharging fire only once during an inversion.
    /// </summary>
    private bool inversioning;
    private bool intro, finish;
    private bool charging;
    private Animation anim;

    private GameObject camAnimGo;
    private GameObject camAnimInversionGo;

    PELBEDOR_PlayerPhysics playerPhysics;
    PELBEDOR_PlayerGfx playerGfx;

    protected Vector3 startPos;
    protected Quaternion startRot;
    protected bool isRunning = false;
    protected bool obstacleHit = false;
    protected float obstacleHitTimeAcc = 0f;
    protected float runningStartTime = -1;
    protected float runningStartTimeGame = -1;
    protected float obstacleHitTime = -1;
    /// <summary>
    /// Absolute deadline in master-time seconds for the active special power; -1 means no power is
    /// timing out, and Update tests for a value above zero.
    /// </summary>
    protected float bonusSpecialTimer = -1f;
    protected float bonusSpecialDuration = -1f;

    protected int bonusCoinCount = 0;
    /// <summary>
    /// One bit per bonus type, at position (int)type.
    /// </summary>
    protected int magnetBonusMask = 0;
    protected float obstacleHitCollEnterTime = 0f;
    protected Collider obstacleHitColl;
    protected Vector3 obstacleHitPoint;
    protected Vector3 lastObstacleHitPoint;
    protected float startTrackPos = 0f;
    /// <summary>
    /// Whether the coin magnet was already on before a magnet boost, so that ending the boost does
    /// not switch off a coin magnet that was active on its own.
    /// </summary>
    protected bool wasCoinsMagnetActive;

    protected AudioSource engineLoopSource;
    protected float engineVolumeSpeed = 0.8f;
    protected float maxEngineVolume = 0.8f;
    /// <summary>
    /// -1 means no fade is running. A value of 0 or more is both the fade progress and the engine
    /// volume applied by Update.
    /// </summary>
    protected float engineVolumeTimer = -1f;

    /// <summary>
    /// The coin state must be captured before ActivateMagnetFor(Coin) runs, or it would always read
    /// as active. IsMagnetActiveFor returns false after an obstacle hit, so a boost taken then
    /// records the coin magnet as off.
    /// </summary>
    void EnableAllMagnetsForBoosts() {
        Debug.Log("EnableAllMagnetsForBoosts");
        BonusesManager.Instance.SetMagnetTarget(transform);
        wasCoinsMagnetActive = IsMagnetActiveFor(PELBEDOR_Bonus.Type.Coin);
        ActivateMagnetFor(PELBEDOR_Bonus.Type.Coin);
        ActivateMagnetFor(PELBEDOR_Bonus.Type.Special);
        ActivateMagnetFor(PELBEDOR_Bonus.Type.Diamond);
    }

    /// <summary>
    /// Special and Diamond magnets are always cleared, but Coin is cleared only if it was off
    /// before the boost. Example: coin magnet on, boost starts (recorded as true), boost ends, and
    /// coins keep being attracted.
    /// </summary>
    void DisableAllMagnetsForBoosts() {
        DeactivateMagnetFor(PELBEDOR_Bonus.Type.Special);
        DeactivateMagnetFor(PELBEDOR_Bonus.Type.Diamond);
        if (!wasCoinsMagnetActive) {
            DeactivateMagnetFor(PELBEDOR_Bonus.Type.Coin);
        }
        wasCoinsMagnetActive = false;
        BonusesManager.Instance.SetMagnetTarget(null);
    }

    /// <summary>
    /// Duration comes from the upgrade level of the car mapped to SHIELD. OnBonusSpecial recomputes
    /// the same deadline right after calling this.
    /// </summary>
    void StartShield() {
        Debug.Log("StartShield");
        GameManager.Instance.ingameSounds.PlayShieldLoop();
        HasShield = true;
        gameObject.BroadcastMessage("OnStartShield", SendMessageOptions.DontRequireReceiver);
        bonusSpecialDuration = GameManager.GetBonusDuration(PELBEDOR_PersistentData.Instance.GetCarLevel(VehicleSpecialPowerToCar(VehicleSpecialPower.SHIELD)));
        bonusSpecialTimer = TimeManager.Instance.MasterSource.TotalTime + bonusSpecialDuration;
    }

    void StopShield() {
        GameManager.Instance.ingameSounds.StopShieldLoop();
        HasShield = false;
        gameObject.BroadcastMessage("OnStopShield", SendMessageOptions.DontRequireReceiver);
    }

    void WaitForInput(UnityEngine.Input input) {
        TimeManager.Instance.MasterSource.PlaySloMo(0.1f, 0.2f);
    }

    /// <summary>
    /// A multiplier at or below float epsilon is raised to 0.001 before PlaySloMo(1f, 0.2f) is
    /// asked to bring time back up.
    /// </summary>
    void EndWaitForInput() {
        TimeManager.Instance.MasterSource.StopSloMo();
        if (TimeManager.Instance.MasterSource.TimeMultiplier < System.Single.Epsilon) {
            TimeManager.Instance.MasterSource.TimeMultiplier = 0.001f;
        }
        TimeManager.Instance.MasterSource.PlaySloMo(1f, 0.2f);
    }

    /// <summary>
    /// Car 0 gives SHIELD, 1 MAGNET, 2 MISSILE and 3 EMP. Any other index, such as car 4 chosen by
    /// ResetGraphics, gives NONE.
    /// </summary>
    public static VehicleSpecialPower CarToVehicleSpecialPower(int vehicleIdx) {
        VehicleSpecialPower sp = VehicleSpecialPower.NONE;
        switch (vehicleIdx) {
            case 3:
                sp = VehicleSpecialPower.EMP;
                break;
            case 0:
                sp = VehicleSpecialPower.SHIELD;
                break;
            case 2:
                sp = VehicleSpecialPower.MISSILE;
                break;
            case 1:
                sp = VehicleSpecialPower.MAGNET;
                break;
        }
        return sp;
    }

    /// <summary>
    /// Inverse of CarToVehicleSpecialPower. NONE, or any unlisted value, falls back to car 0, so a
    /// level lookup for NONE reads the shield car's level.
    /// </summary>
    public static int VehicleSpecialPowerToCar(VehicleSpecialPower specialPower) {
        int carIdx = 0;
        switch (specialPower) {
            case VehicleSpecialPower.EMP:
                carIdx = 3;
                break;
            case VehicleSpecialPower.SHIELD:
                carIdx = 0;
                break;
            case VehicleSpecialPower.MISSILE:
                carIdx = 2;
                break;
            case VehicleSpecialPower.MAGNET:
                carIdx = 1;
                break;
        }
        return carIdx;
    }

    /// <summary>
    /// MISSILE uses the "laser" locale keys. NONE returns an empty string without touching the data
    /// loader.
    /// </summary>
    public static string GetSpecialPowerInfo(VehicleSpecialPower specialPower) {
        string str = string.Empty;
        switch (specialPower) {
            case VehicleSpecialPower.EMP:
                str = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_emp_info");
                break;
            case VehicleSpecialPower.SHIELD:
                str = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_shield_info");
                break;
            case VehicleSpecialPower.MISSILE:
                str = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_laser_info");
                break;
            case VehicleSpecialPower.MAGNET:
                str = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_magnet_info");
                break;
        }
        return str;
    }

    public static string GetSpecialPowerInfoTitle(VehicleSpecialPower specialPower) {
        string str = string.Empty;
        switch (specialPower) {
            case VehicleSpecialPower.EMP:
                str = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_emp");
                break;
            case VehicleSpecialPower.SHIELD:
                str = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_shield");
                break;
            case VehicleSpecialPower.MISSILE:
                str = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_laser");
                break;
            case VehicleSpecialPower.MAGNET:
                str = PELBEDOR_DataLoader.Instance.GetLocaleString("boost_magnet");
                break;
        }
        return str;
    }

    /// <summary>
    /// Tears down every power type, not just the active one, so it can be called when nothing is
    /// active. It does not clear bonusSpecialTimer; Update clears that itself before calling here.
    /// </summary>
    public void ResetSpecialPowers() {
        Debug.Log("ResetSpecialPowers");
        DisableAllMagnetsForBoosts();

        StopShield();

        // GetComponentsInChildren without includeInactive skips components on inactive objects, so
        // only launchers under active children are switched off.
        PELBEDOR_MissileLauncher[] missileLaunchers = GetComponentsInChildren<PELBEDOR_MissileLauncher>();
        foreach (PELBEDOR_MissileLauncher ml in missileLaunchers) {
            ml.SetActive(false);
        }

        GameManager.Instance.ElectricWaveActive = false;
        PELBEDOR_ElectricWaveGenerator[] electricWaveGenerators = GetComponentsInChildren<PELBEDOR_ElectricWaveGenerator>();
        foreach (PELBEDOR_ElectricWaveGenerator ewg in electricWaveGenerators) {
            ewg.SetActive(false);
        }

        GameManager.Instance.ingamePage.boostBar.gameObject.SetActive(false);
    }

    /// <summary>
    /// When onStart is true, powers are not reset; ResetGraphics uses this when no run is in
    /// progress. The ingame page's check sprite is refreshed only while that page is the active
    /// one.
    /// </summary>
    public void SwapVehicle(int vehicleIdx, bool onStart) {
        prevVehicleIdx = currentVehicleIdx;
        currentVehicleIdx = vehicleIdx;
        playerGfx.SwapVehicle(currentVehicleIdx, onStart);
        if (onStart == false) {
            ResetSpecialPowers();
        }
        if (UIManager.Instance.ActivePageName.Equals("IngamePage")) {
            UIManager.Instance.ActivePage.GetComponent<UIIngamePage>().SwapPlayerCheckSprite(vehicleIdx);
        }
    }

    /// <summary>
    /// During an obstacle hit every type reads as off, while the mask itself is kept. Example: a
    /// type with value 2 gives bit 4; a mask of 0b0101 AND 4 equals 4, so it reads as active.
    /// </summary>
    public bool IsMagnetActiveFor(PELBEDOR_Bonus.Type bonusType) {
        if (obstacleHit) {
            return false;
        }
        int bit = 1 << (int)bonusType;
        return bit == (magnetBonusMask & bit);
    }

    /// <summary>
    /// Setting an already set bit changes nothing, so repeated activations are harmless.
    /// </summary>
    public void ActivateMagnetFor(PELBEDOR_Bonus.Type bonusType) {
        DALTETEC.Core.Asserts.Assert(isRunning);
        int bit = 1 << (int)bonusType;
        magnetBonusMask |= bit;
    }

    public void DeactivateMagnetFor(PELBEDOR_Bonus.Type bonusType) {
        DALTETEC.Core.Asserts.Assert(isRunning);
        int bit = 1 << (int)bonusType;
        magnetBonusMask &= ~bit;
    }

    /// <summary>
    /// Forward speed is the physics velocity's y component; OnEndInversion sets the same component.
    /// </summary>
    public float GetSpeed() {
        return playerPhysics.Vel.y;
    }

    public bool HasCollidedWithObstacle() {
        return obstacleHit;
    }

    /// <summary>
    /// The transversal argument is ignored; the pivot is always the player's position.
    /// </summary>
    public Vector3 GetCameraPivot(float currentTrasversal) {
        return transform.position;
    }

    /// <summary>
    /// Neither ref argument is modified; the frame is the player's own transform.
    /// </summary>
    public Matrix4x4 GetCameraFrame(ref float initialTrasversal, ref float initialVelocity) {
        return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
    }

    /// <summary>
    /// On a track token during a run, the camera's lateral offset is eased with SmoothDamp (smooth
    /// time 0.08, max speed 80) toward 80% of the player's transversal. For example, transversal 2
    /// gives a target of 1.6. The caller keeps both ref values between frames.
    /// </summary>
    public Matrix4x4 GetCameraFrame(ref float currentTrasversal, ref float trasversalVelocity, float dt) {
        if (trackData.IsOnToken && isRunning) {
            currentTrasversal = Mathf.SmoothDamp(currentTrasversal, trackData.Trasversal * 0.8f, ref trasversalVelocity, 0.08f, 80.0f, dt);
            Vector3 pos, nrm;
            // The track branch is sampled at the player's track position but at the smoothed
            // offset, and the frame faces along the returned normal.
            trackData.Token.TrackBranch.EvaluateAt(trackData.TrackPosition, currentTrasversal, out pos, out nrm);
            return Matrix4x4.TRS(pos, Quaternion.LookRotation(nrm, Vector3.up), Vector3.one);
        } else {
            return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
        }
    }
    
    /// <summary>
    /// Distance since startTrackPos, which StartRunning resets to 0. Returns 0 when there is no
    /// trackData.
    /// </summary>
    public float GetMeters() {
        return null == trackData ? 0f : trackData.TrackPosition - startTrackPos;
    }

    public int GetCoins() {
        return bonusCoinCount;
    }

    public void SetCoins(int coins) {
        bonusCoinCount = coins;
    }

    /// <summary>
    /// Car 4 is shown if unlocked, otherwise car 0. prevVehicleIdx is then made equal to the
    /// current vehicle so no earlier vehicle is remembered.
    /// </summary>
    public void ResetGraphics() {
        int currentVehicle = 0;
		if (PELBEDOR_PersistentData.Instance.IsCarUnlocked(4)) {
			currentVehicle = 4;
		}
        SwapVehicle(currentVehicle, true);
        prevVehicleIdx = currentVehicle;
    }

    public float GetTimePassedSinceObstacleHit() {
        return obstacleHitTimeAcc;
    }

    /// <summary>
    /// Physics is enabled at game start, separately from StartRunning, which resets the run state.
    /// </summary>
    void StartGame(GameManager.StartGameFlags flags) {
        playerPhysics.SetActive(true);   
    }

    /// <summary>
    /// Resets all per-run state. runningStartTime is set again in OnEndIntro, so when an intro
    /// plays, run time is counted from its end.
    /// </summary>
    void StartRunning() {
        inversioning = false;
        charging = false;
        intro = false;
        finish = false;
        bonusSpecialTimer = -1f;
        magnetBonusMask = 0;
        wasCoinsMagnetActive = false;
        isRunning = true;
        playerGfx.StartRunning();
        runningStartTime = TimeManager.Instance.MasterSource.TotalTime;
        runningStartTimeGame = TimeManager.Instance.MasterSource.TotalTime;
        obstacleHit = false;
        obstacleHitTime = -1;
        bonusCoinCount = 0;
        trackData.ResetData();
        // LateUpdate runs once immediately after trackData is reset, instead of waiting for the
        // frame's LateUpdate.
        LateUpdate();
        startTrackPos = 0f;
        obstacleHitColl = null;
        Debug.Log("StartRunning");
    }

    void OnBlockChanged(GameObject self) {
    }

    void EndRunning() {
        trackData.ResetData();
        isRunning = false;
        runningStartTime = -1;
    }

    /// <summary>
    /// The effect is parented to the current vehicle to copy its origin and rotation, then
    /// reparented to the player. Setting Transform.parent keeps the world pose, so the effect stays
    /// put and is destroyed after 8 seconds.
    /// </summary>
    void OnDeath() {
        isRunning = false;
        playerGfx.HideVehicle();
        if (deathHitFxPrefab != null) {
            GameObject deathHitFx = Instantiate(deathHitFxPrefab) as GameObject;
            deathHitFx.transform.parent = playerGfx.CurrentVehicleGo.transform;
            deathHitFx.transform.localPosition = Vector3.zero;
            deathHitFx.transform.localRotation = Quaternion.identity;
            deathHitFx.transform.parent = transform;
            Destroy(deathHitFx, 8f);
        }
    }

    /// <summary>
    /// Restores the position and rotation captured in Awake.
    /// </summary>
    void QuitGame(GameManager.QuitGameFlags flags) {
        UIManager.Instance.RemovePopupFromStack("NotifyCakeAlmostAvail");
        UIManager.Instance.RemovePopupFromStack("NotifyCakeAvail");
        transform.position = startPos;
        transform.rotation = startRot;
    }

    /// <summary>
    /// Sample applies the clip's first frame at once, so the animated camera is posed in the same
    /// frame. Update then waits for the clip to finish.
    /// </summary>
    void OnIntro() {
        camAnimGo.SetActive(true);
        anim.Play("intro_anim");
        anim.Sample();
        intro = true;
    }

    /// <summary>
    /// The animated camera's final pose is converted into player-local space: a position and a look
    /// target 8 units ahead. This lets the follow camera take over from where the cutscene ended.
    /// </summary>
    void OnEndIntro() {
        runningStartTime = TimeManager.Instance.MasterSource.TotalTime;
        runningStartTimeGame = runningStartTime;

        Vector3 camPosition = transform.InverseTransformPoint(camAnimGo.transform.position);
        Vector3 camLookTarget = transform.InverseTransformPoint(camAnimGo.transform.position + camAnimGo.transform.forward * 8);
        GameManager.Instance.playerCamera.SetCamPamars(camPosition, camLookTarget, camAnimGo.GetComponent<Camera>().fieldOfView);

        anim.Stop();

        // After the clip stops, the Gfx child's local rotation is zeroed.
        transform.FindChild("Gfx").localRotation = Quaternion.identity;
        camAnimGo.SetActive(false);
        intro = false;

        PlayEngineSound();
    }

    /// <summary>
    /// Engine, turbo and shield loops stop for the cutscene. Update fires OnStartCharging once the
    /// clip passes a quarter and ends the cutscene at 1.
    /// </summary>
    void OnInversion() {
        camAnimInversionGo.SetActive(true);
        anim.Play("inversion_anim");
        anim.Sample();
        inversioning = true;

        playerGfx.OnInversion();
        PELBEDOR_Blackout.effectSmoothed = true;
        PELBEDOR_Blackout.BlackoutCoeff = 0.5f;
        PELBEDOR_Blackout.Instance.StartBlackout(PELBEDOR_Blackout.BlackoutType.INVERSION);

        GameManager.Instance.ingameSounds.StopTurboLoop();
        GameManager.Instance.ingameSounds.StopShieldLoop();
        StopEngineSound();
    }

    /// <summary>
    /// The local camera position is mirrored front to back. Unlike OnEndIntro, a look direction
    /// rather than a target point is passed to SetCamPamars.
    /// </summary>
    void OnEndInversion() {
        Vector3 camPosition = transform.InverseTransformPoint(camAnimInversionGo.transform.position);
        camPosition.z = -camPosition.z;

        Vector3 lookDir = transform.InverseTransformDirection(camAnimInversionGo.transform.forward);
        GameManager.Instance.playerCamera.SetCamPamars(camPosition, lookDir, camAnimInversionGo.GetComponent<Camera>().fieldOfView);

        anim.Stop();

        transform.FindChild("Gfx").localRotation = Quaternion.identity;
        camAnimInversionGo.SetActive(false);
        inversioning = false;
        // The run resumes above the speed cap: with MaxVel.y 40, Vel.y becomes 46.
        playerPhysics.Vel.y = playerPhysics.MaxVel.y * 1.15f;
        playerGfx.OnEndInversion();

        PlayEngineSound();
    }

    /// <summary>
    /// Powers are cleared before the finish clip plays; Update reports OnEndFinalCutscene once the
    /// clip completes.
    /// </summary>
    void OnFinish() {
        ResetSpecialPowers();
        camAnimGo.SetActive(true);
        anim.Play("finish_anim");
        anim.Sample();
        finish = true;

        GameManager.Instance.ingameSounds.StopTurboLoop();
        GameManager.Instance.ingameSounds.StopShieldLoop();
        StopEngineSound();
    }

    /// <summary>
    /// Hits outside the Race state are ignored. The camera shakes even under invulnerability, but
    /// death needs both no invulnerability and no shield.
    /// </summary>
    void OnObstacleHit(Collision collision) {
        if (GameManager.Instance.GetState() != GameManager.GameState.Race) {
            return;
        }

        GameManager.Instance.playerCamera.StartCamNoise(TimeManager.Instance.MasterSource.TotalTime, 0.8f, 0.9f, true);

        if (GameManager.Invulnerability) {
            return;
        }

		if (!HasShield) {
        GameManager.Instance.Die();
        StopEngineSound();
		}
        // Assumes the collided object has an PELBEDOR_Obstacle in its parents.
        collision.gameObject.GetComponentInParent<PELBEDOR_Obstacle>().gameObject.SendMessage("OnObstacleHit", HasShield);
    }

    /// <summary>
    /// The first coin shows a tutorial once and saves that it was shown. Each coin adds
    /// GameManager's current coin score to TrackScore and shows it as a flyer. Types other than
    /// Coin and Diamond are ignored here.
    /// </summary>
    void OnBonusHit(PELBEDOR_Bonus.BonusHit hit) {
        switch (hit.type) {
            case PELBEDOR_Bonus.Type.Coin:
                if (!PELBEDOR_PersistentData.Instance.TutorialCoinsDone) {
                    UIManager.Instance.PushPopup("TutorialCoinsPopup");
                    PELBEDOR_PersistentData.Instance.TutorialCoinsDone = true;
                    PELBEDOR_PersistentData.Instance.Save();
                }
                bonusCoinCount++;
                GameManager.Instance.NotifyBonusCoinTaken(trackData.TrackPosition);
                int score = GameManager.Instance.GetBonusCoinScore();
                GameManager.Instance.TrackScore += score;

                GameManager.Instance.ingamePage.ShowCoinFlyer(score.ToString());
                break;
            case PELBEDOR_Bonus.Type.Diamond:
                GameManager.Instance.DiamondsCount++;
                break;
        }
    }

    /// <summary>
    /// Each case enables its power, shows its tutorial once, and sets a bar icon. The popup and
    /// icon indices (SHIELD 0, MAGNET 1, MISSILE 2, EMP 3) match the car indices. A new pickup does
    /// not turn off other active powers.
    /// </summary>
    void OnBonusSpecial(VehicleSpecialPower specialPower) {
        switch (specialPower) {
            case VehicleSpecialPower.MAGNET:
                EnableAllMagnetsForBoosts();

                if (!PELBEDOR_PersistentData.Instance.TutorialCar2Done) {
                    UIManager.Instance.PushPopup("TutorialBoostPopup");
                    UIManager.Instance.FrontPopup.gameObject.GetComponent<UITutorialBoostPopup>().InitPopup(1);
                    PELBEDOR_PersistentData.Instance.TutorialCar2Done = true;
                    PELBEDOR_PersistentData.Instance.Save();
                }
                GameManager.Instance.ingamePage.boostBar.SetBoostIconOnBar(1);
                Debug.Log("***** EnableAllMagnetsForBoosts");
                break;
            case VehicleSpecialPower.SHIELD:
                StartShield();
                Debug.Log("***** HasShield");
                if (!PELBEDOR_PersistentData.Instance.TutorialCar1Done) {
                    UIManager.Instance.PushPopup("TutorialBoostPopup");
                    UIManager.Instance.FrontPopup.gameObject.GetComponent<UITutorialBoostPopup>().InitPopup(0);
                    PELBEDOR_PersistentData.Instance.TutorialCar1Done = true;
                    PELBEDOR_PersistentData.Instance.Save();
                }
                GameManager.Instance.ingamePage.boostBar.SetBoostIconOnBar(0);
                break;
            case VehicleSpecialPower.MISSILE:
                PELBEDOR_MissileLauncher[] missileLaunchers = GetComponentsInChildren<PELBEDOR_MissileLauncher>();
                foreach (PELBEDOR_MissileLauncher ml in missileLaunchers) {
                    ml.SetActive(true);
                }
                if (!PELBEDOR_PersistentData.Instance.TutorialCar3Done) {
                    UIManager.Instance.PushPopup("TutorialBoostPopup");
                    UIManager.Instance.FrontPopup.gameObject.GetComponent<UITutorialBoostPopup>().InitPopup(2);
                    PELBEDOR_PersistentData.Instance.TutorialCar3Done = true;
                    PELBEDOR_PersistentData.Instance.Save();
                }
                GameManager.Instance.ingamePage.boostBar.SetBoostIconOnBar(2);
                Debug.Log("START Missiles");
                break;
            case VehicleSpecialPower.EMP:
                Debug.Log("START EMP");
                GameManager.Instance.ElectricWaveActive = true;
                PELBEDOR_ElectricWaveGenerator[] electricWaveGenerators = GetComponentsInChildren<PELBEDOR_ElectricWaveGenerator>();
                foreach (PELBEDOR_ElectricWaveGenerator ewg in electricWaveGenerators) {
                    ewg.SetActive(true);
                }
                if (!PELBEDOR_PersistentData.Instance.TutorialCar4Done) {
                    UIManager.Instance.PushPopup("TutorialBoostPopup");
                    UIManager.Instance.FrontPopup.gameObject.GetComponent<UITutorialBoostPopup>().InitPopup(3);
                    PELBEDOR_PersistentData.Instance.TutorialCar4Done = true;
                    PELBEDOR_PersistentData.Instance.Save();
                }
                GameManager.Instance.ingamePage.boostBar.SetBoostIconOnBar(3);
                break;
        }
        // Deadline example: master time 120 with a duration of 10 gives 130. Update then shows 130
        // minus the current time against the full 10.
        bonusSpecialDuration = GameManager.GetBonusDuration(PELBEDOR_PersistentData.Instance.GetCarLevel(VehicleSpecialPowerToCar(specialPower)));
        bonusSpecialTimer = TimeManager.Instance.MasterSource.TotalTime + bonusSpecialDuration;
        GameManager.Instance.ingamePage.boostBar.gameObject.SetActive(true);
        GameManager.Instance.ingamePage.boostBar.UpdateBar(bonusSpecialDuration, bonusSpecialDuration);
    }

    /// <summary>
    /// The engine source is created muted and set to loop; PlayEngineSound later fades it in.
    /// </summary>
    void Awake() {
        base.Awake();
        playerPhysics = gameObject.GetComponent<PELBEDOR_PlayerPhysics>();
        playerGfx = gameObject.GetComponentInChildren<PELBEDOR_PlayerGfx>();
        startPos = transform.position;
        startRot = transform.rotation;
        inversioning = false;
        charging = false;
        intro = false;
        finish = false;

        engineLoopSource = gameObject.AddComponent<AudioSource>();
        engineLoopSource.volume = 0f;
        engineLoopSource.loop = true;
        engineLoopSource.playOnAwake = false;
        engineLoopSource.clip = engine_loop;
    }

    /// <summary>
    /// Needs child objects "cam" and "Gfx/cam_inversion" plus an Animation component, which the
    /// cutscene methods use.
    /// </summary>
    void Start() {
        camAnimGo = transform.FindChild("cam").gameObject;
        camAnimInversionGo = transform.FindChild("Gfx/cam_inversion").gameObject;
        anim = GetComponent<Animation>();
        ResetGraphics();
    }

    /// <summary>
    /// Only collisions on the Obstacles layer during a run count as hits; the message also reaches
    /// PELBEDOR_PlayerFX on the same object.
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        if (!isRunning) {
            return;
        }

        if (collision.collider.gameObject.layer.Equals(LayerMask.NameToLayer("Obstacles"))) {
            gameObject.SendMessage("OnObstacleHit", collision);
        }
    }

    /// <summary>
    /// Called from the inversion clip. The good or bad effect depends on whether extraction is
    /// completed.
    /// </summary>
    void StartInversionPlayerFxAnimEvent() {
        if (PELBEDOR_PersistentData.Instance.IsExtractionCompleted()) {
            goodInversionFx.SetActive(true);
        } else {
            badInversionFx.SetActive(true);
        }
    }

    void StopInversionPlayerFxAnimEvent() {
        goodInversionFx.SetActive(false);
        badInversionFx.SetActive(false);
    }

    /// <summary>
    /// Cutscene polling runs whether or not a run is active. intro and inversioning are cleared
    /// only by OnEndIntro and OnEndInversion, so the end callback repeats every frame until then;
    /// finish is cleared here.
    /// </summary>
    void Update() {
        if (intro) {
            if (anim["intro_anim"].normalizedTime >= 1) {
                GameManager.Instance.OnEndIntroCutscene();
            }
        } else if (inversioning) {
            if (anim["inversion_anim"].normalizedTime >= 1) {
                GameManager.Instance.OnEndInversionCutscene();
            }
            // charging latches, so the broadcast happens once, when the clip passes 25%.
            if (charging == false && anim["inversion_anim"].normalizedTime >= 0.25) {
                charging = true;
                gameObject.BroadcastMessage("OnStartCharging", SendMessageOptions.DontRequireReceiver);
            }
        } else if (finish && anim["finish_anim"].normalizedTime >= 1) {
            GameManager.Instance.OnEndFinalCutscene();
            finish = false;
        }

        // Power timeout and engine fade run only during a run.
        if (!isRunning) { return; }

        if (bonusSpecialTimer > 0) {
            if (TimeManager.Instance.MasterSource.TotalTime > bonusSpecialTimer) {
                bonusSpecialTimer = -1f;
                GameManager.Instance.ingameSounds.PlayGenericSound(PELBEDOR_IngameSounds.SoundType.EndBonus);
                ResetSpecialPowers();
            } else {
                GameManager.Instance.ingamePage.boostBar.UpdateBar(bonusSpecialTimer - TimeManager.Instance.MasterSource.TotalTime, bonusSpecialDuration);
            }
        }

        // The fade rises 0.8 per second of master time, so from 0 it reaches maxEngineVolume 0.8
        // after about 1 second. It is then clamped and stopped.
        if (engineVolumeTimer >= 0f) {
            engineVolumeTimer += TimeManager.Instance.MasterSource.DeltaTime * engineVolumeSpeed;
            if (engineVolumeTimer > maxEngineVolume) {
                engineLoopSource.volume = maxEngineVolume;
                engineVolumeTimer = -1f;
            } else {
                engineLoopSource.volume = engineVolumeTimer;
            }
        }
    }

    /// <summary>
    /// Restarting the fade from 0 makes each resume start silent.
    /// </summary>
    private void PlayEngineSound() {
        engineVolumeTimer = 0f;
        SoundsManager.Instance.PlaySource(engineLoopSource);
    }

    private void StopEngineSound() {
        engineVolumeTimer = -1f;
        SoundsManager.Instance.StopSource(engineLoopSource);
    }
};
