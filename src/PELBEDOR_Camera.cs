/*
 * Positions a follow camera relative to the player once per LateUpdate. Camera and aim points are
 * kept as offsets in the player's local space. InterpolateTo records a blend toward new offsets
 * when boost starts or stops, on death, or after an intro, and GetSourceAndTarget evaluates that
 * blend each frame. Random shake, speed-based distance, field of view and a brief post-boost
 * motion blur are layered on top, and a cubemap is rendered from the vehicle position. Awake needs
 * playerPhysics assigned, and Start must run before SetCamPamars, since it caches the default
 * offsets and camRef.
 */
using System;
using UnityEngine;

public class PELBEDOR_Camera : MonoBehaviour
{
	public PELBEDOR_Player player;

	public PELBEDOR_PlayerPhysics playerPhysics;

	public Vector3 sourceOffset = new Vector3(0f, 2.5f, -4f);

	public Vector3 targetOffset = new Vector3(0f, 2f, 0.25f);

	public Vector3 boostSourceOffset = new Vector3(0f, 2.5f, -4f);

	public Vector3 boostTargetOffset = new Vector3(0f, 2f, 0.25f);

	public Vector3 deathSourceOffset = new Vector3(4f, 2.5f, 2f);

	public Vector3 deathTargetOffset = new Vector3(0f, 0f, 0.25f);

	private bool isBoostOn;

	private float endIntroSceneTime = -1f;

	private float startBoostTime = -1f;

	protected Vector3 noise = default(Vector3);

	protected float noiseTimer = -1f;

	protected float noiseIntensity = 1f;

	protected float noiseDuration = 1f;

	[NonSerialized]
	public RenderTexture rtCube;

	protected MotionBlur motionBlur;

	protected Camera camRef;

	protected PELBEDOR_PlayerInputs playerInputs;

	protected PELBEDOR_PlayerGfx playerGfx;

	protected Vector3 prevSource;

	protected Vector3 prevTarget;

	protected Quaternion prevRotation;

	protected Vector3 prevLocalPivot;

	protected float speedCoeff;

	protected float heightOffset;

	protected float heightVel;

	protected bool noiseProgressive;

	protected bool interpolating;

	protected float t0;

	protected float t1;

	protected Quaternion r0;

	protected Quaternion r1;

	protected float m0;

	protected float m1;

	protected Vector3 v0;

	protected Vector3 defaultSourceOffset;

	protected Vector3 interpSource;

	protected Vector3 defaultTargetOffset;

	protected Vector3 interpTarget;

	protected Vector3 lastSourceOffset;

	protected Vector3 sourceOffsetAtInterpBegin;

	protected Vector3 lastTargetOffset;

	protected Quaternion slideQ;

	protected Vector3 latOffset;

	protected Quaternion futureQ;

	protected Camera cubeCam;

	protected void UpdateFieldOfView(float dt)
	{
		// At full forward speed this targets 92 degrees when boost counts and 82 otherwise; at
		// zero forward speed it targets 62.
		float targetFov = 62f + ((playerInputs.Boosting && TimeManager.Instance.MasterSource.TotalTime - endIntroSceneTime > 1f) ? 30f : 20f) * (playerPhysics.Vel.y / playerPhysics.MaxVel.y);
		// The field of view changes by at most 9.5 degrees per second toward the target.
		camRef.fieldOfView = Mathf.MoveTowards(camRef.fieldOfView, targetFov, dt * 9.5f);
	}

	protected void InterpolateTo(Vector3 newSource, Vector3 newTarget, float duration)
	{
		interpolating = true;
		interpSource = newSource;
		interpTarget = newTarget;
		t0 = TimeManager.Instance.MasterSource.TotalTime;
		t1 = t0 + duration;
		sourceOffsetAtInterpBegin = lastSourceOffset;
		// The current look vector from camera to target is rotated and rescaled over the blend, so
		// the aim swings smoothly instead of sliding in a straight line.
		v0 = lastTargetOffset - lastSourceOffset;
		Vector3 newLook = newTarget - newSource;
		r0 = Quaternion.identity;
		r1 = Quaternion.FromToRotation(v0, newLook);
		m0 = 1f;
		// The look length scales linearly from 1 to this ratio, so at the end the rotated and
		// scaled v0 equals newLook.
		m1 = newLook.magnitude / v0.magnitude;
	}

