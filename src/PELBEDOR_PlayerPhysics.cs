/*
 * Moves the player along the track each frame. Vel.y advances TrackData's position along the
 * current branch, while Vel.x plus a slope-driven slide moves linearTrasversal, which is wrapped
 * and turned into a point on the track surface by PELBEDOR_TokenInfo.Compute3dWorldData. Nothing
 * moves until SetActive(true), and then only in the Race and Death states. When ComingBack is set,
 * forward motion, lateral control and slide are all mirrored by a sign of -1.
 */
using UnityEngine;

public class PELBEDOR_PlayerPhysics : MonoBehaviour
{
    public Vector2 MaxVel;
    public Vector2 Acc;
    public Vector2 Dec;

    public Vector2 Vel;

    GameManager gameManager;

    PELBEDOR_Player player;
    PELBEDOR_PlayerInputs playerInputs;

    float linearTrasversal;

    public float LinearTrasversal
    {
        get { return linearTrasversal; }
    }

    TrackData trackData;

    bool isActive;

    float maxVelY;
    float slideVel;

    /// <summary>
    /// Clears lateral and slide speed but keeps forward speed.
    /// </summary>
    public void SetActive(bool value)
    {
        isActive = value;
        slideVel = 0;
        Vel.x = 0;
    }

    /// <summary>
    /// Predicts the surface point and normal dist along the track at the current linearTrasversal;
    /// when inactive it just returns the current transform.
    /// </summary>
    public void GetFutureState(float dist, out Vector3 futurePos, out Vector3 futureNormal)
    {
        if (!isActive)
        {
            futurePos = transform.position;
            futureNormal = transform.up;
            return;
        }
        Vector3 pos = Vector3.zero, tan = Vector3.zero;
        // Looks ahead by dist: backwards when coming back.
        Token tok = trackData.Token.TrackBranch.EvaluateAt(trackData.TrackPosition + dist * (gameManager.ComingBack ? -1f : 1f), 0, ref pos, ref tan);
        float longitudinal, trasversal;
        tok.WorldToToken(pos, out longitudinal, out trasversal);
        PELBEDOR_TokenInfo ti = tok.gameObject.GetComponent<PELBEDOR_TokenInfo>();
        PELBEDOR_TokenInfo.Compute3dWorldData(pos, linearTrasversal, longitudinal, tan, ti, out futurePos, out futureNormal);
    }

    /// <summary>
    /// Forward speed starts at the level's minimum and gains speed at a rate that reaches the
    /// maximum after the time a run at the average speed takes. Example below level 6 with a track
    /// length of 1150: the average is 57.5, the run takes 20 seconds, and acceleration is 15/20 =
    /// 0.75 per second.
    /// </summary>
    void StartRunning()
    {
        float maxSpeed = 70;
        float minSpeed = 50;
        if (PELBEDOR_PersistentData.Instance.GetCurrentLevel() < 6)
        {
            maxSpeed = 65;
            minSpeed = 50;
        }
        else if (PELBEDOR_PersistentData.Instance.GetCurrentLevel() < 12)
        {
            maxSpeed = 70;
            minSpeed = 55;
        }
        else
        {
            maxSpeed = 75;
            minSpeed = 60;
        }
		float averageSpeed = (maxSpeed + minSpeed) * 0.5f;
		float dist = GameManager.Instance.track.trackInfoLenght;
        float seconds = dist / averageSpeed;
        float acc = (maxSpeed - minSpeed) / seconds;
        MaxVel.y = maxSpeed;
        Acc.y = acc;
        Vel.y = minSpeed;
    }

    void OnFinish()
    {
        transform.position = new Vector3(0.0f, -6.25f, 1.25f);
        transform.LookAt(transform.position + trackData.TokenTangent, Vector3.up);
    }

    void Awake()
    {
        Vel = Vector2.zero;
        maxVelY = MaxVel.y;
        slideVel = 0;
        gameManager = Manager<GameManager>.Get();
        player = GetComponent<PELBEDOR_Player>();
        playerInputs = GetComponent<PELBEDOR_PlayerInputs>();
        trackData = GetComponent<TrackData>();
        isActive = false;
    }

