/*
 * Sets up a spinning bar obstacle: setupMixer starts an endless relative rotation in a random or
 * fixed direction, shortens the bar for the Short type, and can add a vertical yoyo swing. It then
 * sizes child 1's rect and box collider to the same length so the drawn bar and its hit area
 * match.
 */
using DG.Tweening;
using UnityEngine;

public class Mixer : SpawnItem
{
	public enum MixerType
	{
		Long,
		Short
	}

	public MixerType type;

	public float speed = 2f;

	public bool randomDirection = true;

	public static int defaultDirection = 1;

	public static bool currentUpAndDown = false;

	public static Vector3 defaultPositionInLevel = new Vector3(0f, 3.5f, 0f);

	public void setupMixer(bool isMiddle)
	{
		// The spin direction is +1 or -1 and is then multiplied by the static defaultDirection, so
		// setting that to -1 flips the direction of later setups.
		float direction = (randomDirection ? (Random.Range(0f, 1f) >= 0.5f ? 1 : -1) : 1) * defaultDirection;
		Vector3 endValue = new Vector3(0f, 0f, 180f * direction);
		// Killing existing tweens first keeps repeated setups on this transform from stacking
		// spins or swings.
		transform.DOKill();
		transform.DORotate(endValue, speed, RotateMode.FastBeyond360).SetRelative().SetLoops(-1);
		float length = 8.1f;
		if (type == MixerType.Short)
		{
			// Short bars are 8.1 / 3 = 2.7 units long.
			length /= 3f;
			if (currentUpAndDown)
			{
				float swing = 4f;
				// A middle mixer starts 4 units higher and swings down while the others swing up,
				// so the two groups move in opposite phase.
				if (isMiddle)
				{
					Vector3 localPosition = transform.localPosition;
					transform.localPosition = new Vector3(localPosition.x, localPosition.y + swing, localPosition.z);
				}
				transform.DOLocalMoveY(isMiddle ? -swing : swing, 2f).SetEase(Ease.InOutSine).SetRelative()
					.SetLoops(-1, LoopType.Yoyo);
			}
		}
		Transform child = transform.GetChild(1);
		RectTransform rect = child.GetComponent<RectTransform>();
		rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, length);
		BoxCollider boxCollider = child.GetComponent<BoxCollider>();
		Vector3 size = boxCollider.size;
		size.y = length;
		boxCollider.size = size;
	}
}
