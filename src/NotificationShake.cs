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
		// Pops in from zero scale; OnDisable resets the scale to zero, so each enable replays the
		// pop.
		DOTween.Sequence().AppendInterval(StartDelay).Append(base.transform.DOScale(new Vector3(1f, 1f, 1f), 0.8f).SetEase(Ease.OutBounce)).SetId("NotifShakeAnim");
		// The shake starts 0.5s after the pop begins; it, its loop and the pop carry an id so
		// OnDisable can kill them by id.
		DOTween.Sequence().AppendInterval(StartDelay + 0.5f).SetId("NotifShakeAnim").AppendCallback(delegate
		{
			NewText.Activate();
			DOTween.Sequence().Append(base.transform.DORotate(new Vector3(0f, 0f, RotateValue * -1f), RotateTime)).Append(base.transform.DORotate(new Vector3(0f, 0f, RotateValue), RotateTime))
				.Append(base.transform.DORotate(new Vector3(0f, 0f, RotateValue * -1f), RotateTime))
				.Append(base.transform.DORotate(new Vector3(0f, 0f, RotateValue), RotateTime))
				.Append(base.transform.DORotate(new Vector3(0f, 0f, 0f), RotateTime))
				.AppendInterval(TimeGapAfterRotate)
				.SetLoops(-1)
				.SetId("NotifShakeAnim");
		});
	}

	private void OnDisable()
	{
		base.transform.localScale = Vector3.zero;
		NewText.Deactivate();
		DOTween.Kill("NotifShakeAnim");
	}

	public void OnClick()
	{
		MainLoop.Instance.openDirectToShop();
	}
}