	protected void GetSourceAndTarget(out Vector3 source, out Vector3 target)
	{
		if (interpolating)
		{
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			// This is the fraction of the blend elapsed; for example, 0.1 s into a 0.25 s blend
			// gives 0.4.
			float t = (totalTime - t0) / (t1 - t0);
			if (t >= 1f)
			{
				// The end offsets are committed so later frames take the plain branch. A boost
				// blend therefore overwrites sourceOffset, and the defaults cached in Start are
				// what allow returning from it.
				sourceOffset = interpSource;
				targetOffset = interpTarget;
				interpolating = false;
			}
			t = Mathf.Clamp01(t);
			Quaternion rotation = Quaternion.Slerp(r0, r1, t);
			float lookScale = m0 + (m1 - m0) * t;
			source = Vector3.Lerp(sourceOffsetAtInterpBegin, interpSource, t);
			// At t = 1 the rotation maps v0 onto the new look direction and the scale restores its
			// length, so target lands on interpTarget.
			target = source + rotation * v0 * lookScale;
		}
		else
		{
			source = sourceOffset;
			target = targetOffset;
		}
	}

	public void StartCamNoise(float time, float _duration, float _intensity, bool _progressive)
	{
		// A new shake replaces the current one only if the current one has ended or the new
		// intensity is at least as strong. The initial timer of -1 lets the first call through.
		if (!(time - noiseTimer < 0f) || !(_intensity < noiseIntensity))
		{
			noiseTimer = time + _duration;
			noiseIntensity = _intensity;
			noiseProgressive = _progressive;
			noiseDuration = _duration;
		}
	}

	protected void UpdateTransform(float dt)
	{
		if (null == player || dt < float.Epsilon)
		{
			return;
		}
		// The lateral sign is flipped while ComingBack is set.
		float lateralVel = playerPhysics.Vel.x * (!GameManager.Instance.ComingBack ? 1f : -1f);
		float speedRatio = playerPhysics.Vel.y / playerPhysics.MaxVel.y;
		// The evaluated offsets are stored so that a later InterpolateTo starts from where the
		// camera really is.
		GetSourceAndTarget(out lastSourceOffset, out lastTargetOffset);
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;
		bool noiseRunning = false;
		if (totalTime - noiseTimer <= 0f)
		{
			noiseRunning = true;
		}
		if (noiseRunning)
		{
			float fade = 1f;
			if (noiseProgressive)
			{
				// A progressive shake fades linearly to zero at its end; for example, 0.5 s left
				// of a 2 s shake gives 0.25.
				fade = (noiseTimer - totalTime) / noiseDuration;
			}
			Vector3 randomOffset = default(Vector3);
			randomOffset.x = UnityEngine.Random.Range(-noiseIntensity, noiseIntensity);
			randomOffset.y = UnityEngine.Random.Range(-noiseIntensity, noiseIntensity);
			randomOffset.z = UnityEngine.Random.Range(-noiseIntensity, noiseIntensity);
			randomOffset *= fade;
			// The offset eases toward a fresh random vector each frame rather than jumping, with
			// the factor capped at 1.
			noise = Vector3.Lerp(noise, randomOffset, Math.Min(dt * 5f, 1f));
		}
		else
		{
			if (isBoostOn)
			{
				float boostIntensity = speedRatio * 0.25f;
				if (boostIntensity > 15f)
				{
					noiseIntensity = 15f;
				}
				// Because this branch runs only when no shake is active, boosting re-arms a 0.25 s
				// shake each time the previous one ends, giving continuous shake of 0.25 times
				// speedRatio.
				StartCamNoise(totalTime, 0.25f, boostIntensity, false);
			}
			noise = Vector3.Lerp(noise, Vector3.zero, Math.Min(dt * 6f, 1f));
		}
		// The camera distance scales from 0.85 at rest to 1.2 at full speed, changing by at most
		// 0.05 per second.
		speedCoeff = Mathf.MoveTowards(speedCoeff, 0.85f + speedRatio * 0.35f, dt * 0.05f);
		latOffset = Vector3.Lerp(latOffset, new Vector3(lateralVel * 0.05f, 0f, 0f), dt * 0.05f);
		// Lateral speed yaws the camera offset around the local up axis; for example, a lateral
		// speed of 10 gives 2.15 degrees.
		slideQ = Quaternion.Lerp(slideQ, Quaternion.AngleAxis(lateralVel * 0.215f, Vector3.up), dt * 0.5f);
		prevSource = player.transform.TransformPoint(slideQ * lastSourceOffset * speedCoeff);
		prevTarget = player.transform.TransformPoint(lastTargetOffset + latOffset);
		transform.position = prevSource + noise;
		// Using the player's up makes the camera roll with the player.
		transform.LookAt(prevTarget, player.transform.up);
	}

	public void SetCamPamars(Vector3 camOffset, Vector3 camTarget, float _fieldOfView)
	{
		// This timestamp blocks the boost camera and the boost field of view for one second.
		endIntroSceneTime = TimeManager.Instance.MasterSource.TotalTime;
		camRef.fieldOfView = _fieldOfView;
		lastSourceOffset = camOffset;
		lastTargetOffset = camTarget;
		// Clearing interpolating makes the blend below start from the offsets just given.
		interpolating = false;
		isBoostOn = false;
		speedCoeff = 1f;
		InterpolateTo(defaultSourceOffset, defaultTargetOffset, 0.75f);
		// The transform is updated immediately so the new framing shows this frame.
		LateUpdate();
	}

