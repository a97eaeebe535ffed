using UnityEngine;

/// <summary>
/// Spawns the level ahead of the chain, one row every rowSpacing: numbered blocks across the
/// lanes, and in the gap above them ball pickups, a star and bars between lanes. Now and then a
/// mixer takes the place of a row and of the next one.
/// </summary>
public class SpawnManager : MonoBehaviour
{
	[Header("Rows")]
	public int laneCount = 5;
	public float laneWidth = 1.8f;
	public float rowSpacing = 6f;
	public float firstRowHeight = 8f;
	public float spawnAhead = 20f;

	[Header("Blocks")]
	public int minBlockValue = 1;
	public int maxBlockValue = 10;
	public float fullRowDensity = 0.25f;
	public float blockDensity = 0.3f;

	[Header("Items")]
	public int minBallValue = 1;
	public int maxBallValue = 5;
	public float ballItemDensity = 0.1f;
	public float bonusDensity = 0.05f;
	public float barDensity = 0.2f;
	public float barHeight = 3f;
	public float mixerDensity = 0.1f;

	private static SpawnManager instance;

	private bool started;

	private float nextRowY;

	private int rowCount;

	public static SpawnManager Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	private void Update()
	{
		// Starts after every Start has run, so the snake is in place.
		if (!started)
		{
			started = true;
			nextRowY = Spawner.Instance.ChainHeight + firstRowHeight;
		}
		float limit = Spawner.Instance.ChainHeight + spawnAhead;
		while (nextRowY < limit)
		{
			SpawnRow();
		}
	}

	private void SpawnRow()
	{
		float y = nextRowY;
		float spacing = Mathf.Max(rowSpacing, 1f);
		nextRowY += spacing;
		rowCount++;
		if (rowCount > 2 && Chance(mixerDensity))
		{
			SpawnMixers(y);
			nextRowY += spacing;
			return;
		}
		// Difficulty follows the chain's length.
		int min = MainLoop.getCurrentMin(minBlockValue);
		int max = Mathf.Max(min, MainLoop.getCurrentMax(maxBlockValue));
		bool full = Chance(fullRowDensity);
		// A full row always has one lane at the lowest value.
		int easyLane = Random.Range(0, laneCount);
		int starLane = Chance(bonusDensity) ? Random.Range(0, laneCount) : -1;
		float gapY = y + spacing * 0.5f;
		for (int lane = 0; lane < laneCount; lane++)
		{
			float x = (lane - (laneCount - 1) * 0.5f) * laneWidth;
			if (full || Chance(blockDensity))
			{
				Block block = BlockFactory.Instance.CreateBlock();
				Place(block, x, y);
				block.Value = (full && lane == easyLane) ? min : Random.Range(min, max + 1);
			}
			if (lane == starLane)
			{
				Place(BonusFactory.Instance.CreateRandomBonus(), x, gapY);
			}
			else if (Chance(ballItemDensity))
			{
				BallItem item = BallItemFactory.Instance.CreateBallItem();
				Place(item, x, gapY);
				item.Value = Random.Range(minBallValue, maxBallValue + 1);
			}
			if (lane < laneCount - 1 && Chance(barDensity))
			{
				Bar bar = BarFactory.Instance.CreateBar();
				bar.Height = barHeight;
				Place(bar, x + laneWidth * 0.5f, gapY);
			}
		}
	}

	/// <summary>
	/// One long mixer in the middle, or three short ones across with the middle one marked.
	/// </summary>
	private void SpawnMixers(float y)
	{
		Mixer first = MixerFactory.Instance.CreateMixer();
		int count = (first.type == Mixer.MixerType.Short) ? 3 : 1;
		float step = laneCount * laneWidth / count;
		Vector3 origin = Mixer.defaultPositionInLevel;
		for (int i = 0; i < count; i++)
		{
			Mixer mixer = (i == 0) ? first : MixerFactory.Instance.CreateMixer();
			Place(mixer, origin.x + (i - (count - 1) * 0.5f) * step, y + origin.y);
			mixer.setupMixer(count == 3 && i == 1);
		}
	}

	private static bool Chance(float probability)
	{
		return Random.Range(0f, 1f) < probability;
	}

	private static void Place(Component item, float x, float y)
	{
		Vector3 position = item.transform.position;
		item.transform.position = new Vector3(x, y, position.z);
	}
}
