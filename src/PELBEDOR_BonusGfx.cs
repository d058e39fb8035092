/*
 * Animates a pooled bonus model through a small state machine, stepped by BonusesGfxManager
 * calling UpdateTransform each frame. Messages switch the state. PoolObject_AfterPlacing starts
 * Floating with a random phase, and PELBEDOR_AfterSetupBlockNode records the rest pose.
 * StartGoingUp begins the pickup animation, which follows the player and then frees the object to
 * its pool. StartDoubling or StartPopping play a bounce that returns to Floating. OnEnable sets
 * Disabled so nothing moves until placement, and OnDisable restores scale and clears the doubled
 * and popping flags for reuse.
 */
using BT;
using UnityEngine;

[RequireComponent(typeof(PELBEDOR_PoolObject))]
public class PELBEDOR_BonusGfx : IntrusiveListNode<PELBEDOR_BonusGfx>
{
    public struct GfxData
    {
        public float frequency;
        public float amplitude;
        public float angularVelocity;
        public float goingUpAngularVelocity;
        public float goingUpDuration;
    } // struct GfxData

    public enum State
    {
        Disabled,
        Floating,
        GoingUp,
		DoublingUpOrPopping
    } // enum State

    public bool rotateWhileFloating = true;
	public Color fxColor;

    protected State state;
    protected Vector3 startPosition;
    protected Quaternion startRotation;
    protected Vector3 scaleBeforeGoingUp;
    protected Vector3 prevShadowPos;
    /// <summary>
    /// Random offset in [0, π], so bonuses placed together bob out of step.
    /// </summary>
    protected float phase;
    /// <summary>
    /// Time origin for the current animation, reset by placement and by StartGoingUp; the doubling
    /// and popping bounce keeps it and uses startDoublingTime instead.
    /// </summary>
    protected float spawnTime;
    protected Vector3 playerPosAtSpawnTime;
    protected Quaternion playerRotAtSpawnTime;
    protected PELBEDOR_PoolObject poolObject;
    protected Transform shadow;
    protected bool fxSpawned;
	protected Vector3 startLocalScale;
	protected Vector3 goingUpLinearSpeed;
	/// <summary>
	/// Read by PELBEDOR_Bonus, where it makes a coin worth 2.
	/// </summary>
	protected bool doubleBonusActive;
	protected bool bonusPopping;
	protected float startDoublingTime;
	protected float offsetY;
	protected Vector3 playerLocalPosForGoingUp;
	protected Quaternion playerLocalRotForGoingUp;

    public bool IsDoubled()
    {
        return doubleBonusActive;
    }

    public void UpdateTransform(GfxData data)
    {
        if (State.Disabled == state)
            return;

        float t = TimeManager.Instance.MasterSource.TotalTime - spawnTime;
        switch (state)
        {
        case State.Floating:
            {
                // Bobs along the object's own up axis. An amplitude of 0.6 swings the offset
                // between -0.6 and +0.6, with one cycle every 2π/frequency seconds (about 6.3 s at
                // frequency 1).
                Vector3 offset = transform.up * Mathf.Cos(phase + 
                                                          t * data.frequency) * data.amplitude;
                transform.position = startPosition + offset + transform.up * offsetY;

                if(rotateWhileFloating)
                {
	                // The angle grows from placement time; at 180 degrees per second, the model
	                // turns once every 2 seconds.
	                Quaternion rotation = Quaternion.AngleAxis(data.angularVelocity * t,
	                                                           Vector3.up);
	                transform.rotation = startRotation * rotation;
	            }
            }
            break;
        case State.GoingUp:
            {
                float easedT = DALTETEC.Math.DALTETECEasing.EaseInQuad(t, 0.0f, 1.0f, data.goingUpDuration);

                // Recomputed from the player's current transform every frame, so the model stays
                // fixed to the moving vehicle. It is offset along the player's down axis by the
                // length of goingUpLinearSpeed times the eased value, which is 10 units at the end
                // with the default speed.
                transform.position = GameManager.Instance.player.transform.TransformPoint(playerLocalPosForGoingUp) -
                                     GameManager.Instance.player.transform.up * goingUpLinearSpeed.magnitude * easedT;
                
                transform.rotation = GameManager.Instance.player.transform.rotation * playerLocalRotForGoingUp;
                
                // Shrinks toward zero scale as the eased value approaches 1.
                transform.localScale = scaleBeforeGoingUp * (1.0f - Mathf.Clamp01(easedT));

                if (!fxSpawned && t >= data.goingUpDuration * 0.8f)
                    fxSpawned = true;

                // At 80% of goingUpDuration (0.8 s by default), EndGoingUp restores the pre-rise
                // scale and the object goes back to its pool.
                if (t >= data.goingUpDuration * 0.8f)
                {
                    gameObject.SendMessage("EndGoingUp");
                    poolObject.PoolCollection.Free(poolObject);
                }
            }
            break;
		case State.DoublingUpOrPopping:
			{
				// Time since StartDoubling or StartPopping, kept separate from t so the bob and
				// spin continue without a jump.
				float hookedT = TimeManager.Instance.MasterSource.TotalTime - startDoublingTime;
				Vector3 offset = transform.up * Mathf.Cos(phase + t * data.frequency) * data.amplitude;
	            Quaternion rotation = Quaternion.AngleAxis(data.angularVelocity * t, Vector3.up);
				// Doubling lifts the model by up to 0.3 and bounces its scale from 1 toward 1.65
				// over 0.65 s; popping keeps it level and bounces its scale from 0 toward 1.5.
				offsetY = bonusPopping ? 0.0f : DALTETEC.Math.DALTETECEasing.EaseOutBounce(hookedT, 0.0f, 0.3f, 0.65f);
	
				float scale = DALTETEC.Math.DALTETECEasing.EaseOutBounce(hookedT, bonusPopping ? 0.0f : 1.0f, bonusPopping ? 1.5f : 0.65f, 0.65f);
				transform.position = startPosition + offset + transform.up * offsetY;
	            transform.rotation = startRotation * rotation;
				transform.localScale = startLocalScale * scale;

		        // After 0.65 s, the final offset and scale are fixed and the state returns to
		        // Floating. Floating still adds offsetY and leaves scale alone, so a doubled coin
		        // keeps floating 0.3 higher at 1.65 times its size.
		        if (hookedT >= 0.65f)
		        {
					offsetY = bonusPopping ? 0.0f : 0.3f;
					scale = bonusPopping ? 1.5f : 1.65f;
					transform.localScale = startLocalScale * scale;
					state = State.Floating;
				}
			}
			break;
        }
    }

