using UnityEngine;

/// <summary>
/// A clock read by gameplay scripts. Each frame it adds the engine's frame time scaled by
/// TimeMultiplier; while paused it does not advance and its DeltaTime is 0. PlaySloMo ramps the
/// multiplier to a target over a duration of real time, geometrically, so a ramp from 0 stays at 0
/// until it ends.
/// </summary>
public class TimeSource : MonoBehaviour
{
	protected float totalTime;
	protected float deltaTime;
	protected float timeMultiplier = 1.0f;

	internal bool paused;

	protected bool sloMo;
	protected float sloMoFrom;
	protected float sloMoTo;
	protected float sloMoDuration;
	protected float sloMoElapsed;

	public float TotalTime
	{
		get { return totalTime; }
	}

	public float DeltaTime
	{
		get { return paused ? 0.0f : deltaTime; }
	}

	public bool IsPaused
	{
		get { return paused; }
	}

	public float TimeMultiplier
	{
		get { return timeMultiplier; }
		set { timeMultiplier = value; }
	}

	public void PlaySloMo(float targetMultiplier, float duration)
	{
		sloMo = true;
		sloMoFrom = timeMultiplier;
		sloMoTo = targetMultiplier;
		sloMoDuration = duration;
		sloMoElapsed = 0.0f;
	}

	public void StopSloMo()
	{
		sloMo = false;
	}

	void Update()
	{
		if (paused)
		{
			deltaTime = 0.0f;
			return;
		}

		float dt = Time.deltaTime;
		if (sloMo)
		{
			sloMoElapsed += dt;
			if (sloMoElapsed >= sloMoDuration)
			{
				timeMultiplier = sloMoTo;
				sloMo = false;
			}
			else if (sloMoFrom > 0.0f && sloMoTo > 0.0f)
			{
				timeMultiplier = sloMoFrom * (float)System.Math.Pow(sloMoTo / sloMoFrom, sloMoElapsed / sloMoDuration);
			}
		}

		deltaTime = dt * timeMultiplier;
		totalTime += deltaTime;
	}
}
