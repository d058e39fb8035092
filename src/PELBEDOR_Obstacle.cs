/*
 * Drives a pooled track obstacle. SetupObstacle poses its animation in one of three modes, places
 * it on the track and restores its destroyed state. Update then starts the enter or loop clip once
 * the player comes within range along the track. An electric wave pauses the obstacle and keeps an
 * unstarted one from ever starting. A missile hit stops it, reports its block id to the track and
 * hides it.
 */
using UnityEngine;

public class PELBEDOR_Obstacle : MonoBehaviour 
{
    [System.NonSerialized] public bool enterAnim;
    [System.NonSerialized] public bool loopAnim;
    [System.NonSerialized] public float angle;

    public string enterAnimName;
    public string loopAnimName;

    public float enterAnimSpeed;
    public float loopAnimSpeed;

    public float activationDistance = 100.0f;

    Animation	anim;
    TrackData 	trackData;
    int			blockId;
	
    bool		started;

    bool		destroyed;

    /// <summary>
    /// Set by an electric wave, this blocks activation in Update until the next SetupObstacle.
    /// </summary>
    bool freezed;
	
    void Awake ()
    {
        anim = GetComponentInChildren<Animation>();
        trackData = GetComponent<TrackData>();
    }

    public void SetupObstacle(bool _enterAnim, bool _loopAnim, float _angle, int _blockId, bool _destroyed)
    {
        Debug.Log ("SetupObstacle _blockId " + _blockId + " _destroyed " + _destroyed + " _enterAnim " + _enterAnim + " " + _loopAnim + " " + name);
        trackData.track = GameManager.Instance.track.gameObject.GetComponent<Track>();

        enterAnim = _enterAnim;
        loopAnim = _loopAnim;
        angle = _angle;
        // Enter mode holds the first frame of the enter clip and hides the animated child until
        // Update starts it.
        if (this.enterAnim)
        {
            if (this.anim != null)
            {
                this.anim.Play(enterAnimName);
                this.anim[enterAnimName].time = 0.0f;
                this.anim[enterAnimName].speed = 0.0f;
                this.anim.Sample();
                this.anim.gameObject.SetActive(false);
            }
        }
        else if (this.loopAnim)
        {
            if (this.anim != null)
            {
                // Loop mode poses the end of the enter clip, then holds the loop clip's first
                // frame, paused.
                this.anim.Play(this.enterAnimName);
                this.anim[enterAnimName].normalizedTime = 1.0f;
                this.anim.Sample();
                this.anim.Play(this.loopAnimName);
                this.anim[this.loopAnimName].time = 0.0f;
                this.anim[this.loopAnimName].speed = 0.0f;
                this.anim.Sample();
            }
        }
        else
        {
            if (this.anim != null)
            {
                // Static mode shows only the final pose of the enter clip.
                this.anim.Play(this.enterAnimName);
                this.anim[this.enterAnimName].normalizedTime = 1.0f;
                this.anim.Sample();
            }
        }
        this.started = false;
        this.trackData.ForceUpdate();
        // Resetting from the placeholder's rotation first applies a reused object's angle fresh,
        // not on top of its previous angle.
        this.transform.rotation = this.GetComponent<PELBEDOR_PoolObject>().placeholder.transform.rotation;
        // Then it turns the obstacle by angle degrees about the tangent from trackData, which
        // ForceUpdate has just refreshed.
        this.transform.rotation = Quaternion.AngleAxis(_angle, this.trackData.TokenTangent) * this.transform.rotation;

        this.blockId = _blockId;
        this.destroyed = _destroyed;
        if (this.destroyed)
        {
            gameObject.SetActive(false);
        }

        freezed = false;
    }

    public void OnObstacleHit(bool withShield)
    {
        Debug.Log ("OnObstacleHit " + withShield);
    }
    
    void OnMissileHit(Vector3 pos)
    {
        Debug.Log ("OnMissileHit");

        if (anim != null)
        {
            anim.Stop();
        }
		
        // Marking it destroyed stops Update from touching the hidden object.
        this.destroyed = true;

        GameManager.Instance.track.NotifyObstacleDestruction(blockId);

        gameObject.SetActive(false);
    }

    void OnElectricWave ()
    {
        freezed = true;

        if (anim != null)
        {
            // Pauses whichever clip is running by zeroing its speed.
            if (anim.IsPlaying(enterAnimName))
            {
                anim[enterAnimName].speed = 0.0f;
            }
            else if (anim.IsPlaying(loopAnimName))
            {
                anim[loopAnimName].speed = 0.0f;
            }
        }

        PELBEDOR_Obstacle_ElectroFx[] fx = GetComponentsInChildren<PELBEDOR_Obstacle_ElectroFx>();
        foreach (PELBEDOR_Obstacle_ElectroFx f in fx)
        {
            f.StartFx();
        }
    }
	
    void Update ()
    {
        if (destroyed)
        {
            return;
        }

        if (anim == null)
        {
            return;
        }

        if (!started)
        {
            bool start = false;

            if (!freezed)
            {
                if (GameManager.Instance.ComingBack)
                {
                    // When heading back, the gap is measured the other way. A negative gap, with
                    // the obstacle already behind the player, also passes. Loop obstacles start
                    // from farther off: with activationDistance 100, the limit is 150.
                    start = (((GameManager.Instance.playerTrackData.TrackPosition - trackData.TrackPosition) < activationDistance * (loopAnim?1.5f:1.0f)));
                }
                else
                {
                    start = (((trackData.TrackPosition - GameManager.Instance.playerTrackData.TrackPosition) < activationDistance * (loopAnim?1.5f:1.0f)));
                }
            }

            if (start)
            {
                started = true;
                if (enterAnim)
                {
                    anim.gameObject.SetActive(true);

                    anim[enterAnimName].speed = enterAnimSpeed;
                    anim.Play(enterAnimName);
                }
                else if (loopAnim)
                {
                    anim[loopAnimName].speed = loopAnimSpeed;
                    anim.Play(loopAnimName);
                }
            }
        }
        else
        {
            // An obstacle with both flags plays the enter clip first and switches to the loop clip
            // once the enter clip reaches its end.
            if (loopAnim && anim.IsPlaying(enterAnimName) && anim[enterAnimName].normalizedTime >= 1.0f)
            {
                anim[loopAnimName].speed = loopAnimSpeed;
                anim.Play(loopAnimName);
            }
        }
    }
}
