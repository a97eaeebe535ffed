using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading overlay shown while a store request is pending.
/// </summary>
public class UILoader : GenericSingleton<UILoader>
{
	public GameObject LoaderPanel;
	public Text LoaderText;

	/// <summary>
	/// An empty text keeps the panel's own label.
	/// </summary>
	public void StartLoader(string text)
	{
		if (LoaderText && !string.IsNullOrEmpty(text))
		{
			LoaderText.SetText(text);
		}
		if (LoaderPanel)
		{
			LoaderPanel.Activate();
		}
	}

	/// <summary>
	/// With fade, the panel fades out through its UIPanel when it has one; otherwise it hides at once.
	/// </summary>
	public void StopLoader(bool fade)
	{
		if (!LoaderPanel)
		{
			return;
		}
		UIPanel panel = LoaderPanel.GetComponent<UIPanel>();
		if (fade && panel)
		{
			panel.DeactivatePanel();
		}
		else
		{
			LoaderPanel.Deactivate();
		}
	}
}