    private void PoolObject_AfterPlacing()
    {
        phase = Random.Range(0.0f, Mathf.PI);
        spawnTime = TimeManager.Instance.MasterSource.TotalTime;
        state = State.Floating;
    }

    /// <summary>
    /// Records the shadow position from the owning PELBEDOR_Bonus, and takes the current transform
    /// as the rest pose that Floating bobs and spins around.
    /// </summary>
    private void PELBEDOR_AfterSetupBlockNode()
    {
        if(null != poolObject.placeholder)
        {
            shadow              = poolObject.placeholder.GetComponent<PELBEDOR_Bonus>().shadow;  
            if(shadow != null)
            	prevShadowPos       = shadow.position;
        }
        
        startPosition       = transform.position;
        startRotation       = transform.rotation;

        transform.position  = startPosition;
        transform.rotation  = startRotation;
    }

    /// <summary>
    /// Returns the shadow to the position recorded at block setup before the model leaves the
    /// scene.
    /// </summary>
    private void PoolObject_BeforeRemoving()
    {
        if(shadow != null)
        	shadow.position = prevShadowPos;
    }

	private void StartGoingUp()
	{
		spawnTime = TimeManager.Instance.MasterSource.TotalTime;
		startPosition = transform.position;
		startRotation = transform.rotation;
		scaleBeforeGoingUp = transform.localScale;

		playerPosAtSpawnTime = GameManager.Instance.player.transform.position;
		playerRotAtSpawnTime = Quaternion.FromToRotation(transform.up, GameManager.Instance.player.transform.up);

		// Stores the model's position and heading relative to the player, so UpdateTransform can
		// keep it attached while it rises.
		playerLocalPosForGoingUp = GameManager.Instance.player.transform.InverseTransformPoint(transform.position);        
		playerLocalRotForGoingUp = Quaternion.FromToRotation(GameManager.Instance.player.transform.forward, transform.forward);

		goingUpLinearSpeed = BonusesGfxManager.Instance.goingUpLinearSpeed;
		state = State.GoingUp;

		fxSpawned = false;
	}

	private void EndGoingUp()
	{
		transform.localScale = scaleBeforeGoingUp;
	}
	private void StartDoubling()
	{
		// Ignored while a bounce is running or when the coin is already doubled. Popping clears
		// doubleBonusActive, so a coin can be doubled again after a pop.
		if(state == State.DoublingUpOrPopping || doubleBonusActive)
			return;

		state = State.DoublingUpOrPopping;
		doubleBonusActive = true;
		bonusPopping = false;
		startDoublingTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	private void StartPopping()
	{
		// Popping also clears doubleBonusActive, so a popped coin counts as 1 in PELBEDOR_Bonus.
		if(state == State.DoublingUpOrPopping || bonusPopping)
			return;

		state = State.DoublingUpOrPopping;
		doubleBonusActive = false; 
		bonusPopping = true;
		startDoublingTime = TimeManager.Instance.MasterSource.TotalTime;
	}

    private void Awake()
    {
        poolObject = gameObject.GetComponent<PELBEDOR_PoolObject>();
		startLocalScale = gameObject.transform.localScale;
    }

    private void OnEnable()
    {
        // Starts as Disabled so UpdateTransform skips this object until PoolObject_AfterPlacing
        // sets Floating.
        state = State.Disabled;
        BonusesGfxManager.Instance.AddBonusGfx(this);
    }

    private void OnDisable()
    {
		// Resets the doubled look and flags, so a reused instance starts as a plain model at its
		// original scale.
		doubleBonusActive = false;
		bonusPopping = false;
		transform.localScale = startLocalScale;
		offsetY = 0;
        if (null != BonusesGfxManager.Instance)
        {
            BonusesGfxManager.Instance.RemoveBonusGfx(this);
        }
    }

} // class PELBEDOR_BonusGfx
