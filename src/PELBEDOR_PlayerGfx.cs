/*
 * Drives the visible vehicle under the player: it picks one vehicle model from players, caches
 * that model's engine and charge child objects, and animates them each frame while running.
 * ActivateVehicle must run before the state-gated part of Update, because that part reads the
 * cached engine effects and the current vehicle; Start does this with the player's
 * currentVehicleIdx. The shield and charge handlers set endShieldTimer and startChargeTime, which
 * Update then reads to blink the shield and scroll the charge texture. The vehicle's wake trails
 * are kept in wakesFx, which ActivateVehicle replaces and the inversion handlers switch off and
 * on.
 */
using UnityEngine;

public class PELBEDOR_PlayerGfx : MonoBehaviour {
	/// <summary>
	/// Vehicle models, one per index; only the chosen one is left active.
	/// </summary>
	public GameObject[] players;
	public GameObject shieldFxPrefab;
	public Material chargeMat;
	public Material chargeFxMat;
	public Material chargeMat2;
	public Material chargeFxMat2;
	public GameObject changeCarFxPrefab;
	PELBEDOR_Player player;
	PELBEDOR_PlayerFX playerFx;
	PELBEDOR_PlayerPhysics playerPhysics;
	PELBEDOR_PlayerInputs playerInputs;
	GameObject currentVehicleGo;
	/// <summary>
	/// Cached children of the current vehicle, refreshed by every ActivateVehicle call.
	/// </summary>
	GameObject wheelRearLeft;
	GameObject wheelRearRight;
	GameObject wheelFrontLeft;
	GameObject wheelFrontRight;
	GameObject wheelRearLeftFx;
	GameObject wheelRearRightFx;
	GameObject wheelFrontLeftFx;
	GameObject wheelFrontRightFx;
	GameObject chargeFxGo;
	bool isRunning;
	float latAngle;
	float forwardAngle;
	/// <summary>
	/// Rest height of the current vehicle, read on activation; Update bobs the vehicle around it.
	/// </summary>
	float offsetY;
	ParticleSystem shieldFx;
	/// <summary>
	/// Time the charge effect began, or -1 when no charge animation is running; Update only
	/// animates while it is positive.
	/// </summary>
	private float startChargeTime = -1;
	PELBEDOR_WakeFx[] wakesFx;
	/// <summary>
	/// Degrees of roll per unit of steering; with the default 10, full steering of 1 leans the
	/// vehicle 10 degrees.
	/// </summary>
	public float inclination = 10.0f;
	/// <summary>
	/// Total time at which the shield runs out, or -1 with no shield; drives the blinking in
	/// Update.
	/// </summary>
	float endShieldTimer = -1;

	public GameObject CurrentVehicleGo {
		get { return currentVehicleGo; }
	}

	public Vector3 GetCurrentVehiclePosition ()
	{
		return currentVehicleGo.transform.position;
	}

	public void StartRunning ()
	{
		isRunning = true;
	}

	public void OnInversion ()
	{
		// Trails are both stopped and emptied, so no segment joins the positions before and after
		// the inversion.
		foreach (PELBEDOR_WakeFx wakeFx in wakesFx) {
			wakeFx.DeactivateWake ();
			wakeFx.ClearWake ();
		}
	}

	public void OnEndInversion ()
	{
		foreach (PELBEDOR_WakeFx wakeFx in wakesFx) {
			wakeFx.ActivateWake ();
		}
	}

	public void SwapVehicle (int idx, bool onStart)
	{
		// Stops the old vehicle's trails first, because ActivateVehicle replaces wakesFx with the
		// new vehicle's trails and the old ones would otherwise stay active.
		foreach (PELBEDOR_WakeFx wakeFx in wakesFx) {
			wakeFx.DeactivateWake ();
		}
		ActivateVehicle (idx);

		// The change effect is skipped on the initial choice; its colour stays at the default for
		// index 0 and for any index above 3, while indices 1 to 3 each get their own colour.
		if (!onStart && changeCarFxPrefab != null) {
			GameObject fx = Instantiate (changeCarFxPrefab, transform.position, transform.rotation)as GameObject;
			fx.transform.parent = currentVehicleGo.transform;
			fx.transform.localPosition = new Vector3 (0, 0, 0);
			fx.transform.localRotation = Quaternion.identity;
			Color fxColor = new Color (1f, 0.7176471f, 0, 1f);
			if (idx == 1) {
				fxColor = new Color (0.5686275f, 0.854902f, 1f, 1);	
			} else if (idx == 2) {
				fxColor = new Color (255.0f / 255, 0, 26f / 255, 1);	
			} else if (idx == 3) {
				fxColor = new Color (72f / 255, 1, 0, 1);	
			}
			fx.GetComponent <ParticleSystem> ().startColor = fxColor;
		}
	}

