/*
 * Singleton score keeper: AddScore counts only during GameState.Game, and a dirty flag makes
 * LateUpdate rewrite the text at most once per frame. KiloFormat shortens large numbers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
	public Text ScoreText;

	private int score;

	private static ScoreManager instance;

	/// <summary>
	/// Starts true so the text shows 0 on the first frame.
	/// </summary>
	private bool scoreDirty = true;

	public static ScoreManager Instance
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

	public int Score => score;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public void AddScore(int points)
	{
		if (MainLoop.Instance.GetGameState() == GameState.Game)
		{
			score += points;
			scoreDirty = true;
		}
	}

	private void LateUpdate()
	{
		if (scoreDirty)
		{
			ScoreText.text = KiloFormat(score);
			scoreDirty = false;
		}
	}

	public static string KiloFormat(float value)
	{
		// Examples: 123,456,789 gives 123M, 12,345,678 gives 12M, 5,000,000 gives 5,000K, 250,000
		// gives 250K, 12,345 gives 12K, and 9,999 gives 9,999.
		if (value >= 100000000f)
		{
			return Math.Floor(value / 1000000f).ToString("#,0M");
		}
		if (value >= 10000000f)
		{
			return Math.Floor(value / 1000000f).ToString("0.#") + "M";
		}
		if (value >= 100000f)
		{
			return Math.Floor(value / 1000f).ToString("#,0K");
		}
		if (value >= 10000f)
		{
			return Math.Floor(value / 1000f).ToString("0.#") + "K";
		}
		return value.ToString("#,0");
	}

	public void showScore(bool show)
	{
		ScoreText.transform.gameObject.SetActive(show);
	}
}
