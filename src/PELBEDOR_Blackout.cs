/*
 * Drives the scene's fog density through a timed sequence of steps chosen by blackout type, then
 * returns it to the density captured in Awake. StartBlackout picks the type and loads step 0. Each
 * frame while on, Update moves to the next step once its duration has passed on the master time
 * source, and after the last step it targets the original density. Fog either jumps to the target
 * or, when effectSmoothed is set, moves toward it at 0.25 per second. Instance, BlackoutCoeff and
 * effectSmoothed are statics shared with other code.
 */
using System.Collections.Generic;
using UnityEngine;

public class PELBEDOR_Blackout : MonoBehaviour {

	#region CONST

	public enum BlackoutType {
		INVERSION,
		COMINGBACK,
		STRONG,
	}

	#endregion

	#region VARIABLES

	public static PELBEDOR_Blackout Instance;

	/// <summary>
	/// Multiplied into a step's density only when that step starts, so a change mid-step affects
	/// later steps only; a step of 0.05 with a coefficient of 2 targets 0.1.
	/// </summary>
	public static float BlackoutCoeff = 1f;
	public static bool effectSmoothed;

	private float fogDensityOrig;

	private int currentId;
	/// <summary>
	/// A value of -1 marks that no step is timing; Update treats any value at or below zero as a
	/// finished sequence.
	/// </summary>
	private float startBlackoutTime = -1;
	private float blackoutDuration = -1;
	private BlackoutType currentBlackoutType;

	private bool isOn;
	private float fogDensityTo;

	#endregion

	#region PUBLIC

	public bool IsOn() { return this.isOn; }

	#endregion

	private Dictionary<BlackoutType, List<BlackoutData>> blackoutDatas;

	public class BlackoutData {
		public float fogDensity;
		public float duration;

		public BlackoutData(float _fogDensity, float _duration) {
			fogDensity = _fogDensity;
			duration = _duration;
		}
	}

	#region MONOBEHAVIOUR

	private void Awake() {
		Instance = this;

		// Read once here, so this is the density every blackout ends on.
		fogDensityOrig = RenderSettings.fogDensity;

		blackoutDatas = new Dictionary<BlackoutType, List<BlackoutData>>();

		var list1 = new List<BlackoutData>();
		list1.Add(new BlackoutData (0.025f	,0.25f));
		list1.Add(new BlackoutData (0.050f	,0.35f));
		list1.Add(new BlackoutData (0.025f	,0.15f));
		list1.Add(new BlackoutData (0.080f	,0.3f));
		list1.Add(new BlackoutData (0.025f	,0.25f));
		list1.Add(new BlackoutData (0.065f	,0.35f));
		list1.Add(new BlackoutData (0.025f	,0.15f));
		list1.Add(new BlackoutData (0.010f	,0.3f));
		list1.Add(new BlackoutData (0.025f	,0.25f));
		list1.Add(new BlackoutData (0.075f	,0.35f));
		list1.Add(new BlackoutData (0.055f	,0.15f));
		list1.Add(new BlackoutData (0.085f	,0.3f));
		list1.Add(new BlackoutData (0.055f	,0.25f));
		list1.Add(new BlackoutData (0.070f	,0.35f));
		list1.Add(new BlackoutData (0.045f	,0.15f));
		list1.Add(new BlackoutData (0.020f	,0.3f));
		list1.Add(new BlackoutData (0.045f	,0.25f));
		list1.Add(new BlackoutData (0.065f	,0.35f));
		list1.Add(new BlackoutData (0.045f	,0.15f));
		list1.Add(new BlackoutData (0.080f	,0.3f));
		list1.Add(new BlackoutData (0.035f	,0.25f));
		list1.Add(new BlackoutData (0.065f	,0.35f));
		list1.Add(new BlackoutData (0.045f	,0.15f));
		list1.Add(new BlackoutData (0.035f	,0.3f));
		list1.Add(new BlackoutData (0.080f	,0.25f));
		list1.Add(new BlackoutData (0.075f	,0.15f));
		list1.Add(new BlackoutData (0.090f	,0.15f));
		list1.Add(new BlackoutData (0.060f	,0.3f));
		list1.Add(new BlackoutData (0.070f	,0.25f));
		list1.Add(new BlackoutData (0.050f	,0.15f));
		list1.Add(new BlackoutData (0.025f	,0.25f));
		list1.Add(new BlackoutData (0.030f	,0.3f));
		list1.Add(new BlackoutData (0.015f	,0.3f));
		list1.Add(new BlackoutData (0.0125f	,0.3f));
		list1.Add(new BlackoutData (0.01f	,0.3f));

		// STRONG plays the same table as INVERSION, the longest and densest one.
		blackoutDatas.Add(BlackoutType.INVERSION, list1);
		// Both keys hold the same list object, so editing one table changes the other.
		blackoutDatas.Add(BlackoutType.STRONG, list1);

		var list2 = new List<BlackoutData>();
		list2.Add(new BlackoutData (0.015f	,0.075f));
		list2.Add(new BlackoutData (0.025f	,0.15f));
		list2.Add(new BlackoutData (0.0485f	,0.15f));
		list2.Add(new BlackoutData (0.0255f	,0.075f));
		list2.Add(new BlackoutData (0.037f	,0.15f));
		list2.Add(new BlackoutData (0.025f	,0.075f));
		list2.Add(new BlackoutData (0.012f	,0.15f));
		list2.Add(new BlackoutData (0.0245f	,0.075f));
		list2.Add(new BlackoutData (0.0145f	,0.075f));

		blackoutDatas.Add(BlackoutType.COMINGBACK, list2);

		startBlackoutTime = -1;
		isOn = false;
	}