	public void ActivateVehicle (int idx)
	{
		bool extractionCompleted = PELBEDOR_PersistentData.Instance.IsExtractionCompleted ();

		// Avoid instatly changing height when we need to apply a different offset
		if (currentVehicleGo != null) {
			// Puts the outgoing vehicle back at its rest height without the bob added in Update;
			// otherwise a later activation of that model would read the bobbed height into
			// offsetY.
			currentVehicleGo.transform.localPosition = new Vector3 (0, offsetY, 0);
		}
		// idx must be a valid index into players.
		for (int i = 0; i < players.Length; i++) {
			players [i].SetActive (i == idx);
		}
		currentVehicleGo = players [idx];
		// Lookups by child name: each vehicle model needs these engine, engine effect and charge
		// children, or the .gameObject access throws.
		wheelRearLeft = currentVehicleGo.transform.FindChild ("engine_BL").gameObject;
		wheelRearRight = currentVehicleGo.transform.FindChild ("engine_BR").gameObject;
		wheelFrontLeft = currentVehicleGo.transform.FindChild ("engine_FL").gameObject;
		wheelFrontRight = currentVehicleGo.transform.FindChild ("engine_FR").gameObject;
		wheelRearLeftFx = wheelRearLeft.transform.FindChild ("engine_fx_main_BL").gameObject;
		wheelRearRightFx = wheelRearRight.transform.FindChild ("engine_fx_main_BR").gameObject;
		wheelFrontLeftFx = wheelFrontLeft.transform.FindChild ("engine_fx_main_FL").gameObject;
		wheelFrontRightFx = wheelFrontRight.transform.FindChild ("engine_fx_main_FR").gameObject;

		chargeFxGo = currentVehicleGo.transform.FindChild ("charge").gameObject;
		chargeFxGo.GetComponent<MeshRenderer> ().material = extractionCompleted ? chargeMat2 : chargeMat;
		chargeFxGo.transform.FindChild ("charge_fx").gameObject.GetComponent<MeshRenderer> ().material = extractionCompleted ? chargeFxMat2 : chargeFxMat;
		// The charge object is shown when exactly one of ComingBack and extraction-completed
		// holds; its children use the same condition, so when it is shown they are all on.
		chargeFxGo.SetActive (GameManager.Instance.ComingBack && !extractionCompleted || !GameManager.Instance.ComingBack && extractionCompleted);
		if (chargeFxGo.activeSelf) {
			int cnt = chargeFxGo.transform.childCount;
			for (int i = 0; i < cnt; i++) {
				chargeFxGo.transform.GetChild (i).gameObject.SetActive (extractionCompleted && !GameManager.Instance.ComingBack || !extractionCompleted && GameManager.Instance.ComingBack);
			}
		}
		Debug.Log ("chargeFxGo ComingBack " + GameManager.Instance.ComingBack + " extractionCompleted " + extractionCompleted);

		Material chargeFxMaterial = chargeFxGo.GetComponent<MeshRenderer> ().material;
		// Sets the charge texture to its resting place, the same values the charge animation in
		// Update ends on: the y offset is step times 0.5 (0.5 before extraction, 0 after), passed
		// through DALTETECMath.Frac, and 0 on any axis whose texture scale is not positive.
		float step = 1;
		if (PELBEDOR_PersistentData.Instance.IsExtractionCompleted ()) {
			step = 0;
		}


		Vector2 mst = chargeFxMaterial.mainTextureScale;
		Vector2 mto = new Vector2 (0, step * 0.5f);
		chargeFxMaterial.mainTextureOffset = new Vector2 (mst.x > 0 ? DALTETEC.Math.DALTETECMath.Frac (mto.x) : 0, mst.y > 0 ? DALTETEC.Math.DALTETECMath.Frac (mto.y) : 0);

		// Read after the new model is active, so offsetY is that model's own rest height; any
		// running charge animation is cancelled.
		offsetY = currentVehicleGo.transform.localPosition.y;
		startChargeTime = -1;

		// wakesFx now holds only the new vehicle's trails, found among its children.
		wakesFx = currentVehicleGo.GetComponentsInChildren<PELBEDOR_WakeFx> ();
		foreach (PELBEDOR_WakeFx wakeFx in wakesFx) {
			wakeFx.ActivateWake ();
		}
	}

