/*
 * Controls one revive button, either Buy (spend a stored life or buy a pack) or Watch (a rewarded
 * ad). On Start it records its place among its siblings, fits its text and plays a staggered
 * grow-in; a Watch button stays hidden unless a rewarded video is ready. The last sibling then
 * shakes every two seconds. A click plays an effect, hides the button when a revive follows, sets
 * the matching MainLoop flag, and then revives, shows an ad or starts a life-pack purchase.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ReviveButton : MonoBehaviour
{
	public enum ReviveType
	{
		Buy,
		Watch
	}

	public ReviveType type;

	private Vector2 finalSizeDelta;

	private int index;

	private int lastIndex;

	private Image img;

	public Text counter;

	public Text subText;

	private void Start()
	{
		index = transform.GetSiblingIndex();
		// lastIndex marks the last sibling, which alone gets the looping shake.
		lastIndex = transform.parent.childCount - 1;
		img = GetComponent<Image>();
		// The stored full size that animScale scales sizeDelta against.
		finalSizeDelta = transform.GetComponent<RectTransform>().sizeDelta;
		if (counter && type == ReviveType.Buy)
		{
			updateBuyCounterText();
		}
		if (!MainLoop.Instance.gameConfig.withAds && img)
		{
			img.color = Color.white;
		}
		if (subText != null)
		{
			int length = subText.text.Length;
			// Text longer than 5 characters loses 5 font points, and text longer than 9 loses 10.
			if (length > 5)
			{
				subText.fontSize -= 5;
				if (length > 9)
				{
					subText.fontSize -= 5;
				}
			}
		}
		if (type == ReviveType.Watch)
		{
			if (LanreTiaAdsManager.Instance.IsRewardedVideoReady)
			{
				playOpenAnim();
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
		else
		{
			playOpenAnim();
		}
	}

	public void updateBuyCounterText()
	{
		counter.text = PlayerDataManager.playerData.life.ToString();
		// With no lives the sub text shows and the top padding changes from -17 to -84.
		bool noLives = PlayerDataManager.playerData.life <= 0;
		subText.gameObject.SetActive(noLives);
		VerticalLayoutGroup layout = transform.GetComponent<VerticalLayoutGroup>();
		if (layout)
		{
			if (noLives)
			{
				layout.padding.top = -84;
			}
			else
			{
				layout.padding.top = -17;
			}
		}
	}

	public void playBuyPackAnim()
	{
		float duration = 0.4f;
		Color color = img.color;
		// Flashes white, then fades back to the earlier color.
		img.color = Color.white;
		img.DOColor(color, duration);
		float punch = 0.2f;
		transform.DOPunchScale(new Vector3(punch, punch, punch), duration, 0).OnComplete(delegate
		{
			transform.localScale = Vector3.one;
		});
	}

	public void ReviveClicked()
	{
		Debug.Log("Revive Clicked");
		MainLoop.Instance.playCelebrationFx(transform.position, Color.white, 0.7f);
		// A Buy button with no lives stays visible, because a purchase follows instead of a
		// revive.
		if (type != ReviveType.Buy || PlayerDataManager.playerData.life > 0)
		{
			animScale(Vector3.zero);
			gameObject.SetActive(false);
		}
		if (type == ReviveType.Watch)
		{
			MainLoop.Instance.isReviveGameAd = true;
			if (MainLoop.Instance.gameConfig.withAds)
			{
				MainLoop.Instance.showRewardAd();
			}
			else
			{
				MainLoop.Instance.reviveNow();
			}
		}
		else if (type == ReviveType.Buy)
		{
			MainLoop.Instance.isReviveGameIAP = true;
			if (PlayerDataManager.playerData.life <= 0)
			{
				MainLoop.Instance.buyLifePack();
				return;
			}
			PlayerDataManager.playerData.life--;
			PlayerDataManager.SavePlayerData();
			MainLoop.Instance.reviveNow();
		}
	}

	public void playOpenAnim()
	{
		Sequence sequence = DOTween.Sequence();
		// Stagger: sibling 0 appears after 0.2 s and sibling 1 after 1.3 s.
		float delay = 0.2f + 1.1f * index;
		gameObject.SetActive(false);
		sequence.AppendInterval(delay);
		sequence.AppendCallback(delegate
		{
			float duration = 0.4f;
			// Scale is read inside the callback, before it is zeroed, and is used as the grow
			// target.
			Vector3 localScale = transform.localScale;
			if (transform)
			{
				transform.localScale = Vector3.zero;
				transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
			}
			gameObject.SetActive(true);
			Image image = GetComponent<Image>();
			image.color = new Color(image.color.r, image.color.g, image.color.b, 0f);
			image.DOFade(1f, duration);
			animScale(localScale);
		});
		if (index == lastIndex)
		{
			sequence.AppendInterval(0.5f);
			sequence.AppendCallback(delegate
			{
				DOTween.Sequence().AppendCallback(delegate
				{
					if (transform)
					{
						transform.DOShakeRotation(0.5f, 10f, 10, 90f);
						MainLoop.Instance.programLightHapticImpact();
					}
				}).AppendInterval(2f)
					.SetLoops(-1)
					.SetId("ReviveLoopAnim");
			});
		}
		sequence.SetId("ReviveOpenAnim");
	}

	public void animScale(Vector3 endValue)
	{
		float duration = 0.4f;
		transform.DOScale(endValue, duration).OnUpdate(delegate
		{
			// sizeDelta tracks the scale so the layout space shrinks and grows with the button.
			transform.GetComponent<RectTransform>().sizeDelta = finalSizeDelta * transform.localScale.x;
		});
	}
}
