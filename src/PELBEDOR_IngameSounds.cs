/*
 * Drives in-game audio through SoundsManager.Instance, using AudioSources that Awake adds to this
 * GameObject. The main music track and a looping stack layer start together. FadeIngameMusic
 * stores a fade that Update advances each frame on TimeManager's master clock, and the layer moves
 * opposite to the main track. One-shot effects share a pool of fifteen sources, while the shield
 * and the turbo each have their own looping source. After PlayJingle, Update waits for the jingle
 * to end with no popup in front, then hands music over to the offgame track on
 * PELBEDOR_InterfaceSounds.
 */
using UnityEngine;

public class PELBEDOR_IngameSounds : MonoBehaviour {

	public enum SoundType{
		BonusMissile,
		BonusMoney,
		BonusShield,
		BonusTurbo,
		ChainLost,
		Explosion,
		ExplosionPlayer,
		MissileLaunch,
		TurboOn,
		TurboOff,
		EmpLaunch,
		EndBonus,
		Intro,
		Alert,
		ObstaclePass
	}
	
	public AudioClip ingameMusic;

	public AudioClip ingameStackMusic;
	
	public AudioClip jinglePos;
	
	public AudioClip jingleNeg;
	
	public AudioClip bonus_missile;
	public AudioClip bonus_money;
	public AudioClip bonus_shield;
	public AudioClip bonus_turbo;
	public AudioClip explosion;
	public AudioClip explosion_player;
	public AudioClip missile_launch;
	public AudioClip emp_launch;
	public AudioClip shield_loop;
	public AudioClip turbo_loop;
	public AudioClip turbo_on;
	public AudioClip turbo_off;
	public AudioClip end_bonus;
	public AudioClip cutscene_start;
	public AudioClip alertSnd;
	public AudioClip obstaclePassSnd;

	protected AudioSource ingameMusicSource;

	protected AudioSource ingameStackMusicSource;

	protected AudioSource envMusicSource0;
	
	protected AudioSource envMusicSource1;
	
	protected AudioSource jingleSource;

	protected bool jingleWasPlayed = false;
	
	protected AudioSource bonusShieldLoopSource;
	protected AudioSource bonusTurboLoopSource;

	/// <summary>
	/// Pool for PlayGenericSound, filled by Awake; fifteen is the most one-shot effects that can
	/// sound at once.
	/// </summary>
	protected AudioSource[] ingameSources = new AudioSource[15];
	
	protected bool crossFading = false;
	protected float crossFadeStartTime;


	protected bool ingameMusicFading = false;
	protected float ingameMusicFadeTime;
	protected float ingameMusicFadeDuration;
	protected float ingameMusicVolStart;
	protected float ingameMusicVolEnd;

	/// <summary>
	/// Reference value for the stack layer: Update sets the layer's volume to the distance between
	/// the main volume and this value.
	/// </summary>
	protected float ingameStackVolTarget;
	
	/// <summary>
	/// Plays the ingame music. Normally this is only done at loading
	/// ingame. Once the music is playing the musicclip can be grabbed
	/// </summary>
	public void PlayIngameMusic(){
		//Clear old music, normallyy not needed because we used a transition
		//screen to load ingame game
		SoundsManager.Instance.StopMusicSource();
		SoundsManager.Instance.musicClip = null;
		
		//Clear jingle
		jingleWasPlayed = false;
		// Clearing the flag first keeps an old, finished jingle from switching this new track to
		// offgame music.
		SoundsManager.Instance.StopSource(jingleSource);
		
		//Play Music
		ingameMusicSource.clip = ingameMusic;
		// Recording the clip lets Update tell whether offgame music has already taken over.
		SoundsManager.Instance.musicClip = ingameMusic;
		SoundsManager.Instance.PlayMusicSource(ingameMusicSource);
		// The stack layer starts alongside the main track at its current volume, which is 0 after
		// Awake, so only a fade brings it in.
		SoundsManager.Instance.PlayMusicSource(ingameStackMusicSource);
		// Cancels any running fade, which would otherwise overwrite the full volume set next.
		ingameMusicFading = false;
		ingameMusicSource.volume = 1;
	}