	/// <summary>
	/// Drops the player links and stops Update's animation; OnDestroy calls it when a player was
	/// found.
	/// </summary>
	public void DetachFromPlayer ()
	{
		playerFx = null;
		player = null;
		isRunning = false;
	}

	/// <summary>
	/// Spawns a shield effect parented to the vehicle at a fixed local offset and starts it; the
	/// end time is now plus the bonus duration for the shield car's level. With no prefab set, an
	/// earlier shieldFx, if any, is played again instead.
	/// </summary>
	void OnStartShield ()
	{
		if (shieldFxPrefab != null) {
			GameObject fx = Instantiate (shieldFxPrefab, transform.position, transform.rotation)as GameObject;
			fx.transform.parent = currentVehicleGo.transform;
			fx.transform.localPosition = new Vector3 (0, 0.9f, 0.5f);
			fx.transform.localRotation = Quaternion.identity;
			shieldFx = fx.GetComponent<ParticleSystem> ();
		}
		if (shieldFx != null) {
			shieldFx.Play ();
			endShieldTimer = TimeManager.Instance.MasterSource.TotalTime + GameManager.GetBonusDuration (PELBEDOR_PersistentData.Instance.GetCarLevel (PELBEDOR_Player.VehicleSpecialPowerToCar (PELBEDOR_Player.VehicleSpecialPower.SHIELD)));
		}
	}

	/// <summary>
	/// Stops emission and destroys the effect object two seconds later, which lets the existing
	/// particles fade; also clears the blink timer.
	/// </summary>
	void OnStopShield ()
	{
		if (shieldFx != null) {
			shieldFx.Stop ();
			Destroy (shieldFx.gameObject, 2.0f);
			endShieldTimer = -1;
		}
	}

