/*
 * Represents one collectible on the track (a coin, a special power or a diamond) whose visible
 * model is a separate pooled instance reached through its PELBEDOR_Placeholder. When enabled, it
 * registers with BonusesManager, binds a TrackData to the current track and sizes its trigger
 * sphere; when disabled, it unregisters. BonusesManager calls UpdateMagnet each frame to ease this
 * object and its model toward the target. When a Player-tagged collider enters the trigger during
 * a race, it builds a BonusHit, notifies the model, the player and itself, and then deactivates
 * itself.
 */
using BT;
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(PELBEDOR_Placeholder))]
[RequireComponent(typeof(SphereCollider))]
public class PELBEDOR_Bonus : IntrusiveListNode<PELBEDOR_Bonus>
{
    public enum Type
    {
        Coin,
        Special,
        Diamond,
    };

    /// <summary>
    /// Payload sent to the player with OnBonusHit. increment is 2 for a doubled coin, 1 for a
    /// normal coin and 0 for specials and diamonds.
    /// </summary>
    public struct BonusHit
    {
        public Type type;
        public int  increment;
        public bool fromMagnet;
		public bool doubled;
    };

    /// <summary>
    /// Per-frame values shared by all bonuses, built once in BonusesManager.Update.
    /// </summary>
    public struct MagnetData
    {
        public PELBEDOR_Player player;
        public Transform  targetTranform;
        public float      sqRadius;
        public float      inverseMovementDuration;
        public float      currentTime;
    };

    public Type type;
	
	public Transform shadow;

    protected PELBEDOR_Placeholder                  placeholder;
    protected TrackData                        trackData;
    protected Vector3                          startPlaceholderLocalPosition;
    /// <summary>
    /// The magnet fields are set on the first frame of a pull and cleared by ResetBonus; they
    /// anchor the eased movement toward the target.
    /// </summary>
    protected float                            startMagnetTime;
    protected bool                             magnetActivated;
    protected Vector3                          startMagnetPoint = Vector3.zero;
    protected Vector3                          startPlaceholderMagnetPoint = Vector3.zero;
    /// <summary>
    /// -1 means no block configuration has been applied yet, so the next AfterSetupBlockNode runs
    /// unless it is also passed -1.
    /// </summary>
    protected int                              lastConfIndex = -1;
    protected PELBEDOR_Player.VehicleSpecialPower   specialPower;

    public float GetTrackPos()
    {
        return trackData.TrackPosition;
    }

    /// <summary>
    /// Maps the index to a power through PELBEDOR_Player.CarToVehicleSpecialPower and shows the
    /// matching icon on the model. OnBonusTaken later sends the stored power to the player and
    /// copies it to the rising copy.
    /// </summary>
    public void SetupBonusSpecial(int idx)
    {
        specialPower = PELBEDOR_Player.CarToVehicleSpecialPower(idx);
        placeholder.GetInstance().gameObject.GetComponentInChildren<PELBEDOR_BonusSpecialGfx>().SetupBonusSpecial(specialPower);
    }

    public PELBEDOR_PoolObject GetBonusInstance()
    {
        return placeholder.GetInstance();
    }

    /// <summary>
    /// Readies the bonus for reuse: clears the magnet state, puts the placeholder back at the local
    /// position captured in Awake, and forces the next AfterSetupBlockNode to run. If the object
    /// was inactive, SetActive(true) also runs OnEnable, which registers it with BonusesManager
    /// again.
    /// </summary>
    public void ResetBonus()
    {
        magnetActivated = false;
        startMagnetPoint = Vector3.zero;
        startMagnetTime = 0;
        
        this.gameObject.SetActive(true);

        if (placeholder != null)
        {
            placeholder.transform.localPosition = startPlaceholderLocalPosition;
        }

        lastConfIndex = -1;
    }

    public void AfterSetupBlockNode(int confIndex)
    {
        // Repeat calls with the same index are skipped, so the model receives
        // PELBEDOR_AfterSetupBlockNode once per change; in PELBEDOR_BonusGfx that message records
        // the resting pose.
        if(confIndex == lastConfIndex)
            return;

        lastConfIndex = confIndex;
        placeholder.GetInstance().gameObject.SendMessage("PELBEDOR_AfterSetupBlockNode");
    }

