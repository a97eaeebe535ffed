/*
 * A singleton that holds the shared fire colour, the invincibility material and a reference to the
 * main ball. It subscribes to the ball's pool-destroy event, so the reference is dropped when the
 * ball is released. MainBall also returns null for a ball already flagged as destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BallManager : MonoBehaviour
{
    private static BallManager instance;

    Ball mainBall;
    public Color highlightColor;
    public Color currentFireColor;

	public Material InvinsibleMat;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // Fire balls start white until a hit outside invincibility records a block colour.
            currentFireColor = Color.white;
        }
        else
        {
            Debug.LogWarning("A singleton can only be instantiated once!");
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    void OnDestroyMainBall()
    {
        if (mainBall != null)
        {
            mainBall.onDestroyPoolInstance -= OnDestroyMainBall;
            mainBall = null;
        }
    }

    public void SetMainBall (Ball ball)
    {
        // Setting the same ball again does nothing, so the handler is never subscribed twice.
        if (ball != mainBall)
        {
            // Unsubscribes from the previous ball so its later release cannot clear the new
            // reference.
            if (mainBall != null)
                mainBall.onDestroyPoolInstance -= OnDestroyMainBall;

            mainBall = ball;

            if (mainBall != null)
                mainBall.onDestroyPoolInstance += OnDestroyMainBall;
        }
    }

    public static BallManager Instance
    {
        get
        {
            return instance;
        }
    }

    public Ball MainBall
    {
        get
        {
            if (mainBall != null && mainBall.PoolInstanceIsDestroyed)
			{
				return null;
			}

            return mainBall;
        }
    }
}
