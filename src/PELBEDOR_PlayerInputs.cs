/*
 * Turns the chosen input scheme into per-frame Steering, Boosting and PressingSteering values for
 * other components to read. Steering and Boosting are cleared at the start of every Update and set
 * only in the Race state, when time is neither paused nor stopped and isRunning is set. The event
 * handlers switch isRunning off for death and inversion and back on at start and after inversion.
 */
using UnityEngine;

public class PELBEDOR_PlayerInputs : MonoBehaviour
{
    [System.NonSerialized]
    public float Steering;
    [System.NonSerialized]
    public bool Boosting;
    [System.NonSerialized]
    public bool PressingSteering;

    /// <summary>
    /// Set from outside this class and read here for the tilt and button schemes.
    /// </summary>
    [System.NonSerialized]
    public bool InputBoosting;
    [System.NonSerialized]
    public bool InputLeft;
    [System.NonSerialized]
    public bool InputRight;

    [System.NonSerialized]
    public float tilt;

    bool isRunning;

    public float tiltSmooth = 8;

    void StartGame(GameManager.StartGameFlags flags)
    {
    }

    void StartRunning()
    {
        isRunning = true;
    }

    void EndRunning()
    {
        isRunning = false;
    }

    void OnEndIntro()
    {
        isRunning = true;
    }

    void OnDeath()
    {
        isRunning = false;
    }

    void OnInversion()
    {
        isRunning = false;
    }

    void OnEndInversion()
    {
        isRunning = true;
        Steering = 0;
    }

    void Awake()
    {
        isRunning = false;
    }

    void Update()
    {
        // PressingSteering is not cleared with the others, so it keeps its last value while input
        // is ignored.
        Steering = 0;
        Boosting = false;

        if (GameManager.Instance.GetState() != GameManager.GameState.Race)
            return;
        if (TimeManager.Instance.MasterSource.IsPaused || TimeManager.Instance.MasterSource.TimeMultiplier < 0.0001f || !isRunning)
            return;

        if (GameManager.InputType == GameManager.InputTypes.KEYS)
        {
            float h = Input.GetAxis("Horizontal");
            // A sign-preserving power curve boosts small inputs: h of 0.5 gives about 0.68.
            if (h >= 0)
            {
                Steering = Mathf.Pow(h, 0.55f);
            }
            else
            {
                Steering = -Mathf.Pow(-h, 0.55f);
            }
            PressingSteering = Mathf.Abs(h) > float.Epsilon;
            Boosting = Input.GetKey(KeyCode.X);
        }
        else if (GameManager.InputType == GameManager.InputTypes.TILT)
        {
            // Exponential smoothing of the device tilt; F is capped at 1 so a long frame cannot
            // overshoot. The smoothed tilt is the steering.
            float F = Mathf.Min(1, tiltSmooth * TimeManager.Instance.MasterSource.DeltaTime);
            float compos = (1 - F);
            // Tilt is the negated y acceleration; at 60 frames per second with tiltSmooth 8, F is
            // about 0.13.
            tilt = tilt * compos - Input.acceleration.y * F;
            Steering = tilt;
            PressingSteering = Mathf.Abs(Input.acceleration.y) > float.Epsilon;
            Boosting = InputBoosting;
		} else if (GameManager.InputType == GameManager.InputTypes.UIBUTTONS)
        {
            // Right adds one and left subtracts one, so holding both gives 0.
            Steering = 0;
            if (InputRight)
                Steering++;
            if (InputLeft)
                Steering--;
            PressingSteering = Mathf.Abs(Steering) > float.Epsilon;
            Boosting = InputBoosting;
        }
    }
}
