/*
 * A numbered block that a ball wears down. Contacts are filtered by their normal in
 * UpdateCollision, Hit subtracts from the value and adds score, and when the value reaches zero
 * Kill may drop a ball item, plays effects and returns the block to the pool. OnValueChange keeps
 * the text and colour in step with the value and records the first positive value as
 * originalValue, which later drives kill colours and drop values. Invincible mode speeds up
 * destruction and blocks drops.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Block : SpawnItem {

    private int value;
    public UnityEngine.UI.Text valueTextComponent;
    public Color blockColor;
    /// <summary>
    /// -1 means not yet set. The first positive value seen in OnValueChange fixes it until the block
    /// goes back to the pool.
    /// </summary>
    private int originalValue = -1;
    /// <summary>
    /// Is cleared by any hit from a non-fire ball, which makes the block ineligible to drop a ball
    /// item.
    /// </summary>
    private bool hitOnlyByFireBall = true;

    public BoxCollider boxCollider;

    public Image colorImage;

    private static string ballTag = "Ball";

    public static bool LowCollisionOnInvincible = false;

    public void Hit()
    {
        int realValueReduce = 1;
        // In invincible mode each hit removes 4 and scores 4.
        if(MainLoop.Instance.invincible == true)
            realValueReduce *= 4;

        value -= realValueReduce;
        ScoreManager.Instance.AddScore(realValueReduce);

        if (value <= 0)
        {
            Kill();
            MainLoop.Instance.programHighHapticImpactThisFrame();
            // Kill runs first, so the block is already back in the pool when the haptic and sound
            // calls run.
            AudioManager.Instance.playBlockKillSound(realValueReduce/originalValue);

        }
        else
        {
            OnValueChange();
            MainLoop.Instance.programLightHapticImpact();
            AudioManager.Instance.playBlockHitSound(realValueReduce / originalValue);
        }
    }

    public void Kill(bool withVFX = true)
    {
        if (
            hitOnlyByFireBall
            &&
            MainLoop.Instance.GetGameState() == GameState.Game
            && 
            !MainLoop.Instance.invincible
            &&
            (Random.Range(0f, 1f) < MainLoop.Instance.dropBallItemDensity)
        )
        {
            BallItem item = BallItemFactory.Instance.CreateBallItem();
            // Random.Range over ints excludes its maximum, so the +1 makes maxBallValue reachable.
            int rolledValue = Random.Range(SpawnManager.Instance.minBallValue, SpawnManager.Instance.maxBallValue + 1);
            // The drop never exceeds the block's starting value; for example, an original of 3
            // with a roll of 5 gives 3.
            item.Value = System.Math.Min(originalValue, rolledValue);

            item.transform.position = transform.position;
            item.fireSensible = false;
            item.scaleInAfterDelay(0f);
        }

        if (withVFX)
        {
            GameObject vfx = GameObject.Instantiate(MainLoop.Instance.prefab_BlockVFX);
            vfx.transform.position = transform.position;
            BallFx ballfx = vfx.GetComponent<BallFx>();
            if (ballfx)
            {
                ballfx.setBlockFXColor(BlockColorManager.Instance.GetBlockColor(originalValue));
            }
        }

        // The block is reparented before it goes back to the pool.
        RestoreParentBeforeDestroyPoolInstance();
        DestroyPoolInstance();
    }

    /// <summary>
    /// A block back in the pool starts its next life unset and unhit.
    /// </summary>
    public override void OnDestroy_Pool()
    {
        value = 0;
        originalValue = -1;
        hitOnlyByFireBall = true;
        base.OnDestroy_Pool();
    }

    public int getOriginalValue() { 
        return originalValue;
    }

    /// <summary>
    /// Produces the same coloured burst as Kill at any position, without needing a live block.
    /// </summary>
    public static void createKillVFX(Vector3 pos, int originalValue)
    {
        GameObject vfx = GameObject.Instantiate(MainLoop.Instance.prefab_BlockVFX);
        vfx.transform.position = pos;
        BallFx ballfx = vfx.GetComponent<BallFx>();
        if (ballfx)
        {
            ballfx.setBlockFXColor(BlockColorManager.Instance.GetBlockColor(originalValue));
        }
    }

    void OnEnable()
    {
        // Refreshes the text and colour whenever a pooled block is shown again.
        OnValueChange();
    }

    public virtual void OnValueChange()
    {
        valueTextComponent.text = value.ToString();

        blockColor = BlockColorManager.Instance.GetBlockColor(value);
        colorImage.color = blockColor;

        if (value > 0 && originalValue < 0)
        {
            originalValue = value;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        UpdateCollision(collision);
    }

    void OnCollisionStay(Collision collision)
    {
        // Stay fires on every physics step of a lasting contact, so each such step counts as
        // another hit.
        UpdateCollision(collision);
    }

    void UpdateCollision(Collision collision)
    {
        Vector3 normal = collision.contacts[0].normal;
        // Only mostly vertical contacts with a positive normal y, made by a collider tagged Ball,
        // count as hits. Side contacts are ignored.
        if ((normal.y > 0) && (Mathf.Abs(normal.x) < Mathf.Abs(normal.y)) && (collision.collider.tag == ballTag))
        {
            Ball ball = collision.gameObject.GetComponent<Ball>();

            if (ball != null)
            {
                if (MainLoop.Instance.invincible && ball.type != Ball.BallType.FireBall)
                {
                    // A non-fire ball in invincible mode zeroes the block. The Hit below then
                    // takes it to -4, which kills it.
                    Value = 0;
                }
                else
                {
                    BallMovementManager.Instance.NotifyBallHitBlock(this);
                    if (!MainLoop.Instance.invincible)
                    {
                        ball.Hit(this, collision.contacts[0].point);
                    }
                    else if (LowCollisionOnInvincible == true)
                    {
                        // When the flag is set, invincible mode switches the ball to discrete
                        // collision detection instead of reporting the hit to it.
                        ball.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Discrete;
                    }
                    if (ball.type != Ball.BallType.FireBall)
                    {
                        hitOnlyByFireBall = false;
                    }
                }

                Hit();
            }
        }
    }

    protected override float Extent
    {
        get
        {
            return boxCollider.size.y * 0.5f;
        }
    }

    public int Value
    {
        get { return value; }
        set {
            // Assigning the current value does nothing, so, for example, Value = 0 after a pool
            // reset does not refresh the display.
            if (this.value != value)
            {
                this.value = value;
                OnValueChange();
            }
        }
    }

    public void setAsBomb()
    {
        // Changes only the look to the highlight colour and a question mark; the value and
        // collider are unchanged.
        Color c = BallManager.Instance.highlightColor;
        c.a = 1f;
        colorImage.color = c; 
        valueTextComponent.text = "?";
    }
}
