/*
 * A collectible that carries an integer value. When a ball enters its trigger during gameplay, a
 * non-fire ball gives the value to its paddle once and plays the collect sound. The item then
 * shrinks away and returns to its pool. Fire balls pass through unless fireSensible is set; then
 * they destroy the item without giving anything.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BallItem : SpawnItem
{
    public Transform top;
    [SerializeField]
    private int value;

    public Text valueTextComponent;
    private Collider col;
    public Image img;
    public bool fireSensible;
    public Vector2 initSizeDelta;
    /// <summary>
    /// Prevents paying the value twice if several balls reach the item before it returns to the
    /// pool. The factory resets it on reuse.
    /// </summary>
    public bool given;
    private float ScaleDuration = .2f;

    void Awake()
    {
        col = GetComponent<Collider>();
        img = GetComponent<Image>();
        initSizeDelta = transform.GetComponent<RectTransform>().sizeDelta;

        given = false;
    }

    public void Hit()
    {
        valueTextComponent.enabled = false;

        // A separate sequence times the return to the pool to match the 0.2 s scale tween.
        transform.DOScale(0, ScaleDuration);
        DOTween.Sequence()
            .AppendInterval(ScaleDuration)
            .AppendCallback(() =>
            {
                DestroyPoolInstance ();
            });

        MainLoop.Instance.programHighHapticImpactThisFrame();
    }

    public void scaleInAfterDelay(float delay)
    {
        showNow(false);

        // Captures the scale at call time, so the item grows back to that size after being shown.
        Vector3 scale = transform.localScale;
        DOTween.Sequence()
            .AppendInterval(delay)
            .AppendCallback(() => {
                showNow(true);
                transform.DOScale(scale, ScaleDuration);
            });
    }

    void OnValueChange ()
    {
        valueTextComponent.text = value.ToString();
    }

    protected override float Extent
    {
        get { return top.localPosition.y; }
    }

    public int Value
    {
        get { return value; }
        set 
        {
            // The text only refreshes when the value actually changes.
            if (this.value != value)
            {
                this.value = value;
                OnValueChange ();
            }
        }
    }

	#region Unity messages

	void OnTriggerEnter(Collider other)
	{
		// Checking the tag first avoids GetComponent calls on unrelated colliders.
		if(other.tag == Ball.BallTag)
        {
            Ball ball = other.gameObject.GetComponent<Ball>();
            if (ball != null)
            {
                if (ball.type == Ball.BallType.FireBall && !fireSensible)
                {
                    return;
                }

                if (ball.type != Ball.BallType.FireBall && MainLoop.Instance.GetGameState() == GameState.Game)
                {
                    if (!given)
                    {
                        ball.Paddle.Give(Value);
                        given = true;
                    }

                    AudioManager.Instance.playCollectItem();
                }

                Hit();
            }
		}
	}

    #endregion

    public void showNow(bool show)
    {
        img.enabled = show;
        valueTextComponent.enabled = show;
        col.enabled = show;
    }
}
