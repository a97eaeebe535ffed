/*
 * Shows or hides the buy and watch revive buttons according to the game config and centres them.
 * Awake hides both when revives are off; each enable hides the watch button when there are no ads
 * and shifts the group right when both stay visible.
 */
using UnityEngine;

public class ReviveManager : MonoBehaviour
{
	public ReviveButton buyButton;

	public ReviveButton watchButton;

	private static ReviveManager instance;

	public static ReviveManager Instance
	{
		get
		{
			if (instance != null)
			{
				return instance;
			}
			return null;
		}
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		if (!MainLoop.Instance.gameConfig.withRevives)
		{
			buyButton.gameObject.SetActive(false);
			watchButton.gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		if (!MainLoop.Instance.gameConfig.withAds)
		{
			watchButton.gameObject.SetActive(false);
		}
		if (MainLoop.Instance.gameConfig.withRevives)
		{
			Vector3 localPosition = transform.localPosition;
			// x is 5 when both buttons are shown, otherwise 0.
			localPosition.x = (buyButton.gameObject.activeSelf && watchButton.gameObject.activeSelf) ? 5f : 0f;
			transform.localPosition = localPosition;
		}
	}

	public void buyPackCelebration()
	{
		buyButton.updateBuyCounterText();
		buyButton.playBuyPackAnim();
		// Reactivates the button in case it was hidden.
		buyButton.gameObject.SetActive(true);
		MainLoop.Instance.playMegaCelebrationFx(buyButton.transform.position);
	}
}
