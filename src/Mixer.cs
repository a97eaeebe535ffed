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
		// Direction is +1 or -1 at random (or +1 when not random), then multiplied by
		// defaultDirection, so setting that to -1 reverses every mixer.
		float num = (randomDirection ? ((!(Random.Range(0f, 1f) < 0.5f)) ? 1 : (-1)) : 1) * defaultDirection;
		Vector3 endValue = new Vector3(0f, 0f, 180f * num);
		// Kills earlier tweens first so a reused pooled mixer does not stack a second endless
		// rotation.
		base.transform.DOKill();
		base.transform.DORotate(endValue, speed, RotateMode.FastBeyond360).SetRelative().SetLoops(-1);
		float num2 = 8.1f;
		if (type == MixerType.Short)
		{
			// Short mixers are a third of the long length: 8.1 / 3 = 2.7.
			num2 /= 3f;
			if (currentUpAndDown)
			{
				float num3 = 4f;
				// The middle mixer starts 4 units higher and moves down while the others move up,
				// so they swing in opposite phase.
				if (isMiddle)
				{
					Vector3 localPosition = base.transform.localPosition;
					base.transform.localPosition = new Vector3(localPosition.x, localPosition.y + num3, localPosition.z);
				}
				base.transform.DOLocalMoveY((!isMiddle) ? num3 : (0f - num3), 2f).SetEase(Ease.InOutSine).SetRelative()
					.SetLoops(-1, LoopType.Yoyo);
			}
		}
		Transform child = base.transform.GetChild(1);
		RectTransform component = child.GetComponent<RectTransform>();
		component.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, num2);
		BoxCollider component2 = child.GetComponent<BoxCollider>();
		Vector3 size = component2.size;
		size.y = num2;
		component2.size = size;
	}
}
