/// <summary>
/// No translations ship with the game, so every text is its own translation.
/// </summary>
public static class LocalizedText
{
	public static string GetLocalizedText(string text)
	{
		return text;
	}
}
