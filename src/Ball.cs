/*
 * A pooled ball that takes one of three roles: main ball, default ball or short-lived fire ball.
 * The matching setAs method sets layer, gravity, interpolation, colour and trail for that role,
 * then ends in ReturnFromPool, which restores physics and cancels pending delayed returns. Hit and
 * the off-screen check go the other way through BackToPool. That hides the ball at once and
 * releases it to the pool either immediately or after a trail delay. Invincibility is a DOTween
 * sequence on the image, tagged by instance ID, that every role change kills.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class Ball : PoolInstance
{
	/// <summary>
	/// Colliders such as BallItem compare against this tag to recognise balls.
	/// </summary>
	public static string BallTag = "Ball";
    Paddle paddle;
	public BallMovement movementController;
	public Action onFall;
	public PhysicMaterial BouncyBall;
	Rigidbody rb;
	Camera mainCamera;
	Collider col;
	public Image img;
	public BallType type;
	public GameObject trail;
    public float relativeSizeFactor = 1;
    public Vector2 initSizeDelta;
    public bool isTail;
    /// <summary>
    /// RGB 255, 152, 0 written as 0..1 floats. Used for the main ball when no skin is active.
    /// </summary>
    Color mainBallOrange = new Color(1, 152f / 255, 0);
    #region Unity messages

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        mainCamera = Camera.main;

        col = GetComponent<Collider>();
        img = GetComponent<Image>();

        initSizeDelta = transform.GetComponent<RectTransform>().sizeDelta;
	}

	public void Hit (Block block, Vector3 impactPoint)
	{ 
        // Spawns a pooled particle burst at the contact point, tinted with the block's colour.
        BallFx fx = BallFxFactory.Instance.CreateBallFx();
        fx.transform.position = impactPoint;

		fx.setFXColor(block.blockColor);

        if (paddle)
        {
            paddle.Hit (this, block);
        }

        if (!MainLoop.Instance.invincible)
        {
            // Later fire balls take this colour in setAsFireBall. Hits while invincible leave it
            // unchanged.
            BallManager.Instance.currentFireColor = block.blockColor;
        }

        // Fire balls linger hidden for 1.5 s so their trail can fade. Other balls go back at once.
        BackToPool(type == BallType.FireBall ? 1.5f : 0f);
    }

    void BackToPool(float delayForTrail = 0)
    {
        killInvinsibleTween();

        // Hiding the ball and disabling collisions first makes it inert during any trail delay.
        img.enabled = false;
        rb.detectCollisions = false;
        rb.isKinematic = true;

        if (delayForTrail > 0f)
            Invoke("BackToPoolNow_coroutine", delayForTrail);
        else
            BackToPoolNow_coroutine();
	}

	void BackToPoolNow_coroutine()
	{
        showTrail(false);
        // Kills tweens on the transform so a pooled ball does not resume motion from its last use.
        transform.DOKill(false);

        DestroyPoolInstance ();
	}

    void ReturnFromPool()
    {
        unprogramRemoveFireBallIfNeeded();

        // Cancels every pending Invoke, including a delayed BackToPoolNow_coroutine. Without this,
        // a stale timer could release a ball that was just reused.
        CancelInvoke();

        rb.detectCollisions = true;
        rb.isKinematic = false;
	}


	public Paddle Paddle
	{
		get
        {
            return paddle;
        }
		set
        {
            paddle = value;
        }
	}

	bool IfBallCanHit()
	{
		return true;
	}

    public bool CanHit
	{
		get
		{
			return true;
		}
	}

	void programRemoveFireBallIfNeeded ()
	{
		// Runs the check every 0.6 s, starting after 0.6 s, until it is cancelled.
		InvokeRepeating ("removeFireBallIfNeeded", 0.6f, 0.6f);
	}

	void unprogramRemoveFireBallIfNeeded ()
	{
        CancelInvoke ("removeFireBallIfNeeded");
	}

    void removeFireBallIfNeeded()
    {
        if (type == BallType.FireBall)
        {
            // A screen y below -5 means the ball has passed the bottom edge of the screen.
            // StopAllCoroutines also stops a pending launch, so it cannot show the ball again.
            if (mainCamera.WorldToScreenPoint(transform.position).y < -5)
            {
                StopAllCoroutines();
                BackToPool(0);
            }
        }
    }

    void reboundDown()
    {
        // Clears vertical speed before the impulse so the downward push does not fight any
        // existing upward motion.
        Vector3 vel = rb.velocity;
        rb.velocity = new Vector3(vel.x, 0, vel.z);
        rb.AddForce(Vector3.down * 90, ForceMode.Impulse);
    }

    #endregion

        #region FIRE BALL

    public void fire(int order, Transform from)
	{
        // Staggers a volley: ball 10 waits 0.15 s, and ball 40 waits 0.6 s.
        float delay = order * 0.015f;
        StartCoroutine(applyFireForceAfterDelay(delay, from));

        if (MainLoop.Instance.invincible)
        {
            doInvinsibleAnim(order);
        }
    }

    IEnumerator applyFireForceAfterDelay(float delay, Transform from)
    {
        showTrail(false);

        yield return new WaitForSeconds(delay);
        
        // The source may be destroyed during the wait. In that case the ball is neither moved nor
        // shown.
        if (from)
        {
            // The ball starts one unit above the source and gets a straight-up impulse of 90.
            transform.position = from.position + Vector3.up * 1;
            rb.AddForce(Vector3.up * 90f, ForceMode.Impulse);

            // The trail is re-enabled only after the teleport, so it does not draw a streak from
            // the old position.
            showTrail(true);
            showNow(true);
        }
    }

    public void showNow(bool show)
    {
        img.enabled = show;
        col.enabled = show;
    }

    public void showTrail(bool show)
    {
        if (trail != null)
        {
            TrailRenderer tr = trail.GetComponent<TrailRenderer>();

            trail.SetActive(show);

            if (tr)
            {
                tr.enabled = show;
                // Clear drops trail points left over from the ball's previous position.
                if (show)
                    tr.Clear();
            }
        }
    }

    #endregion

    public void setBallColor (Color color)
    {
        img.color = color;
        setTrailColor(color);
    }

    public void setTrailColor (Color color)
    {
        if (trail != null)
        {
            TrailRenderer tr = trail.GetComponent<TrailRenderer>();

            if (tr)
            {
                Gradient g = new Gradient();
                // Fades from the given colour at the head to transparent at the tail, with alpha
                // going from 1 to 0.
                g.colorKeys = new GradientColorKey[] { new GradientColorKey(color, 0f), new GradientColorKey(Color.clear, 1f) };
                g.alphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(0f, 1f) };

                tr.colorGradient = g;
            }
        }
    }

    public void setAsFireBall (int order)
	{
        type = BallType.FireBall;
        killInvinsibleTween();

        // A skin applied afterwards may override this colour.
        setBallColor(BallManager.Instance.currentFireColor);

        if (MainLoop.currentSkin != null)
            MainLoop.currentSkin.applySkin(this);

        gameObject.layer = MainLoop.fireLayer;

        rb.useGravity = true;
        rb.interpolation = RigidbodyInterpolation.None;

        img.material = null;
        // Must come before programRemoveFireBallIfNeeded, because ReturnFromPool cancels that
        // repeating check.
        ReturnFromPool();
        programRemoveFireBallIfNeeded();
    }

    public void setAsMainBall()
    {
        type = BallType.MainBall;
        killInvinsibleTween();

        // Destroys the trail object for good. Since trail then stays null, later trail calls on
        // this ball do nothing.
        removeTrail();

        if (MainLoop.currentSkin != null)
            MainLoop.currentSkin.applySkin(this);
        else
            setBallColor(mainBallOrange);

        gameObject.layer = MainLoop.playerLayer;

        // Passing false keeps the local values, so the ball's position is read relative to
        // headRoot.
        transform.SetParent(BallFactory.Instance.headRoot, false);

        rb.useGravity = false;
        rb.interpolation = RigidbodyInterpolation.Interpolate;

        img.material = null;
        img.enabled = true;

        transform.localRotation = Quaternion.identity;

        ReturnFromPool();
    }

    public void setAsDefaultBall()
    {
        type = BallType.Default;
        killInvinsibleTween();

        removeTrail();

        if (MainLoop.currentSkin != null)
            MainLoop.currentSkin.applySkin(this);
        else
            setBallColor (Color.white);

        gameObject.layer = MainLoop.defaultLayer;

        rb.useGravity = false;
        rb.interpolation = RigidbodyInterpolation.None;

        img.material = null;
        img.enabled = true;

        transform.localRotation = Quaternion.identity;

        ReturnFromPool();
    }

    void setPhysicMaterial (PhysicMaterial mat)
    {
        Collider col = GetComponent<Collider>();
        col.material = mat;
    }

    void removeTrail ()
    {
        if (trail)
            GameObject.Destroy(trail);
        trail = null;
    }

	public void doInvinsibleAnim(int i)
	{
		// Stopping first restores the ball's normal look and kills the old sequence before a new
		// one starts.
		if(invinsibleAnimInProgress) 
		{
            stopInvinsibleAnim();
		}
        invinsibleAnimInProgress = true;
        img.material = BallManager.Instance.InvinsibleMat;

        // The sequence gets an id built from this instance's ID, so killInvinsibleTween stops only
        // this ball's animation.
        Sequence seq = Bonus.GenerateInvinsibleAnimOnImage(img, i);
        
        setTrailColor(Color.blue);

        seq.SetId("InvAnim" + GetInstanceID());
		seq.Play ();
	}

	void killInvinsibleTween ()
	{
		DOTween.Kill("InvAnim" + GetInstanceID());
	}

    bool invinsibleAnimInProgress;

	public void stopInvinsibleAnim()
	{
		if (invinsibleAnimInProgress)
        {
			killInvinsibleTween ();


            // Re-running the role setup restores colour and material. For fire balls, only the
            // tween is killed.
            if (type == BallType.Default)
                setAsDefaultBall();
            else if (type == BallType.MainBall)
                setAsMainBall();

            invinsibleAnimInProgress = false;
		}
	}

    public enum BallType { Default, FireBall, MainBall, MenuBall }
}
