/*
 * Drives the in-game HUD. On show it resets texts, timers and buttons and rebuilds a track map of
 * junction markers. Every LateUpdate it moves the player marker along that map, expires the danger
 * and inversion messages, refreshes score and diamonds, and fades the turbo speed effect. Game
 * code calls the public Show*Flyer methods to spawn short-lived animated text flyers, which are
 * tracked in a list so OnHide can destroy any still alive. The map scale and speed effect
 * renderers are set up in OnShow, so LateUpdate depends on it having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIIngamePage : MonoBehaviour
{
	public UIButton pauseButton;
	public UIButton playButton;
    public UIButton SoundOnButton;
    public UIButton SoundOffButton;
	
	public UITextField levelTxt;
	
    public UITextField turboTxt;
    public GameObject turboGo;
    public GameObject speedFxGo;

    public GameObject dangerGo;
    public UITextField dangerTxt;
    public UITextField diamondsTxt;    
    public UITextField bestScoreLabel;
    public UITextField bestScoreTxt;
    public UITextField scoreLabel;
    public UITextField scoreTxt;
	
	public GameObject playerCheck;

	// STATUS BAR
	public GameObject portalCheckPrefab;
	public GameObject startTrackPosGo;
	public GameObject endTrackPosGo;
	public Sprite[] checksSprites;

	// Inversion
    public UITextField inversionTxt1;
    public UITextField inversionTxt2;
    public GameObject inversionGo;

	// Boost
    public UIBoostBar boostBar;

	/// <summary>
	/// Both timers hold the TotalTime at which their message was shown, or -1 while it is hidden.
	/// LateUpdate hides the message once more than 4 seconds have passed.
	/// </summary>
	private float inversionTimer = -1.0f;
    private float dangerTimer = -1.0f;

    /// <summary>
    /// Reciprocal of the track length, set by InitMap. GetMapPos uses it to turn a track position
    /// into a fraction of the map.
    /// </summary>
    private float trackLengthInv;
    /// <summary>
    /// Run diamond count as last displayed, so the text is rebuilt only when GameManager's count
    /// changes.
    /// </summary>
    private int diamonds;

    private SpriteRenderer[] speedFxSpriteRenderers;

    // Flyers

    public GameObject LevelCompletedFlyerPrefab;
    public GameObject ReadyGoFlyerPrefab;
	public GameObject ChainLostFlyerPrefab;
    public GameObject CoinFlyerPrefab;

	/// <summary>
	/// Slots may read as null after a flyer is destroyed; OnAddFlyer reuses those slots before
	/// growing the list.
	/// </summary>
	public List<GameObject> flyersList;
	private List<GameObject> junctionsList;

    public void ShowDangerFlyer()
    {
        dangerGo.SetActive(true);
        // Calling this while the message is already visible restarts its 4-second window from now.
        dangerTimer = TimeManager.Instance.MasterSource.TotalTime;
        GameManager.Instance.ingameSounds.PlayGenericSound(PELBEDOR_IngameSounds.SoundType.Alert);
    }

	public void ShowInversionFlyer()
	{
		inversionGo.SetActive(true);
		inversionTimer = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	public void OnPause()
	{
		pauseButton.gameObject.SetActive(false);
		playButton.gameObject.SetActive(true);
	}
	
	public void OnResume()
	{
		pauseButton.gameObject.SetActive(true);
		playButton.gameObject.SetActive(false);
	}

	private void LateUpdate()
	{
		UpdateMap();
		
		if((inversionTimer > 0) && (TimeManager.Instance.MasterSource.TotalTime - inversionTimer > 4.0f))
		{
			inversionTimer = -1.0f;
			inversionGo.SetActive(false);
		}

        if ((dangerTimer > 0) && (TimeManager.Instance.MasterSource.TotalTime - dangerTimer > 4.0f))
        {
            dangerTimer = -1.0f;
            dangerGo.SetActive(false);
        }

        bool turboActive = GameManager.Instance.playerInputs.Boosting;
	    scoreTxt.text = ((int) GameManager.Instance.TrackScore).ToString();
        turboGo.SetActive(turboActive);

	    // The displayed total is saved diamonds plus this run's count; for example, 120 saved and
	    // 3 collected shows 123.
	    if (diamonds != GameManager.Instance.DiamondsCount)
	    {
            diamonds = GameManager.Instance.DiamondsCount;
            diamondsTxt.text = (PELBEDOR_PersistentData.Instance.GetDiamonds() + diamonds).ToString();
	    }

	    if (speedFxGo != null)
	    {
            // While boosting, the effect's alpha eases toward 0.9 at 0.15 per second of master
            // delta time, so a full fade from 0 takes 6 seconds. On release the object is simply
            // deactivated.
            float targetAlpha = 0.0f;
            if (turboActive)
                targetAlpha = 0.9f;

            // On the frame turbo starts, the loop sound starts and every sprite is reset to alpha
            // 0, so the fade begins from invisible.
            if (turboActive && !speedFxGo.activeSelf)
            {
                GameManager.Instance.ingameSounds.PlayTurboLoop();
                speedFxGo.SetActive(true);
                foreach (SpriteRenderer rend in speedFxSpriteRenderers)
                {
                    rend.color = new Color(rend.color.r, rend.color.g, rend.color.b, 0.0f);
                }
            }
            else if (speedFxGo.activeSelf && !turboActive)
            {
                speedFxGo.SetActive(false);
                GameManager.Instance.ingameSounds.StopTurboLoop();
            }
            if (turboActive)
                foreach (SpriteRenderer rend in speedFxSpriteRenderers)
                {
                    // speedFxSpriteRenderers is filled in OnShow, so this loop needs OnShow to
                    // have run.
                    rend.color = new Color(rend.color.r, rend.color.g, rend.color.b, Mathf.MoveTowards(rend.color.a, targetAlpha, TimeManager.Instance.MasterSource.DeltaTime * 0.15f));
                }

	    }
	}

	private void OnAddFlyer(GameObject go)
	{
		// Destroyed Unity objects compare equal to null, so slots of flyers that expired after
		// their 5-second Destroy are refilled here.
		for( int i=0; i<flyersList.Count; i++ )
		{
			if(flyersList[i] == null)
			{
				flyersList[i] = go;
				return;
			}
		}
		
		flyersList.Add( go );
	}

    public void ShowLevelCompletedFlyer(string str)
    {
        if (LevelCompletedFlyerPrefab == null)
            return;

        // The flyer is parented to this page with identity rotation and unit scale; the flyer
        // kinds differ only in their vertical offset. The prefab must have an Animation in its
        // children and a child named tf with a UITextField.
        GameObject flyerGo = Instantiate(LevelCompletedFlyerPrefab) as GameObject;
        flyerGo.transform.parent = this.transform;
        flyerGo.transform.localPosition = new Vector3(0.0f, 0.1f, 0.5f);
        flyerGo.transform.localRotation = Quaternion.identity;
        flyerGo.transform.localScale = Vector3.one;

        flyerGo.gameObject.GetComponentInChildren<Animation>().Rewind();
        flyerGo.gameObject.GetComponentInChildren<Animation>().Play();

        flyerGo.transform.FindChild("tf").gameObject.GetComponent<UITextField>().text = str;
        OnAddFlyer(flyerGo);
        
        // Destroyed after 5 seconds whatever the animation does; its list slot then reads as null.
        Destroy(flyerGo, 5.0f);
    }

	public void ShowChainLostFlyer(string str)
	{
		if(ChainLostFlyerPrefab == null)
			return;

		GameObject flyerGo = Instantiate(ChainLostFlyerPrefab) as GameObject;
		flyerGo.transform.parent = this.transform;
		flyerGo.transform.localPosition = new Vector3(0.0f, 2.25f, 0.5f);
		flyerGo.transform.localRotation = Quaternion.identity;
		flyerGo.transform.localScale = Vector3.one;

		flyerGo.gameObject.GetComponentInChildren<Animation>().Rewind();
		flyerGo.gameObject.GetComponentInChildren<Animation>().Play();

		flyerGo.transform.FindChild("tf").gameObject.GetComponent<UITextField>().text = str;
		OnAddFlyer( flyerGo );

		Destroy(flyerGo, 5.0f);
	}

    public void ShowCoinFlyer(string str)
    {
        if (CoinFlyerPrefab == null)
            return;

        GameObject flyerGo = Instantiate(CoinFlyerPrefab) as GameObject;
        flyerGo.transform.parent = this.transform;
        flyerGo.transform.localPosition = new Vector3(0.0f, -0.15f, 0.5f);
        flyerGo.transform.localRotation = Quaternion.identity;
        flyerGo.transform.localScale = Vector3.one;

        flyerGo.gameObject.GetComponentInChildren<Animation>().Rewind();
        flyerGo.gameObject.GetComponentInChildren<Animation>().Play();

        flyerGo.transform.FindChild("tf").gameObject.GetComponent<UITextField>().text = str;
        OnAddFlyer(flyerGo);
        
        Destroy(flyerGo, 5.0f);
    }

	public void ShowReadyGoFlyer(string str)
	{
		if(ReadyGoFlyerPrefab == null)
			return;

		GameObject flyerGo = Instantiate(ReadyGoFlyerPrefab) as GameObject;
		flyerGo.transform.parent = this.transform;
		flyerGo.transform.localPosition = new Vector3(0.0f, 0.5f, 0.5f);
		flyerGo.transform.localRotation = Quaternion.identity;
		flyerGo.transform.localScale = Vector3.one;

		flyerGo.gameObject.GetComponentInChildren<Animation>().Rewind();
		flyerGo.gameObject.GetComponentInChildren<Animation>().Play();
		
		flyerGo.transform.FindChild("tf").gameObject.GetComponent<UITextField>().text = str;
		
		// This flyer is not added to flyersList, so OnHide does not remove it and only the
		// 5-second Destroy ends it.
		Destroy(flyerGo, 5.0f);
	}

	/// <summary>
	/// Resets all HUD state for a new run each time the page is shown.
	/// </summary>
	private void OnShow(UIPage page)
	{
		// Hide boost bar
		boostBar.gameObject.SetActive(false);

        inversionTimer = -1;

		// Inversion message
		inversionTxt1.text      = PELBEDOR_DataLoader.Instance.GetLocaleString(PELBEDOR_PersistentData.Instance.IsExtractionCompleted() ? "orange_charge_released" : "purple_charge_loaded");
		inversionTxt2.text      = PELBEDOR_DataLoader.Instance.GetLocaleString("travel_back");
		inversionGo.SetActive(false);

		turboTxt.text = PELBEDOR_DataLoader.Instance.GetLocaleString("ingame_turbo");

		// The turbo label suffix depends only on whether car 4 is unlocked: x3 if so, otherwise
		// x2.
		if (PELBEDOR_PersistentData.Instance.IsCarUnlocked(4))
		{
			turboTxt.text += " x3";
		}
		else
		{
			turboTxt.text += " x2";
		}

		diamondsTxt.text = PELBEDOR_PersistentData.Instance.GetDiamonds().ToString();

		int level = PELBEDOR_PersistentData.Instance.GetCurrentLevel();
		// The level is zero-based in persistent data and is shown plus one, so level 0 reads as
		// the gate label followed by 1.
		levelTxt.text = PELBEDOR_DataLoader.Instance.GetLocaleString("gate") + " " + (level+1).ToString();

        bestScoreLabel.text = PELBEDOR_DataLoader.Instance.GetLocaleString("best_score");
        scoreLabel.text = PELBEDOR_DataLoader.Instance.GetLocaleString("score");
		scoreTxt.text = "0";
		bestScoreTxt.text = PELBEDOR_PersistentData.Instance.GetLevelBestScore(level).ToString();

        // Turbo message
		turboGo.SetActive(false);

        // Danger message
        dangerTxt.text = PELBEDOR_DataLoader.Instance.GetLocaleString("ingame_danger_return");
        dangerGo.SetActive(false);
        dangerTimer = -1.0f;

	    // Must run before LateUpdate maps positions, since it sets trackLengthInv and rebuilds the
	    // junction markers for the current track.
	    InitMap();

	    if (speedFxGo != null)
	        speedFxSpriteRenderers = speedFxGo.GetComponentsInChildren<SpriteRenderer>();


        pauseButton.gameObject.SetActive(true);
		playButton.gameObject.SetActive(false);

        // The Off button is moved onto the On button's spot so the pair reads as a single toggle,
        // with exactly one active.
        SoundOffButton.transform.localPosition = SoundOnButton.transform.localPosition;
        SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
       	SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);

		// Expects an object tagged Player with an PELBEDOR_Player component to exist when the page is
		// shown.
		PELBEDOR_Player player = GameObject.FindGameObjectWithTag("Player").GetComponent<PELBEDOR_Player>();
		// The player marker sprite follows the player's current vehicle index;
		// SwapPlayerCheckSprite changes it later.
		playerCheck.GetComponent<SpriteRenderer>().sprite = GetPlayerCheckSprite(player.currentVehicleIdx);
	}
	
	private void OnHide(UIPage page)
	{
		// Clear the list of flyers
		for(int i=0; i < flyersList.Count; i++)
		{
			if(flyersList[i] != null)
				Destroy(flyersList[i]);
		}
		flyersList.Clear();
	}
	
	private void Signal_OnPauseRelease(UIButton button)
	{
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		// The play button handler pops the popup pushed here.
		Manager<UIManager>.Get().PushPopup("PausePopup");
	}
	
	private void Signal_OnPlayRelease(UIButton button)
	{
		Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();
		Manager<UIManager>.Get().PopPopup();
	}

    private void Signal_OnSoundsButtonsRelease(UIButton button)
    {
        Manager<UIRoot>.Get().GetComponent<PELBEDOR_InterfaceSounds>().PlayClick();

        // Music always takes the new sound flag, so both are toggled together.
        SoundsManager.Instance.SoundsActive = !SoundsManager.Instance.SoundsActive;
        SoundsManager.Instance.MusicActive = SoundsManager.Instance.SoundsActive;

        SoundOffButton.gameObject.SetActive(!SoundsManager.Instance.SoundsActive);
        SoundOnButton.gameObject.SetActive(SoundsManager.Instance.SoundsActive);
    }

    #region STATUS BAR

	private void Awake()
	{
		// Both lists are created here, replacing any flyersList contents set in the inspector, so
		// OnHide and InitMap always find a list.
		junctionsList = new List<GameObject>();
		flyersList = new List<GameObject>();
	}

	private Vector3 GetMapPos(float _trackpos)
	{
		// Maps a track position linearly between the start and end markers. For example, track
		// length 200 and position 50 give a point a quarter of the way along. Positions outside 0
		// to the track length are not clamped and land beyond the markers.
		return startTrackPosGo.transform.position + (endTrackPosGo.transform.position - startTrackPosGo.transform.position) * (_trackpos * trackLengthInv);
	}

	private void InitMap()
	{
        // Recomputed on every show, so a different track length takes effect.
        trackLengthInv = 1.0f / (GameManager.Instance.track.trackInfoLenght);

		// Delete lasts
		for(int i = 0; i < junctionsList.Count; i++)
		{
			Destroy(junctionsList[i]);
		}
		junctionsList = new List<GameObject>();

		int c = GameManager.Instance.track.trackInfoJunctionsTrackPos.Count;
		for( int i=0; i<c; i++ )
        {
            GameObject junction = Instantiate(portalCheckPrefab) as GameObject;
			junction.transform.parent = playerCheck.transform.parent;
			junction.transform.position = GetMapPos( GameManager.Instance.track.trackInfoJunctionsTrackPos[i] );
			// One below the player marker's sorting order, so the player marker draws over the
			// junctions.
			junction.GetComponent<SpriteRenderer>().sortingOrder = playerCheck.GetComponent<SpriteRenderer>().sortingOrder-1;
			junctionsList.Add( junction );
        }

	}

	private void UpdateMap()
	{
        // The marker is shifted 0.06 world units along x from the mapped point.
        playerCheck.transform.position = GetMapPos(GameManager.Instance.playerTrackData.TrackPosition) + new Vector3(0.06f, 0.0f, 0.0f);
	}

	public void SwapPlayerCheckSprite(int id)
	{
		playerCheck.GetComponent<SpriteRenderer>().sprite = GetPlayerCheckSprite( id );
	}

	/// <summary>
	/// Maps vehicle index 0 to 4 to a sprite name, and any other index uses the same name as 4. The
	/// array is then scanned by name, with the last match winning. checksSprites[0] is returned if
	/// nothing matches, so the array must not be empty.
	/// </summary>
	private Sprite GetPlayerCheckSprite(int idx)
	{
		Sprite sp = checksSprites[0];

		string spriteName = "light_white";
		switch( idx )
		{
		case 0:
			spriteName = "light_yel"; break;
		case 1:
			spriteName = "light_blue"; break;
		case 2:
			spriteName = "light_red"; break;
		case 3:
			spriteName = "light_green"; break;
		case 4:
			spriteName = "light_white"; break;
		}
		
		for( int i=0; i<checksSprites.Length; i++ )
		{
			if(checksSprites[i].name.Equals( spriteName ) )
				sp = checksSprites[i];
		}

		return sp;
	}

	#endregion
}