    void Update()
    {
        // Retries fetching the GameManager and skips this frame until it exists.
        if (gameManager == null)
        {
            gameManager = Manager<GameManager>.Get();
            return;
        }

        if (!isActive)
            return;

        if (TimeManager.Instance.MasterSource.IsPaused)
            return;

        if (gameManager.GetState() != GameManager.GameState.Race && gameManager.GetState() != GameManager.GameState.Death)
            return;

        float masterDeltaTime = TimeManager.Instance.MasterSource.DeltaTime;
        float sign = 1;
        if (gameManager.ComingBack)
        {
            sign = -1;
        }

        Vector3 trackPos = Vector3.zero, worldP = Vector3.zero;
        // Speed as a fraction of 80; it scales lateral acceleration, the lateral cap and the
        // slide.
        float velPerc = Vel.y / 80f;
        if (gameManager.GetState() != GameManager.GameState.Death)
        {
            // Boosting multiplies forward acceleration by 30. maxVelY is the live speed cap; it
            // follows MaxVel.y, or 1.3 times it while boosting, at 8 units per second, so cap
            // changes take effect gradually.
            float accY = playerInputs.Boosting ? Acc.y * 30 : Acc.y;
            maxVelY = Mathf.MoveTowards(maxVelY, playerInputs.Boosting ? MaxVel.y * 1.3f : MaxVel.y, masterDeltaTime * 8);
            Vel.y += accY * masterDeltaTime;
            if (Vel.y > maxVelY)
            {
                Vel.y = maxVelY;
            }
        }
       
        else if (gameManager.GetState() == GameManager.GameState.Death)
        {
            // On death the forward speed falls by Dec.y per second down to 0.
            Vel.y -= Dec.y * masterDeltaTime;
            if(Vel.y < 0)
                Vel.y = 0;
        }

        if (gameManager.GetState() != GameManager.GameState.Death && playerInputs.PressingSteering)
        {
			// Steering against the current lateral motion zeroes Vel.x first, so reversing is
			// immediate; the cap is MaxVel.x times velPerc.
			if (Mathf.Sign (sign * playerInputs.Steering) != Mathf.Sign (Vel.x))
            {
                Vel.x = 0f;
            }
            Vel.x += sign * Acc.x * masterDeltaTime * Mathf.Sign(playerInputs.Steering) * velPerc;
            if (Mathf.Abs(Vel.x) > MaxVel.x * velPerc)
            {
                Vel.x = Mathf.Sign(Vel.x) * MaxVel.x * velPerc;
            }
        }
        else
        {
            // Without steering, or when dead, lateral speed decays by Dec.x per second toward 0
            // and keeps its sign.
            float absVel = Mathf.Abs(Vel.x);
            absVel -= Dec.x * masterDeltaTime;
            if (absVel < 0)
                absVel = 0;
            Vel.x = Mathf.Sign(Vel.x) * absVel;
        }
        Vector3 trackBinormal = Vector3.zero;
        // Samples the track binormal Vel.y*0.25 ahead; its alignment with the player's sideways
        // axis sets a slide acceleration, which slideVel approaches at 7 per second.
        trackData.track.EvaluateAt(trackData.TrackBranch, trackData.TrackPosition + Vel.y *0.25f*sign, 0, trackData.branchesMask, ref worldP, ref trackBinormal);
        float dot = Vector3.Dot(trackBinormal, Vector3.Cross(trackData.TokenTangent, transform.up));
        float slideAcc = sign * dot * 60 * velPerc;
        if (gameManager.GetState() == GameManager.GameState.Finish)
        {
            slideAcc = 0;
        }
        slideVel = Mathf.MoveTowards(slideVel, slideAcc, masterDeltaTime * 7);
        float radius = 5f;
        bool infinite = true;
        // Lateral speed in world units is divided by the circumference of a radius-5 circle, about
        // 31.4. The result is wrapped into -1..1 by adding or subtracting 2, so 1.05 becomes
        // -0.95.
        linearTrasversal += (Vel.x + slideVel) * masterDeltaTime / (2 * Mathf.PI * radius);
        if (linearTrasversal > 1f)
        {
            if (infinite)
            {
                linearTrasversal = -2 + linearTrasversal;
            }
            else if (gameManager.GetState() == GameManager.GameState.Race)
            {
                GameManager.Instance.Die();
            }
        }
        else if (linearTrasversal < -1f)
        {
            if (infinite)
            {
                linearTrasversal = 2 + linearTrasversal;
            }
            else if (gameManager.GetState() == GameManager.GameState.Race)
            {
                GameManager.Instance.Die();
            }
        }

        // Track position never goes below 0, for example when coming back past the start.
        float newTrackPos = trackData.TrackPosition + sign * Vel.y * masterDeltaTime;
        if (newTrackPos < 0)
        {
            newTrackPos = 0;
        }
        // worldP is reused as the tangent output here. ForceUpdate refreshes TrackData so that
        // Token, Longitudinal and TokenTangent match the new position before they are read.
        trackData.track.EvaluateAt(trackData.TrackBranch, newTrackPos, 0, trackData.branchesMask, ref trackPos, ref worldP);
        transform.position = trackPos;
        trackData.ForceUpdate();

        Vector3 worldUp = Vector3.up;
        Vector3 futurePos = Vector3.zero;
        PELBEDOR_TokenInfo tInfo = trackData.Token.gameObject.GetComponent<PELBEDOR_TokenInfo>();
        PELBEDOR_TokenInfo.Compute3dWorldData(trackPos, linearTrasversal, trackData.Longitudinal, trackData.TokenTangent, tInfo, out futurePos, out worldUp);
        transform.position = futurePos;

        // Faces along the tangent, reversed when coming back.
        transform.LookAt(futurePos + (gameManager.GetState() == GameManager.GameState.Finish ? worldP : sign * worldP), worldUp);
    }
}
