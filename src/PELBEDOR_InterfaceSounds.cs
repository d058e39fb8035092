/*
 * Plays interface sounds and the offgame music through SoundsManager.Instance. Awake adds a pool
 * of five one-shot sources and one looping music source to this GameObject. PlayClick takes the
 * first idle pool source. PlayOffgameMusic records its clip in SoundsManager, which lets
 * PELBEDOR_IngameSounds see that offgame music is current.
 */
using UnityEngine;

public class PELBEDOR_InterfaceSounds : MonoBehaviour {
	
	public AudioClip offgameMusic;
	public AudioClip click;

	protected AudioSource offgameMusicSource;
	protected AudioSource rewardSource;

	protected AudioSource[] offgameSources = new AudioSource[5];
	
	public AudioSource GetFreeAudioSource(AudioSource[] sources){	
		foreach(AudioSource audio in sources){			
			if(!audio.isPlaying){
				
				return audio;
			}
		}			
		// Null means every source in the array is playing.
		return null;
	}
	
	//  --------------------------------------------------------------------------------------------
	//  Public methods
	//  --------------------------------------------------------------------------------------------	
	public void PlayClick(){
		AudioSource freeSource = GetFreeAudioSource(offgameSources);
		// A click is dropped when all five pool sources are playing.
		if(freeSource != null) {
			freeSource.clip = click;
			freeSource.loop = false;
			SoundsManager.Instance.PlaySource(freeSource, true);
		}
	}

	public void PlayOffgameMusic(){

		//Clear old music, normallyy not needed because we used a transition screen to load offgame
		SoundsManager.Instance.StopMusicSource();
		SoundsManager.Instance.musicClip = null;
		
		//Play Music
		offgameMusicSource.clip = offgameMusic;
		// PELBEDOR_IngameSounds compares musicClip against offgameMusic before switching, so this
		// assignment marks offgame music as current.
		SoundsManager.Instance.musicClip = offgameMusic;
		SoundsManager.Instance.PlayMusicSource(offgameMusicSource);
	}

	public void StopOffgameMusic(){
		SoundsManager.Instance.StopMusicSource();
	}

	public void PlayReward(){
		
	}

	public void StopReward(){
		
	}

	//  --------------------------------------------------------------------------------------------
	//  MonoBehaviour methods
	//  --------------------------------------------------------------------------------------------
	void Awake() {
		for(int i = 0; i < offgameSources.Length;i++){
			offgameSources[i] = gameObject.AddComponent<AudioSource>();
			offgameSources[i].volume = 1;
			offgameSources[i].loop = false;
			offgameSources[i].playOnAwake = false;
		}
		// Unlike the pool sources, the music source loops.
		offgameMusicSource = gameObject.AddComponent<AudioSource>();
		offgameMusicSource.volume = 1;
		offgameMusicSource.loop = true;
		offgameMusicSource.playOnAwake = false;
	}
}
