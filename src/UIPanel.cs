/*
 * Shows and hides a panel by fading its CanvasGroup alpha with DOTween. Each fade first kills the
 * panel's earlier fade, so the latest show or hide decides whether the object ends active.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A panel shown and hidden with a fade of its CanvasGroup (at once without one).
/// </summary>
public class UIPanel : MonoBehaviour
{
	public float FadeInTime = 0.3f;
	public float FadeOutTime = 0.3f;

	private bool panelActive;

	public bool IsPanelActive
	{
		get
		{
			return panelActive;
		}
	}

	public void ActivatePanel()
	{
		panelActive = true;
		gameObject.SetActive(true);
		Fade(0f, 1f, FadeInTime);
	}

	public void DeactivatePanel()
	{
		panelActive = false;
		if (gameObject.activeSelf)
		{
			// A start of -1 keeps the current alpha, so a hide that interrupts a fade-in carries
			// on from the alpha already reached.
			Fade(-1f, 0f, FadeOutTime);
		}
	}

	private void Fade(float from, float to, float duration)
	{
		string id = "UIPanel" + GetInstanceID();
		// Without this kill, an earlier hide's OnComplete could switch the panel off after a later
		// ActivatePanel.
		DOTween.Kill(id);
		CanvasGroup group = GetComponent<CanvasGroup>();
		if (!group)
		{
			gameObject.SetActive(to > 0);
			return;
		}
		if (from >= 0)
		{
			group.alpha = from;
		}
		DOTween.To(() => group.alpha, x => group.alpha = x, to, duration).SetId(id).OnComplete(() => {
			gameObject.SetActive(to > 0);
		});
	}
}