	/// <summary>
	/// Shows the charge object, turns its children on only when extraction is completed, and starts
	/// the texture scroll in Update.
	/// </summary>
	void OnStartCharging ()
	{
		chargeFxGo.SetActive (true);
		int cnt = chargeFxGo.transform.childCount;
		for (int i = 0; i < cnt; i++) {
			chargeFxGo.transform.GetChild (i).gameObject.SetActive (PELBEDOR_PersistentData.Instance.IsExtractionCompleted ());
		}
		startChargeTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	/// <summary>
	/// Faces the vehicle backwards (yaw 180) with no roll, at its rest height without bob.
	/// </summary>
	void OnFinish ()
	{
		currentVehicleGo.transform.localRotation = Quaternion.Euler (0, 180, 0);
		currentVehicleGo.transform.localPosition = new Vector3 (0, offsetY, 0);
	}

	public void HideVehicle ()
	{
		for (int i = 0; i < players.Length; i++) {
			players [i].SetActive (false);
		}
	}

	// Use this for initialization
	void Awake ()
	{
		// An empty array lets the inversion and swap loops run before any vehicle is activated.
		wakesFx = new PELBEDOR_WakeFx[0];
		startChargeTime = -1;
	}

	void Start ()
	{
		// Needs an object tagged Player that has PELBEDOR_Player, PELBEDOR_PlayerFX, PELBEDOR_PlayerPhysics and
		// PELBEDOR_PlayerInputs on it.
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<PELBEDOR_Player> ();
		playerFx = player.gameObject.GetComponent<PELBEDOR_PlayerFX> ();
		playerPhysics = player.gameObject.GetComponent<PELBEDOR_PlayerPhysics> ();
		playerInputs = player.gameObject.GetComponent<PELBEDOR_PlayerInputs> ();
		latAngle = 0;
		forwardAngle = 0;

		ActivateVehicle (player.currentVehicleIdx);

		PELBEDOR_Camera cam = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<PELBEDOR_Camera> ();

		// Every renderer under this object, inactive ones included, gets the camera's rtCube in
		// any shared material with a _Cube property; because these are shared materials, the
		// change reaches every renderer that uses them.
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer> (true);
		foreach (Renderer rend in renderers) {
			Material[] matArr = rend.sharedMaterials;
			foreach (Material mat in matArr) {
				if (mat.HasProperty ("_Cube")) {
					mat.SetTexture ("_Cube", cam.rtCube);
				}
			}
		}

		endShieldTimer = -1;
	}

	// Update is called once per frame
	void Update ()
	{
		if (!isRunning)
			return;

		float masterDeltaTime = TimeManager.Instance.MasterSource.DeltaTime;

		// Charge animation: time runs from 0 to 1 over two seconds (elapsed time times 0.5). At
		// the end the animation stops, the charge children switch to the opposite of
		// extraction-completed, and the inversion flyer is shown.
		if (startChargeTime > 0) {
			float time = (TimeManager.Instance.MasterSource.TotalTime - startChargeTime) * 0.5f;
			if (time > 1) {
				time = 1;
				startChargeTime = -1;
				int cnt = chargeFxGo.transform.childCount;
				for (int i = 0; i < cnt; i++) {
					chargeFxGo.transform.GetChild (i).gameObject.SetActive (!PELBEDOR_PersistentData.Instance.IsExtractionCompleted ());
				}
				GameManager.Instance.ingamePage.ShowInversionFlyer ();
			}
			Material chargeFxMaterial = chargeFxGo.GetComponent<MeshRenderer> ().material;
			// After extraction the scroll runs backwards. Example: 0.5 s in, time is 0.25 and the
			// y offset is 0.125; after extraction time becomes 0.75 and the offset 0.375.
			if (PELBEDOR_PersistentData.Instance.IsExtractionCompleted ()) {
				time = 1 - time;
			}

			Vector2 mst = chargeFxMaterial.mainTextureScale;
			Vector2 mto = new Vector2 (0, time * 0.5f);
			chargeFxMaterial.mainTextureOffset = new Vector2 (mst.x > 0 ? DALTETEC.Math.DALTETECMath.Frac (mto.x) : 0, mst.y > 0 ? DALTETEC.Math.DALTETECMath.Frac (mto.y) : 0);
		}


		// Only the Finish, Race, Intro and Inversion states go on; the charge animation above runs
		// in any state.
		GameManager.GameState gameState = GameManager.Instance.GetState ();
		if (gameState != GameManager.GameState.Finish && gameState != GameManager.GameState.Race && gameState != GameManager.GameState.Intro && gameState != GameManager.GameState.Inversion)
			return;

		// All four engine effects share one pulsing height, 0.75 to 1.25 times, and spin at 500
		// degrees per second, with left and right sides turning in opposite directions.
		wheelRearLeftFx.transform.localScale = new Vector3 (1.0f, 1.0f + Mathf.Sin (TimeManager.Instance.MasterSource.TotalTime * 20.0f) * 0.25f, 1.0f);
		wheelRearRightFx.transform.localScale = wheelRearLeftFx.transform.localScale;
		wheelFrontLeftFx.transform.localScale = wheelRearLeftFx.transform.localScale;
		wheelFrontRightFx.transform.localScale = wheelRearLeftFx.transform.localScale;

		wheelRearLeftFx.transform.Rotate (-Vector3.up, masterDeltaTime * 500, Space.Self);
		wheelRearRightFx.transform.Rotate (Vector3.up, masterDeltaTime * 500, Space.Self);
		wheelFrontLeftFx.transform.Rotate (-Vector3.up, masterDeltaTime * 500, Space.Self);
		wheelFrontRightFx.transform.Rotate (Vector3.up, masterDeltaTime * 500, Space.Self);

		// Eases toward yaw 180 with roll equal to steering times inclination, at a blend factor of
		// eight times the frame time, and bobs 0.04 around offsetY.
		currentVehicleGo.transform.localRotation = Quaternion.Lerp (currentVehicleGo.transform.localRotation, Quaternion.Euler (0, 180, playerInputs.Steering * inclination), masterDeltaTime * 8.0f);
		currentVehicleGo.transform.localPosition = new Vector3 (0, offsetY + Mathf.Sin (TimeManager.Instance.MasterSource.TotalTime * 3.2f) * 0.04f, 0);

		// Blinks the shield in its last two seconds: emission rate 1 while 0.5 to 1 or 1.5 to 2
		// seconds remain, otherwise 4.
		if (endShieldTimer > 0) {
			float total = TimeManager.Instance.MasterSource.TotalTime;
			bool beep = endShieldTimer - total > 0.5f && endShieldTimer - total < 1 || endShieldTimer - total > 1.5f && endShieldTimer - total < 2;
			if (beep) {
				shieldFx.emissionRate = 1;
			} else {
				shieldFx.emissionRate = 4;
			}
		}
	}

	void OnDestroy ()
	{
		if (player != null) {
			DetachFromPlayer ();
		}
	}
}
