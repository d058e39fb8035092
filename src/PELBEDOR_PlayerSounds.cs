/*
 * Plays one-shot player sounds for jump, evade, hit and mushroom events through a pool of four
 * AudioSources created on Awake. Each request takes the first idle source, sets the clip for the
 * sound type and hands the source to SoundsManager.PlaySource; when all four are busy, the sound
 * is dropped.
 */
using UnityEngine;

public class PELBEDOR_PlayerSounds : MonoBehaviour {

	public AudioClip crouch;
	public AudioClip jump;
	public AudioClip hit;
    public AudioClip mushroomJump;
	/// <summary>
	/// The swipe sound picks one of these at random.
	/// </summary>
	public AudioClip[] swipe = new AudioClip[4];

	protected AudioSource[] playerSources = new AudioSource[4];
	public enum PlayerSoundsTypes
	{
		Crouch,
		Swipe,
		Jump,
		Hit,
		Landing,
        MushroomJump
	}
	void OnJump() {
		PlayPlayerSound( PELBEDOR_PlayerSounds.PlayerSoundsTypes.Jump);
	}
	void OnEvadeLeft () {
		PlayPlayerSound( PELBEDOR_PlayerSounds.PlayerSoundsTypes.Swipe);
	}

	void OnEvadeRight () {
		PlayPlayerSound( PELBEDOR_PlayerSounds.PlayerSoundsTypes.Swipe);
	}

	void OnEvadeDown () {
		PlayPlayerSound( PELBEDOR_PlayerSounds.PlayerSoundsTypes.Crouch);	
	}

	void OnObstacleHit (Collision collision) {
		PlayPlayerSound( PELBEDOR_PlayerSounds.PlayerSoundsTypes.Hit);
	}

    void OnJumpOnMushroom()
    {
        PlayPlayerSound(PELBEDOR_PlayerSounds.PlayerSoundsTypes.MushroomJump);
    }

	void PlayPlayerSound(PELBEDOR_PlayerSounds.PlayerSoundsTypes t)
	{
		AudioSource source = GetFreeAudioSource(playerSources);
		if(source != null)
		{
			switch(t)
			{
				case PELBEDOR_PlayerSounds.PlayerSoundsTypes.Crouch:
				{
					source.clip = crouch;
					break;
				}
				
				case PELBEDOR_PlayerSounds.PlayerSoundsTypes.Swipe:
				{
					if(swipe != null)
					{
						// A random value from 0 to 9999 modulo the clip count; with four clips
						// this gives an index from 0 to 3.
						source.clip = swipe[Random.Range(0, 10000) % swipe.Length];
					}
					break;
				}
				
				case PELBEDOR_PlayerSounds.PlayerSoundsTypes.Jump:
				{
					source.clip = jump;
					break;
				}
			
				case PELBEDOR_PlayerSounds.PlayerSoundsTypes.Hit:
				{
					source.clip = hit;
					break;
				}
                case PELBEDOR_PlayerSounds.PlayerSoundsTypes.MushroomJump:
                {
                    source.clip = mushroomJump;
                    break;
                }
			}
		
			SoundsManager.Instance.PlaySource(source);
		}
	}

	/// <summary>
	/// Returns the first source that is not playing, or null when every one is busy.
	/// </summary>
	public AudioSource GetFreeAudioSource(AudioSource[] sources)
	{
		foreach(AudioSource source in sources)
		{
			if( source.isPlaying == false )
			{
				return source;
			}
		}
		
		return null;
	}

	void Awake()
	{
		// Fills the pool at startup; the sources are added to this object and neither loop nor
		// play on awake.
		for( int i = 0; i < playerSources.Length; ++i )
		{
			playerSources[i] = gameObject.AddComponent<AudioSource>();
			playerSources[i].volume = 1.0f;
			playerSources[i].loop = false;
			playerSources[i].playOnAwake = false;
		}
	}
}