	private void OnDestroy() {
		// Clears the static so callers stop reaching a destroyed component.
		Instance = null;
	}

	#endregion

	#region PRIVATE_METHODS

	/// <summary>
	/// The id must be a valid index into the current type's list, or the lookup throws.
	/// </summary>
	private void StartBlackoutSubstep(int id) {

		startBlackoutTime = TimeManager.Instance.MasterSource.TotalTime;
		blackoutDuration = blackoutDatas[currentBlackoutType][id].duration;
		fogDensityTo = blackoutDatas[currentBlackoutType][id].fogDensity * BlackoutCoeff;
	}

	#endregion

	#region PUBLIC_METHODS

	/// <summary>
	/// Restarts from step 0 even if a blackout is already running; Awake must have filled the
	/// tables first.
	/// </summary>
	public void StartBlackout(BlackoutType type) {
		currentBlackoutType = type;
		currentId = 0;
		StartBlackoutSubstep(currentId);
		isOn = true;
	}

	private void Update() {

		if(!isOn)
			return;

		// At most one step advances per frame, so a frame longer than a step delays later steps
		// rather than skipping them.
		if (startBlackoutTime > 0 && (TimeManager.Instance.MasterSource.TotalTime - startBlackoutTime) >= blackoutDuration) {
			currentId++;

			// Last substep
			if (currentId >= blackoutDatas[currentBlackoutType].Count) {
				startBlackoutTime =  -1;
				// Once past the last step, the target returns to the original density and step
				// timing stops.
				fogDensityTo = fogDensityOrig;
			} else {
				StartBlackoutSubstep(currentId);
			}
		}
			
		if(effectSmoothed) {
			// Moving from 0.025 to 0.08 at 60 frames per second covers about 0.0042 per frame, so
			// it takes about 14 frames.
			RenderSettings.fogDensity = Mathf.MoveTowards(RenderSettings.fogDensity, fogDensityTo, TimeManager.Instance.MasterSource.DeltaTime * 0.25f);
			// turn off if inactive and back at the original
			if(startBlackoutTime <= 0 && RenderSettings.fogDensity == fogDensityTo) {
				isOn = false;
			}
		} else {
			// turn off if inactive
			RenderSettings.fogDensity = fogDensityTo;
			// Without smoothing, the effect stays on exactly as long as a step is timing.
			isOn = startBlackoutTime > 0;
		}
	}

	#endregion
}
