/*
 * Extension methods that show or hide a GameObject, or the whole GameObject under a Component, and
 * set a UI Text's string, each in one call.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
	public static void Activate(this GameObject gameObject)
	{
		gameObject.SetActive(true);
	}

	public static void Deactivate(this GameObject gameObject)
	{
		gameObject.SetActive(false);
	}

	public static void Activate(this Component component)
	{
		component.gameObject.SetActive(true);
	}

	public static void Deactivate(this Component component)
	{
		component.gameObject.SetActive(false);
	}

	public static void SetText(this Text text, string value)
	{
		text.text = value;
	}
}
