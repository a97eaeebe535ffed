/*
 * Describes one ball skin as a ScriptableObject asset and paints it onto game balls, shop items
 * and the wallet demo. applySkin chooses by ball type: fire balls take FireBall and may spin
 * endlessly, body balls take the tail sprite, a body part or DefaultBall, and the head takes
 * MainBall. Each is then rescaled from the sprite width and may be tinted. setUpPaddle copies the
 * two spacing values onto the shared Paddle. RewardedVideoPrice counts the videos still needed,
 * which ShopManager lowers after each completed video.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[Serializable]
[CreateAssetMenu(fileName = "New Skin", menuName = "Skin", order = 0)]
public class Skin : ScriptableObject
{
    [Space(10)]
    [Header("--- Head")]
    [Space(3)]
    public Sprite MainBall;
    public Color MainColor = Color.white;
    public bool MainColorized = false;
    public float MainBallSpacing;

    [Space(10)]
    [Header("--- Body")]
    [Space(3)]
    public Sprite DefaultBall;
    public Color DefaultColor = Color.white;
    public bool DefaultColorized = false;
    public float DefaultBallSpacing;
    [Header("Body parts (Optional)")]
    public bool withBodyParts = false;
    public Sprite[] DefaultBallParts;
    public bool PartsRandom = false;
    /// <summary>
    /// This cursor is not serialized and is shared by every ball this asset paints. It advances
    /// before use, so with three parts the balls get parts 1, 2, 0, 1 and so on.
    /// </summary>
    int currentPartsIndex = 0;

    [Space(10)]
    [Header("--- Fire")]
    [Space(3)]
    public Sprite FireBall;
    public bool FireColorized = true;

    [Header("Rotation (Optional)")]
    public bool Fire360Rotate = false;
    public float Fire360RotateSpeed = 0.1f;
    public bool Fire360RotateRandomDirection = true;

    [Space(10)]
    [Header("--- Tail (Optional)")]
    [Space(3)]
    public Sprite TailBall;

    public int RewardedVideoPrice = 0;

    // Apply skin for play objects
    public void applySkin(Ball ball)
    {
        if (ball.type == Ball.BallType.FireBall)
        {
            ball.img.sprite = FireBall;
            resizeBallToNewImage(ball);
            // With FireColorized on, the ball keeps whatever color it already has, since there is
            // no fire tint field.
            if (!FireColorized) ball.img.color = Color.white;

            if (Fire360Rotate)
            {
                float rotateDirectionFactor = (Fire360RotateRandomDirection && UnityEngine.Random.Range(0f, 1f) < 0.5f ? -1 : 1);
                Vector3 rotateVector = new Vector3(0f, 0f, 180f * rotateDirectionFactor);
                // Each loop turns 180 degrees relative to the current angle and repeats forever,
                // so Fire360RotateSpeed is seconds per half turn: 0.1 means one full spin every
                // 0.2 s.
                ball.transform.DORotate(rotateVector, Fire360RotateSpeed, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetRelative().SetLoops(-1);
            }
        }
        else
        {
            if (ball.type == Ball.BallType.Default)
            {
                if (ball.isTail && TailBall != null)
                {
                    ball.img.sprite = TailBall;
                }
                else
                {
                    if (withBodyParts && DefaultBallParts != null)
                    {
                        int selectedIndex = 0;

                        if (PartsRandom)
                        {
                            selectedIndex = UnityEngine.Random.Range(0, DefaultBallParts.Length);
                        }
                        else
                        {
                            currentPartsIndex = (currentPartsIndex + 1) % DefaultBallParts.Length;
                            selectedIndex = currentPartsIndex;
                        }

                        ball.img.sprite = DefaultBallParts[selectedIndex];
                    }
                    else
                    {
                        ball.img.sprite = DefaultBall;
                    }
                }

                resizeBallToNewImage(ball);

                if (!DefaultColorized) ball.img.color = Color.white;
                else ball.img.color = DefaultColor;
            }
            else if (ball.type == Ball.BallType.MainBall)
            {
                ball.img.sprite = MainBall;
                resizeBallToNewImage(ball);

                if (!MainColorized) ball.img.color = Color.white;
                else ball.img.color = MainColor;
            }
        }
    }

    // Apply Skin for Shop objects
    public void applySkinToBallItem(BallItem item)
    {
        item.img.sprite = MainBall;
        resizeItemToNewImage(item);

        if (!MainColorized) item.img.color = Color.white;
        else item.img.color = MainColor;
    }

    // Apply Skin for Wallet object
    public void applySkinToWallet(BallDemo demo)
    {
        // Tint and RectTransform size are reset first so nothing from the previous skin carries
        // over. The fixed 0.6 scale then overrides the scale that resizeBallToNewImage set.
        demo.img.color = Color.white;
        demo.GetComponent<RectTransform>().sizeDelta = demo.initSizeDelta;

        applySkin(demo);

        demo.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
    }

    // Resize Game objects
    public void resizeBallToNewImage(Ball ball)
    {
        // Sprites wider than 100 pixels scale up in proportion, e.g. 150 px gives 1.5. Narrower
        // sprites stay at 1, which also becomes relativeSizeFactor.
        float relativeSize = ball.img.sprite.rect.width / 100;
        if (relativeSize > 1)
        {
            ball.transform.localScale = Vector3.one * relativeSize;
            ball.relativeSizeFactor = relativeSize;
        }
        else
        {
            ball.transform.localScale = Vector3.one;
            ball.relativeSizeFactor = 1f;
        }
    }

    // Resize Shop object
    public void resizeItemToNewImage(BallItem item)
    {
        // Unlike the ball version, a narrow sprite leaves the item's existing scale untouched.
        float relativeSize = item.img.sprite.rect.width / 100;
        if (relativeSize > 1)
        {
            item.transform.localScale = Vector3.one * relativeSize;
        }
    }

    public void setUpPaddle()
    {
        Paddle.Instance.DefaultBallSpacing = DefaultBallSpacing;
        Paddle.Instance.MainBallSpacing = MainBallSpacing;
    }
}
