using UnityEngine;
using DALTETEC.Core;

/// <summary>
/// Holds the master clock, the TimeSource on the same GameObject (added if the object has none).
/// Pause and Resume stop and restart it and fire onGamePaused / onGameResumed with the master
/// source, only when its state changes.
/// </summary>
public class TimeManager : Manager<TimeManager>
{
	public static TimeManager Instance
	{
		get { return Get(); }
	}

	public Signal onGamePaused = Signal.Create<TimeSource>();
	public Signal onGameResumed = Signal.Create<TimeSource>();

	protected TimeSource masterSource;

	public TimeSource MasterSource
	{
		get
		{
			if (masterSource == null)
			{
				masterSource = GetComponent<TimeSource>();
				if (masterSource == null)
					masterSource = gameObject.AddComponent<TimeSource>();
			}
			return masterSource;
		}
	}

	public void Pause()
	{
		if (MasterSource.IsPaused)
			return;
		MasterSource.paused = true;
		onGamePaused.Invoke(MasterSource);
	}

	public void Resume()
	{
		if (!MasterSource.IsPaused)
			return;
		MasterSource.paused = false;
		onGameResumed.Invoke(MasterSource);
	}
}
