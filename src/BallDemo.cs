/*
 * A demo ball that takes the skin from the BlockSkin two levels up. When its sibling index is
 * above 0, it swings left and right forever.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BallDemo : Ball
{
    public bool withDanceAnim = true;

    void Start ()
    {
        BlockSkin blockSkin = transform.parent.parent.GetComponent<BlockSkin>();
        if (blockSkin && blockSkin.skin)
            blockSkin.skin.applySkin(this);

		// placement
		int order = transform.GetSiblingIndex(); // order in the hierarchy
        int loopLimit = 2;

        float swingDuration = .6f;

        if (order > 0 && withDanceAnim)
        {
            // Indices past loopLimit fold back: index 3 becomes 1, and index 4 becomes 0 and so
            // stays still.
            if (order > loopLimit)
                order = loopLimit - (order - loopLimit);

            float offset = 12f * order;
            // Jumps left by offset instantly, then yoyos over 2 × offset, swinging between -offset
            // and +offset around its start. Index 1 swings ±12.
            transform.DOMoveX(-offset, 0f)
                .SetRelative();
            transform.DOMoveX(2f * offset, swingDuration)
                .SetRelative()
                .SetEase(Ease.OutSine)
                .SetLoops(-1, LoopType.Yoyo);
        }
	}
}
