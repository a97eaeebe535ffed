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
		// The sibling index sets the open delay, and only the last sibling gets the looping shake.
		index = base.transform.GetSiblingIndex();
		lastIndex = base.transform.parent.childCount - 1;
		img = GetComponent<Image>();
		// The size at start is treated as the scale-1 size by animScale.
		finalSizeDelta = base.transform.GetComponent<RectTransform>().sizeDelta;
		if ((bool)counter && type == ReviveType.Buy)
		{
			updateBuyCounterText();
		}
		if (!MainLoop.Instance.gameConfig.withAds && (bool)img)
		{
			img.color = Color.white;
		}
		if (subText != null)
		{
			// The font shrinks by 5 above 5 characters and by 10 above 9.
			int length = subText.text.Length;
			if (length > 5)
			{
				subText.fontSize -= 5;
				if (length > 9)
				{
					subText.fontSize -= 5;
				}
			}
		}
		// The watch button stays hidden when no rewarded video is ready.
		if (type == ReviveType.Watch)
		{
			if (LanreTiaAdsManager.Instance.IsRewardedVideoReady)
			{
				playOpenAnim();
			}
			else
			{
				base.gameObject.SetActive(value: false);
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
		// With no lives, the subText is shown and the layout is pulled up further.
		bool flag = PlayerDataManager.playerData.life <= 0;
		subText.gameObject.SetActive(flag);
		VerticalLayoutGroup component = base.transform.GetComponent<VerticalLayoutGroup>();
		if ((bool)component)
		{
			if (flag)
			{
				component.padding.top = -84;
			}
			else
			{
				component.padding.top = -17;
			}
		}
	}

	public void playBuyPackAnim()
	{
		float duration = 0.4f;
		Color color = img.color;
		img.color = Color.white;
		img.DOColor(color, duration);
		float num = 0.2f;
		Vector3 lsc = Vector3.one;
		// Scale is set back to one once the punch completes.
		base.transform.DOPunchScale(new Vector3(num, num, num), 0.4f, 0).OnComplete(delegate
		{
			base.transform.localScale = lsc;
		});
	}

	public void ReviveClicked()
	{
		Debug.Log("Revive Clicked");
		MainLoop.Instance.playCelebrationFx(base.transform.position, Color.white, 0.7f);
		// A buy button with no lives stays visible, because the click opens the life pack purchase
		// instead of reviving.
		if (type != ReviveType.Buy || PlayerDataManager.playerData.life > 0)
		{
			animScale(Vector3.zero);
			base.gameObject.SetActive(value: false);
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
			// One life is spent and saved before reviving.
			PlayerDataManager.playerData.life--;
			PlayerDataManager.SavePlayerData();
			MainLoop.Instance.reviveNow();
		}
	}

	public void playOpenAnim()
	{
		Sequence sequence = DOTween.Sequence();
		// Staggered start: index 0 opens after 0.2s, index 1 after 1.3s.
		float num = 0.2f + 1.1f * (float)index;
		base.gameObject.SetActive(value: false);
		sequence.AppendInterval(num);
		sequence.AppendCallback(delegate
		{
			float duration = 0.4f;
			// Reads the scale before zeroing it, so animScale grows back to the original.
			Vector3 localScale = base.transform.localScale;
			if ((bool)base.transform)
			{
				base.transform.localScale = Vector3.zero;
				base.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
			}
			base.gameObject.SetActive(value: true);
			Image component = GetComponent<Image>();
			Color color3 = (component.color = new Color(component.color.r, component.color.g, component.color.b, 0f));
			component.DOFade(1f, duration);
			animScale(localScale);
		});
		// The last button shakes every 2s, under the id "ReviveLoopAnim".
		if (index == lastIndex)
		{
			sequence.AppendInterval(0.5f);
			sequence.AppendCallback(delegate
			{
				DOTween.Sequence().AppendCallback(delegate
				{
					if ((bool)base.transform)
					{
						base.transform.DOShakeRotation(0.5f, 10f, 10, 90f);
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
		base.transform.DOScale(endValue, duration).OnUpdate(delegate
		{
			// sizeDelta follows the x scale, so layout space shrinks with it; scale 0.5 gives half
			// of finalSizeDelta.
			base.transform.GetComponent<RectTransform>().sizeDelta = finalSizeDelta * base.transform.localScale.x;
		});
	}
}
