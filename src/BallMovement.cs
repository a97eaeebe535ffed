/*
 * Drives a physics ball from the mouse or touch. It moves straight up at VerticalSpeed, and while
 * the button is held it also slides sideways with the pointer. Update records button edges in
 * frames that ran no physics step, and FixedUpdate consumes them along with the live input so that
 * no press or release is lost. The Active setter must run before fastestSpeed, because it records
 * the base speed that fastestSpeed scales and later tweens back to. Paddle auto-fire starts on a
 * press and stops on a release.
 */
using UnityEngine;
using DG.Tweening;

public class BallMovement : MonoBehaviour
{
    public Rigidbody m_Rigidbody;
    /// <summary>
    /// Both pointer positions are static, so every instance of this component shares one drag
    /// anchor.
    /// </summary>
    private static Vector2 mousePreviousPos;
    private static Vector2 mouseCurrentPos;
    private Collider playerCollider;
    public float DragSpeed = 50.0f;
    public int MinHorizontalSpeed = -22;
    public int MaxHorizontalSpeed = 22;
    public int VerticalSpeed = 7;
    /// <summary>
    /// Multiplies the world-space pointer delta per physics step into horizontal velocity.
    /// </summary>
    private float PaddleMoveSpeed = 116.0f;
    private Vector3 verticalVelocity = Vector3.zero;
    private Vector3 mouseVelocity = Vector3.zero;
    private bool tapInProgress = false;
    /// <summary>
    /// Stays 0 until Active is set, so before that fastestSpeed(true) yields a speed of 0.
    /// </summary>
    private int originalSpeed = 0;
    private Camera mainCamera;
    // A press or release seen in a frame that ran no physics step waits here for the next step.
    private bool pressMissed, releaseMissed;
    /// <summary>
    /// FixedUpdate stamps this with the frame it ran in, which lets Update tell whether this frame
    /// had a physics step.
    /// </summary>
    private int lastStepFrame = -1;

    /// <summary>
    /// When true, FixedUpdate still consumes input edges but leaves the velocity and the auto-fire
    /// counter untouched.
    /// </summary>
    public static bool paused = false;

    
    private void Awake() {
        mainCamera = Camera.main;
    }

    private void OnEnable()
    {
        playerCollider = GetComponent<Collider>();
        tapInProgress = false;
    }

    public bool Active
    {
        get
        {
            return enabled;
        }
        // Enabling or disabling also toggles the collider found in OnEnable, and each call
        // snapshots VerticalSpeed as the base speed.
        set
        {
            enabled = value;
            playerCollider.enabled = value;
            originalSpeed = VerticalSpeed;
        }
    }

    void Update()
    {
        // GetMouseButtonDown and GetMouseButtonUp are true only during their frame, so an edge in
        // a frame with no step would otherwise be missed.
        if (lastStepFrame != Time.frameCount)
        {
            pressMissed |= Input.GetMouseButtonDown(0);
            releaseMissed |= Input.GetMouseButtonUp(0);
        }
    }

    void FixedUpdate()
    {
        // Each flag merges the live edge with any edge saved by Update.
        bool pressed = Input.GetMouseButtonDown(0) || pressMissed, released = Input.GetMouseButtonUp(0) || releaseMissed;
        // A release that came with its press is handled at the next step.
        pressMissed = false;
        releaseMissed = pressed && released;
        lastStepFrame = Time.frameCount;
        if (! paused)
        {
            if (pressed && MainLoop.Instance.GetGameState() == GameState.Game)
            {
                // On the press step only the anchor is set; the velocity stays as it was in the
                // last step.
                mousePreviousPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                tapInProgress = true;
                Paddle.Instance.startAutoFire(-1);
            }
            else if (released && MainLoop.Instance.GetGameState() == GameState.Game)
            {
                if (tapInProgress)
                {
                    Paddle.Instance.stopAutoFire();
                }
                tapInProgress = false;
            }
            else if (Input.GetMouseButton(0) && MainLoop.Instance.GetGameState() == GameState.Game)
            {
                // Converts the screen pointer to world space, so the drag speed does not depend on
                // screen resolution.
                mouseCurrentPos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                // This is (current - previous).x * PaddleMoveSpeed; for example, a 0.1 unit move
                // to the right in one step gives an x velocity of 11.6.
                mouseVelocity.x = (mousePreviousPos - mouseCurrentPos).x * -PaddleMoveSpeed;
                mouseVelocity.y = VerticalSpeed;
                m_Rigidbody.velocity = mouseVelocity;
                // Moving the anchor every step makes the velocity follow per-step motion, so a
                // finger held still gives zero sideways speed.
                mousePreviousPos = mouseCurrentPos;
            }
            else
            {
                // The x of verticalVelocity is never written, so an idle ball loses any sideways
                // drift.
                verticalVelocity.y = VerticalSpeed;
                m_Rigidbody.velocity = verticalVelocity;
            }
            // Runs once per unpaused step, whatever the input branch.
            Paddle.pauseAutoFire--;
        }
    }

    public Vector3 Position_Visual
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    /// <summary>
    /// Writes both the rigidbody and the transform so the rendered position matches at once instead
    /// of on the next physics sync.
    /// </summary>
    public Vector3 Position_Physical
    {
        get { return m_Rigidbody.position; }
        set { m_Rigidbody.position = value; transform.position = value; }
    }

    public void fastestSpeed(bool enable)
    {
        if (enable)
        {
            // The truncating cast rounds down; with a base of 7 the result is 10, not 10.5.
            VerticalSpeed = (int) (originalSpeed * 1.5f);
        }
        else
        {
            float duration = 2.0f;
            //DOTween to go back to original speed
            DOTween.To(()=> VerticalSpeed,x=> VerticalSpeed = x,originalSpeed,duration);
        }
    }
}
