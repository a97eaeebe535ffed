/*
 * Enforces a short cooldown after a ball hits a block. NotifyBallHitBlock marks a hit and restarts
 * the timer at currentDelayBetweenHits, FixedUpdate counts it down by the physics step, and CanHit
 * reports whether the cooldown is over. The single live instance is reached through Instance, and
 * later copies destroy themselves.
 */
using UnityEngine;
using System.Timers;

public class BallMovementManager : MonoBehaviour
{
    private static BallMovementManager instance;

    private float remainingTimeBeforeCanHitAgain;
    public float currentDelayBetweenHits = 0.15f;

    /// <summary>
    /// Starts true with a zero timer, so CanHit turns true after the first physics step.
    /// </summary>
    private bool isHitting = true;

    public bool CanHit
    {
        get
        {
            return ! isHitting;
        }
    }

    public static BallMovementManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Debug.LogWarning("A singleton can only be instantiated once!");
            Destroy(gameObject);
        }
    }

    void FixedUpdate()
    {
        if (isHitting)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so for example 0.15 at
            // 0.02 per step clears on the eighth step.
            remainingTimeBeforeCanHitAgain -= Time.deltaTime;
            if (remainingTimeBeforeCanHitAgain <= 0f)
            {
                remainingTimeBeforeCanHitAgain = 0f;
                isHitting = false;
            }
        }
    }

    public void NotifyBallHitBlock(Block block)
    {
        isHitting = true;
        // A new hit during the cooldown restarts it at the full delay instead of adding to it.
        remainingTimeBeforeCanHitAgain = currentDelayBetweenHits;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