    public void UpdateMagnet(MagnetData data)
    {
        // Once a pull has started, magnetActivated keeps it going even after the player's magnet
        // for this type ends, until ResetBonus clears the flag.
        if (data.player.IsMagnetActiveFor(this.type) || magnetActivated)
        {
            Vector3 targetPos                   = data.targetTranform.position;
            Vector3 currentPos                  = this.transform.position;
            Vector3 d                           = targetPos - currentPos;
            // Squared distance, compared with data.sqRadius. A bonus 10 units away gives 100,
            // which is inside the default 225. The bonus moves only on frames when it is within
            // the radius.
            float   sqDist                      = Vector3.Dot(d, d);
            
            // REMARK: Copy position to avoid issues with Instrusive List
            if (sqDist <= data.sqRadius)
            {
                // magnet is activated but it's the first update since when OnTriggerEnter has been activated
                if(magnetActivated == false)
                {
                    magnetActivated             = true;
                    startMagnetPoint            = currentPos;
                    startPlaceholderMagnetPoint = placeholder.GetInstance().transform.position;
                    startMagnetTime             = data.currentTime;
                }
                
                Vector3 endPoint = targetPos;
                // The model is aimed 0.6 units above the target point, while this object is aimed
                // at the point itself.
                Vector3 endPlaceholderPoint = targetPos + Vector3.up * 0.6f;
            
                // Progress reaches 1 after magnetMovementDuration seconds; 0.5 s into a 1 s pull
                // gives 0.5 before easing.
                float   t  = (data.currentTime - startMagnetTime) * data.inverseMovementDuration;
                        t  = DALTETEC.Math.DALTETECEasing.EaseInOutQuint(t, 0.0f, 1.0f, 1.0f);
                        
                this.transform.position = Vector3.Lerp(startMagnetPoint, endPoint, t);
                placeholder.GetInstance().transform.position = Vector3.Lerp(startPlaceholderMagnetPoint, endPlaceholderPoint, t);
            }
        }
    }

    /// <summary>
    /// A coin's increment depends on its model's PELBEDOR_BonusGfx: 2 if that model is doubled,
    /// otherwise 1.
    /// </summary>
    protected void FillBonusHitFromTrigger(out BonusHit hit)
    {
        hit             = new BonusHit();
        hit.type        = type;
        hit.fromMagnet  = false;

        switch(type)
        {
        case Type.Coin:
			hit.doubled = placeholder.GetInstance().gameObject.GetComponent<PELBEDOR_BonusGfx>().IsDoubled();
			hit.increment = hit.doubled ? 2 : 1;
            break;
        case Type.Special:
        case Type.Diamond:
            hit.increment = 0;
			hit.doubled = false;
            break;
        }        
    }

    /// <summary>
    /// Same as FillBonusHitFromTrigger except that fromMagnet is true; OnTriggerEnter picks it once
    /// a magnet pull has started.
    /// </summary>
    protected void FillBonusHitFromMagnet(out BonusHit hit)
    {
        hit             = new BonusHit();
        hit.type        = type;
        hit.fromMagnet  = true;

        switch(type)
        {
        case Type.Coin:
			hit.doubled	  = placeholder.GetInstance().gameObject.GetComponent<PELBEDOR_BonusGfx>().IsDoubled();
			hit.increment = hit.doubled ? 2 : 1;
            break;
        case Type.Special:
        case Type.Diamond:
            hit.increment = 0;
			hit.doubled = false;
            break;
        }        
    }

    /// <summary>
    /// Runs through the SendMessage in OnTriggerEnter. It spawns a new pooled copy of the matching
    /// model at the current model's transform and sends it StartGoingUp, which starts the rising
    /// animation and the pickup sound on that copy. For a special, the player receives
    /// OnBonusSpecial with the stored power first.
    /// </summary>
    private void OnBonusTaken (bool fromMagnet = false)
    {
        switch(type)
        {
        case Type.Coin:
			PELBEDOR_PoolObject coin = PELBEDOR_Track.Instance.Instantiate(PELBEDOR.PELBEDOR_Objects.BonusCoin);
			coin.transform.position = placeholder.GetInstance().transform.position;
			coin.transform.rotation = placeholder.GetInstance().transform.rotation;
			coin.transform.localScale = placeholder.GetInstance().transform.localScale;			
			coin.gameObject.SendMessage("StartGoingUp", type);
            break;
        case Type.Special:
            {
                GameManager.Instance.player.SendMessage("OnBonusSpecial", specialPower);

                PELBEDOR_PoolObject special = PELBEDOR_Track.Instance.Instantiate(PELBEDOR.PELBEDOR_Objects.BonusSpecial);
                special.transform.position  = placeholder.GetInstance().transform.position;
                special.transform.rotation  = placeholder.GetInstance().transform.rotation;
                special.transform.localScale = placeholder.GetInstance().transform.localScale;
                special.gameObject.SendMessage("StartGoingUp", type);
                // The copy is a separate pool instance, so its icon and sound are set again to
                // match specialPower.
                special.gameObject.GetComponentInChildren<PELBEDOR_BonusSpecialGfx>().SetupBonusSpecial(specialPower);
            }
            break;
        case Type.Diamond:
            {
                PELBEDOR_PoolObject diamond      = PELBEDOR_Track.Instance.Instantiate(PELBEDOR.PELBEDOR_Objects.BonusDiamond);
                diamond.transform.position  = placeholder.GetInstance().transform.position;
                diamond.transform.rotation  = placeholder.GetInstance().transform.rotation;
                diamond.transform.localScale = placeholder.GetInstance().transform.localScale;
                diamond.gameObject.SendMessage("StartGoingUp", type);
            }
            break;
        }
    }