	public void FadeIngameMusic(float volume, float duration){
		ingameMusicFading = true;
		// Elapsed fade time is measured on TimeManager's master clock, not in frames.
		ingameMusicFadeTime = TimeManager.Instance.MasterSource.TotalTime;
		ingameMusicFadeDuration = duration;
		ingameMusicVolStart = ingameMusicSource.volume;
		ingameMusicVolEnd = volume;
		// For example, fading from 1 to 0 gives a target of 1, so the layer rises from |1-1|=0 to
		// |0-1|=1; fading from 0 to 1 also gives a target of 1, so the layer falls from 1 to 0.
		ingameStackVolTarget = volume == 0 ? ingameStackVolTarget = ingameMusicVolStart : ingameStackVolTarget = ingameMusicVolEnd;
	}

	public void PlayJingle(bool isPositive){
		StopIngameMusic();
		jingleSource.clip = isPositive ? jinglePos : jingleNeg;
		
		// With music off, the clip is set but not played, yet the flag below is still raised;
		// Update then finds the jingle silent and moves to offgame music once no popup is in
		// front.
		if(SoundsManager.Instance.MusicActive){
			SoundsManager.Instance.PlaySource(jingleSource);
			jingleSource.mute = false;
		}
		
		jingleWasPlayed = true;//Set this to true, we need it to play offgame when Jingle stops
	}
	
	public void StopIngameMusic(){
		crossFading = false;
		
		SoundsManager.Instance.StopSource(envMusicSource0);
		envMusicSource0.clip = null;
		
		SoundsManager.Instance.StopSource(envMusicSource1);
		envMusicSource1.clip = null;

		SoundsManager.Instance.StopMusicSource();	
	}

	public AudioSource GetFreeAudioSource(AudioSource[] sources){
		// Returns the first idle source in array order, or null when all of them are busy.
		foreach(AudioSource audio in sources){
			if(!audio.isPlaying){
				
				return audio;
			}
		}
		
		return null;
	}
	
	public void PlayGenericSound(SoundType type){
		AudioSource freeSource = GetFreeAudioSource(ingameSources);
		float volume = 1;
		// If all fifteen sources are busy, the sound is dropped.
		if(freeSource != null){
			AudioClip clip = null;
			// A value with no case here, such as ChainLost, or an unassigned clip field leaves
			// clip null, so the call only logs; volume stays 1 unless a case lowers it.
			switch (type)
			{
			case SoundType.BonusMissile:
				clip = bonus_missile;
				break;
			case SoundType.BonusMoney:				
				clip = bonus_money;
				break;
			case SoundType.BonusShield:				
				clip = bonus_shield;
				break;
			case SoundType.BonusTurbo:				
				clip = bonus_turbo;
				break;
			case SoundType.Explosion:				
				clip = explosion;
				break;
			case SoundType.ExplosionPlayer:				
				clip = explosion_player;
				break;
			case SoundType.MissileLaunch:	
				volume = .4f;
				clip = missile_launch;
				break;
			case SoundType.EmpLaunch:	
				volume = .4f;
				clip = emp_launch;
				break;
			case SoundType.EndBonus:	
				volume = 1;
				clip = end_bonus;
				break;
			case SoundType.ObstaclePass:	
				volume = 0.6f;
				clip = obstaclePassSnd;
				break;
			case SoundType.TurboOff:				
				clip = turbo_off;
				break;
			case SoundType.TurboOn:				
				clip = turbo_on;
				break;
			case SoundType.Intro:
				clip = cutscene_start;
				break;
			case SoundType.Alert:
				clip = alertSnd;
				break;
			}

			if(clip != null){
				freeSource.clip = clip;
				// Pooled sources keep the last sound's loop and volume settings, so both are reset
				// on each play.
				freeSource.loop = false;
				freeSource.volume = volume;
				SoundsManager.Instance.PlaySource(freeSource);
			}
			else
				Debug.Log("ERROR: Sound not found -> " + type);
		}
	}

	public void PlayShieldLoop() {
		bonusShieldLoopSource.clip = shield_loop;
		SoundsManager.Instance.PlaySource(bonusShieldLoopSource);
	}

	public void StopShieldLoop() {
		SoundsManager.Instance.StopSource(bonusShieldLoopSource);
	}

	public void PlayTurboLoop() {
		PlayGenericSound(SoundType.TurboOn);
		bonusTurboLoopSource.clip = turbo_loop;
		SoundsManager.Instance.PlaySource(bonusTurboLoopSource);
	}

