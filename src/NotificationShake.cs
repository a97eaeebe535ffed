/*
 * Animates a notification badge each time it is enabled: after StartDelay it bounces up to full
 * scale, then shows NewText and wobbles endlessly. Disabling resets the scale to zero and kills
 * every tween tagged with the shared id, and a click opens the shop.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NotificationShake : MonoBehaviour
{
	public Text NewText;

	public float RotateValue = 10f;

	public float RotateTime = 0.5f;

	public float TimeGapAfterRotate = 0.2f;

	public float StartDelay = 0.2f;

	private void OnEnable()
	{
		DOTween.Sequence().AppendInterval(StartDelay).Append(transform.DOScale(Vector3.one, 0.8f).SetEase(Ease.OutBounce)).SetId("NotifShakeAnim");
		// The shake starts 0.5s after the pop begins; it, its loop and the pop carry an id so
		// OnDisable can kill them by id.
		DOTween.Sequence().AppendInterval(StartDelay + 0.5f).SetId("NotifShakeAnim").AppendCallback(delegate
		{
			NewText.Activate();
			// One wobble cycle swings to -RotateValue, +RotateValue, -RotateValue, +RotateValue
			// and back to zero, each over RotateTime, then waits; with the defaults that is 5 ×
			// 0.5 + 0.2 = 2.7 seconds.
			DOTween.Sequence().Append(transform.DORotate(new Vector3(0f, 0f, RotateValue * -1f), RotateTime)).Append(transform.DORotate(new Vector3(0f, 0f, RotateValue), RotateTime))
				.Append(transform.DORotate(new Vector3(0f, 0f, RotateValue * -1f), RotateTime))
				.Append(transform.DORotate(new Vector3(0f, 0f, RotateValue), RotateTime))
				.Append(transform.DORotate(Vector3.zero, RotateTime))
				.AppendInterval(TimeGapAfterRotate)
				.SetLoops(-1)
				.SetId("NotifShakeAnim");
		});
	}

	private void OnDisable()
	{
		// Zero scale means the next enable pops the badge up from nothing again.
		transform.localScale = Vector3.zero;
		NewText.Deactivate();
		DOTween.Kill("NotifShakeAnim");
	}

	public void OnClick()
	{
		MainLoop.Instance.openDirectToShop();
	}
}