	public void FinishStartScene()
	{
		InterpolateTo(defaultSourceOffset, defaultTargetOffset, 1f);
	}

	private void OnDeath()
	{
		InterpolateTo(deathSourceOffset, deathTargetOffset, 2.5f);
	}

	private void StartGame(GameManager.StartGameFlags flags)
	{
	}

	private void StartRunning()
	{
		isBoostOn = false;
		// With -1, boost is allowed as soon as TotalTime exceeds 0.
		endIntroSceneTime = -1f;
		noise = Vector3.zero;
		interpolating = false;
		slideQ = Quaternion.identity;
		latOffset = Vector3.zero;
		futureQ = Quaternion.identity;
	}

	private void EndRunning()
	{
	}

	private void Awake()
	{
		// The texture's properties are set while it is released, and Create then allocates it as a
		// 64-pixel cube with a 16-bit depth buffer.
		rtCube = new RenderTexture(64, 64, 16);
		rtCube.Release();
		rtCube.isCubemap = true;
		rtCube.useMipMap = false;
		rtCube.generateMips = false;
		rtCube.filterMode = FilterMode.Bilinear;
		rtCube.Create();
		cubeCam = new GameObject("__cubeCam", typeof(Camera)).GetComponent<Camera>();
		// The camera is inactive and renders only through the RenderToCubemap call in LateUpdate.
		cubeCam.gameObject.SetActive(false);
		playerGfx = playerPhysics.gameObject.GetComponentInChildren<PELBEDOR_PlayerGfx>();
		playerInputs = playerPhysics.gameObject.GetComponent<PELBEDOR_PlayerInputs>();
		motionBlur = GetComponent<MotionBlur>();
	}

	private void Start()
	{
		// The inspector offsets are cached as defaults before any blend overwrites sourceOffset.
		lastSourceOffset = defaultSourceOffset = sourceOffset;
		lastTargetOffset = defaultTargetOffset = targetOffset;
		camRef = GetComponent<Camera>();
	}

	private void LateUpdate()
	{
		if (!(Time.fixedDeltaTime < float.Epsilon))
		{
			float blurVelocity = 0f;
			GameManager.GameState state = GameManager.Instance.GetState();
			// In Inversion, Intro and Finish the camera is not moved and blurVelocity stays 0.
			if (state != GameManager.GameState.Inversion && state != GameManager.GameState.Intro && state != GameManager.GameState.Finish)
			{
				if (!isBoostOn)
				{
					if (playerInputs.Boosting && TimeManager.Instance.MasterSource.TotalTime - endIntroSceneTime > 1f)
					{
						isBoostOn = true;
						startBoostTime = TimeManager.Instance.MasterSource.TotalTime;
						// Boost blends in over 0.1 s and blends out over 0.25 s.
						InterpolateTo(boostSourceOffset, boostTargetOffset, 0.1f);
					}
				}
				else if (!playerInputs.Boosting)
				{
					isBoostOn = false;
					InterpolateTo(defaultSourceOffset, defaultTargetOffset, 0.25f);
				}
				UpdateTransform(TimeManager.Instance.MasterSource.DeltaTime);
				UpdateFieldOfView(TimeManager.Instance.MasterSource.DeltaTime);
				cubeCam.nearClipPlane = 0.1f;
				cubeCam.farClipPlane = 100f;
				// The Players layer is left out of the cubemap, and the face mask 63 renders all
				// six faces.
				cubeCam.cullingMask = ~(1 << LayerMask.NameToLayer("Players"));
				cubeCam.clearFlags = CameraClearFlags.SolidColor;
				cubeCam.backgroundColor = Color.black;
				cubeCam.transform.position = playerGfx.GetCurrentVehiclePosition();
				cubeCam.transform.rotation = Quaternion.identity;
				cubeCam.RenderToCubemap(rtCube, 63);
				blurVelocity = playerPhysics.Vel.y * 0.15f;
			}
			float blurFade = 0f;
			// The blur fades from full to zero over 0.5 s after boost starts. In the skipped
			// states blurVelocity stays 0, so the blur is 0.
			if (TimeManager.Instance.MasterSource.TotalTime - startBoostTime < 0.5f)
			{
				blurFade = 1f - (TimeManager.Instance.MasterSource.TotalTime - startBoostTime) / 0.5f;
			}
			// For example, a forward speed of 200 with no lateral speed gives 30, which is clamped
			// to 25. Full lateral speed subtracts 50.
			motionBlur.velocityMultiplier = blurFade * Mathf.Clamp(blurVelocity - 50f * Mathf.Abs(playerPhysics.Vel.x / playerPhysics.MaxVel.x), 0f, 25f);
		}
	}
}
