using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's AudioSources. Sounds play muted while SoundsActive is off, and music while
/// MusicActive is off; switching either mutes or unmutes at once what it already plays. Several
/// music sources (a main track and its layers) can be current together.
/// </summary>
public class SoundsManager : Manager<SoundsManager>
{
	public static SoundsManager Instance
	{
		get { return Get(); }
	}

	/// <summary>
	/// The clip of the current music, kept for the callers' own comparisons.
	/// </summary>
	public AudioClip musicClip;

	protected bool soundsActive = true;
	protected bool musicActive = true;
	protected List<AudioSource> soundSources = new List<AudioSource>();
	protected List<AudioSource> musicSources = new List<AudioSource>();

	public bool SoundsActive
	{
		get { return soundsActive; }
		set
		{
			soundsActive = value;
			SetMute(soundSources, !value);
		}
	}

	public bool MusicActive
	{
		get { return musicActive; }
		set
		{
			musicActive = value;
			SetMute(musicSources, !value);
		}
	}

	public void PlaySource(AudioSource src)
	{
		PlaySource(src, false);
	}

	/// <summary>
	/// The flag marks an interface sound; it plays the same way.
	/// </summary>
	public void PlaySource(AudioSource src, bool interfaceSound)
	{
		if (!soundSources.Contains(src))
			soundSources.Add(src);
		src.mute = !soundsActive;
		src.Play();
	}

	public void StopSource(AudioSource src)
	{
		src.Stop();
	}

	public void PlayMusicSource(AudioSource src)
	{
		if (!musicSources.Contains(src))
			musicSources.Add(src);
		src.mute = !musicActive;
		src.Play();
	}

	public void StopMusicSource()
	{
		foreach (AudioSource src in musicSources)
		{
			if (src != null)
				src.Stop();
		}
		musicSources.Clear();
	}

	protected void SetMute(List<AudioSource> sources, bool mute)
	{
		sources.RemoveAll(src => src == null);
		foreach (AudioSource src in sources)
			src.mute = mute;
	}
}