    // ======================================================
    // MAIN
    // ======================================================
    private void Awake()
    {
        placeholder                     = this.gameObject.GetComponent<PELBEDOR_Placeholder>();
        trackData                       = this.gameObject.AddComponent<TrackData>();

        // Captured once, so ResetBonus can undo any magnet movement of the placeholder.
        startPlaceholderLocalPosition   = placeholder.transform.localPosition;
    }

    private void OnEnable()
    {
        // Runs on every reactivation of a pooled bonus, and each run adds the bonus to both
        // counters in BonusesManager.
        BonusesManager.Instance.AddBonus(this);

        if (null != trackData)
        {
            trackData.track                 = GameManager.Instance.track.gameObject.GetComponent<Track>();
            trackData.ForceUpdate();
        }

        // Specials get a larger trigger (radius 2) than coins and diamonds (1.25), so they are
        // picked up from farther away.
        GetComponent<SphereCollider>().radius = (Type.Special == type) ? 2.0f : 1.25f; 
    }

    private void OnDisable()
    {
        // Skips removal when no manager instance exists.
        if (null != BonusesManager.Instance)
        {
            BonusesManager.Instance.RemoveBonus(this);
        }
    }

    /// <summary>
    /// The final SetActive(false) runs OnDisable, which removes this bonus from BonusesManager and
    /// lowers its type count, so IsInWorld can turn false right after a pickup.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        // Outside the Race state, the trigger does nothing and the bonus cannot be collected.
        if(GameManager.Instance.GetState() != GameManager.GameState.Race)
            return;               

        BonusHit hit;

        // The hit is built before the tag check, but only a collider tagged Player receives it.
        if(magnetActivated)
            FillBonusHitFromMagnet(out hit);
        else
            FillBonusHitFromTrigger(out hit);

        // Send the message to the player
        if(collider.gameObject.CompareTag("Player"))
        {
            // Notify the bonus about the event from the player
            placeholder.GetInstance().gameObject.BroadcastMessage("OnBonusTaken", false, SendMessageOptions.DontRequireReceiver);

            // Notify the player about the event
            collider.gameObject.SendMessage("OnBonusHit", hit);

            // Notify this bonus about the event
            this.gameObject.SendMessage("OnBonusTaken", false, SendMessageOptions.DontRequireReceiver);

            // Make the bonus not visible/active
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// For coins during a race, this reports a miss when the player has passed the coin by more
    /// than 2 track units and the coin lies beyond lastChainBonusTrackPos. For example, going
    /// forward with the coin at 50, the player at 53 and lastChainBonusTrackPos at 40, it reports a
    /// miss. The check repeats every frame while those conditions hold and the coin stays enabled.
    /// </summary>
    private void Update()
    {
        if (GameManager.Instance.GetState() == GameManager.GameState.Race &&
            type == Type.Coin)
        {
            if (GameManager.Instance.ComingBack)
            {
                // While coming back, both comparisons are mirrored: the coin must be more than 2
                // units above the player's track position and below lastChainBonusTrackPos.
                if((trackData.TrackPosition - 2 > GameManager.Instance.playerTrackData.TrackPosition) &&
                    trackData.TrackPosition < GameManager.Instance.lastChainBonusTrackPos)
                {
                    GameManager.Instance.NotifyBonusCoinMissed();
                }
            }
            else
            {
                if((trackData.TrackPosition + 2 < GameManager.Instance.playerTrackData.TrackPosition) && 
                    trackData.TrackPosition > GameManager.Instance.lastChainBonusTrackPos)
                {
                    GameManager.Instance.NotifyBonusCoinMissed();
                }
            }
        }
    }

} // class PELBEDOR_Bonus