	public void StopTurboLoop() {
		// TurboOff sounds only if a loop was running, so repeated stop calls stay silent.
		if(bonusTurboLoopSource != null && bonusTurboLoopSource.isPlaying) {
			SoundsManager.Instance.StopSource(bonusTurboLoopSource);
			PlayGenericSound(SoundType.TurboOff);
		}
	}
	
	void Awake() {

		ingameMusicSource = gameObject.AddComponent<AudioSource>();
		ingameMusicSource.volume = 1;
		ingameMusicSource.loop = true;
		ingameMusicSource.playOnAwake = false;

		ingameStackMusicSource = gameObject.AddComponent<AudioSource>();
		ingameStackMusicSource.volume = 0;
		ingameStackMusicSource.loop = true;
		ingameStackMusicSource.playOnAwake = false;
		ingameStackMusicSource.clip = ingameStackMusic;

		envMusicSource0 = gameObject.AddComponent<AudioSource>();
		envMusicSource0.volume = 0;
		envMusicSource0.loop = true;
		envMusicSource0.playOnAwake = false;

		envMusicSource1 = gameObject.AddComponent<AudioSource>();
		envMusicSource1.volume = 0;
		envMusicSource1.loop = true;
		envMusicSource1.playOnAwake = false;

		jingleSource = gameObject.AddComponent<AudioSource>();
		jingleSource.volume = 1;
		jingleSource.loop = false;
		jingleSource.playOnAwake = false;
		

		bonusShieldLoopSource = gameObject.AddComponent<AudioSource>();
		bonusShieldLoopSource.volume = 1;
		bonusShieldLoopSource.loop = true;
		bonusShieldLoopSource.playOnAwake = false;

		bonusTurboLoopSource = gameObject.AddComponent<AudioSource>();
		bonusTurboLoopSource.volume = 1;
		bonusTurboLoopSource.loop = true;
		bonusTurboLoopSource.playOnAwake = false;
		for(int i = 0; i < ingameSources.Length;i++){
			ingameSources[i] = gameObject.AddComponent<AudioSource>();
			ingameSources[i].volume = 1;
			ingameSources[i].loop = false;
			ingameSources[i].playOnAwake = false;
		}
		
	}
		
	void Update() {

		if (ingameMusicFading){
			float t = TimeManager.Instance.MasterSource.TotalTime - ingameMusicFadeTime;
			// Eased main volume, starting from the start value and changing by end minus start
			// over the stored duration, clamped to 0..1.
			float v = Mathf.Clamp01(DALTETEC.Math.DALTETECEasing.EaseNone(t, ingameMusicVolStart, ingameMusicVolEnd - ingameMusicVolStart, ingameMusicFadeDuration));
			ingameMusicSource.volume = v;
			ingameStackMusicSource.volume = Mathf.Abs(v - ingameStackVolTarget);
			if (t >= ingameMusicFadeDuration)
				ingameMusicFading = false;
		}

		//Check jingleplaying
		UIPopup popup = Manager<UIManager>.Get().FrontPopup;
		// The flag is cleared as soon as the jingle has ended and no popup is in front, so the
		// handover runs only once.
		if(jingleWasPlayed && !jingleSource.isPlaying && popup == null){
			jingleWasPlayed = false;
			PELBEDOR_InterfaceSounds interfaceSounds = Manager<UIRoot>.Get().gameObject.GetComponent<PELBEDOR_InterfaceSounds>();
			// Nothing restarts if offgame music is already the current clip.
			if(SoundsManager.Instance.musicClip != interfaceSounds.offgameMusic){
				gameObject.GetComponent<PELBEDOR_IngameSounds>().StopIngameMusic();
				interfaceSounds.PlayOffgameMusic();
			}
		}
		
		if(crossFading){
			float t = TimeManager.Instance.MasterSource.TotalTime - crossFadeStartTime;
			envMusicSource0.volume = Mathf.Clamp01(DALTETEC.Math.DALTETECEasing.EaseNone(t, 0, 1, 5));
			envMusicSource1.volume = Mathf.Clamp01(DALTETEC.Math.DALTETECEasing.EaseNone(t, 1, -1, 1));
			if(t >= 5){
				SoundsManager.Instance.StopSource(envMusicSource1);
				envMusicSource1.clip = null;
				crossFading = false;
			}
		}
	}
}
