using UnityEngine;

/// <summary>
/// Colours of the blocks by value range, and of the shop tiles by index.
/// </summary>
public class BlockColorManager : GenericSingleton<BlockColorManager>
{
	/// <summary>
	/// A value up to maxValues[i] gets blockColors[i]; larger values get the last colour.
	/// </summary>
	public int[] maxValues = { 5, 10, 20, 40, 80, 160 };
	public Color[] blockColors =
	{
		new Color(0.3f, 0.85f, 0.4f), new Color(0.1f, 0.75f, 0.9f), new Color(0.25f, 0.45f, 1f),
		new Color(0.6f, 0.3f, 1f), new Color(1f, 0.3f, 0.65f), new Color(1f, 0.25f, 0.2f), new Color(1f, 0.6f, 0f)
	};
	public Color[] skinColors =
	{
		new Color(1f, 0.6f, 0f), new Color(1f, 0.3f, 0.65f), new Color(0.3f, 0.85f, 0.4f), new Color(0.1f, 0.75f, 0.9f),
		new Color(0.6f, 0.3f, 1f), new Color(1f, 0.85f, 0.2f)
	};

	public Color GetBlockColor(int value)
	{
		int i = 0;
		while (i < maxValues.Length && value > maxValues[i])
		{
			i++;
		}
		return blockColors[Mathf.Min(i, blockColors.Length - 1)];
	}

	public Color GetBlockSkinColor(int index)
	{
		return skinColors[Mathf.Abs(index) % skinColors.Length];
	}
}
