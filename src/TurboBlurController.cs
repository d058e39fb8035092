/*
 * Drives a depth-of-field blur from the player's boost input during a race. Nothing happens until
 * StartRunning sets started and caches the player's physics. Boosting enables the effect from zero
 * strength and eases it toward the speed ratio; without boost it eases back to zero and the effect
 * turns off once nearly faded.
 */
using UnityEngine;

public class TurboBlurController : MonoBehaviour
{
    protected GameObject player;

    protected bool started;

    protected DepthOfField depthOfField;

    protected PELBEDOR_PlayerPhysics playerPhysics;

    protected float depthOfFieldStrength;

    protected bool isUsingTurbo;
    /// <summary>
    /// Set false when the blur starts and true on the first fading frame; the shown code does
    /// nothing else with it.
    /// </summary>
    protected bool endTurboSoundPlayed;


    void Start()
    {
        started = false;
        depthOfField = GetComponent<DepthOfField>();
        depthOfField.enabled = false;
        isUsingTurbo = false;
        depthOfFieldStrength = 0;
    }

    void Update()
    {
        if (!started)
            return;
        // Leaving the race state counts as not boosting, so an active blur fades out instead of
        // cutting off.
        if (GameManager.Instance.GetState() != GameManager.GameState.Race)
        {
            isUsingTurbo = false;
        }
        else
        {
            isUsingTurbo = GameManager.Instance.playerInputs.Boosting;
            // Only re-arms while the blur is off; boosting again mid-fade continues from the
            // current strength.
            if (isUsingTurbo && !depthOfField.enabled)
            {
                endTurboSoundPlayed = false;
                depthOfField.enabled = true;
                depthOfFieldStrength = 0;
            }
        }

        if (depthOfField.enabled)
        {
            float targetValue = 0f;
            float speed = 2.5f;
            if (isUsingTurbo)
            {
                // Target is the speed ratio, e.g. Vel.y 30 and MaxVel.y 40 give 0.75.
                targetValue = playerPhysics.Vel.y / playerPhysics.MaxVel.y;
                speed = 0.7f;
            }

            // Each frame steps by speed times the frame time, e.g. 0.02 × 0.7 = 0.014 while
            // boosting. Fading uses 2.5.
            depthOfFieldStrength = Mathf.MoveTowards(depthOfFieldStrength, targetValue, Time.deltaTime * speed);
            depthOfField.strength = depthOfFieldStrength;

            if (!isUsingTurbo)
            {
                if (!endTurboSoundPlayed)
                {
                    endTurboSoundPlayed = true;
                }
                // Fading from 0.75 at 2.5 per second reaches below 0.05 after about 0.28 seconds.
                if (depthOfFieldStrength < 0.05f)
                {
                    depthOfField.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Must run before Update does any work; the cached physics is read while boosting.
    /// </summary>
    void StartRunning()
    {
        started = true;
        playerPhysics = GameManager.Instance.player.GetComponent<PELBEDOR_PlayerPhysics>();
    }
}
