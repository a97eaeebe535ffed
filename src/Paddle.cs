/*
 * Drives the player's snake of balls. The first entry in balls is the main ball that moves and can
 * hit; UpdateSnake records its path as a trail of points and lays the other balls along that trail
 * at size-based gaps on each LateUpdate. Hit drops the head, promotes the next ball and trims the
 * trail, or ends the run when no balls remain. Auto-fire spawns separate fire balls from the
 * factory on a repeating timer.
 */
using System;
using System.Collections.Generic;
using SA.CrossPlatform.GameServices;
using SA.Foundation.Templates;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Paddle : MonoBehaviour
{
	private Ball mainBall;

	private List<Ball> balls = new List<Ball>();

	[SerializeField]
	public int startBallCount = 5;

	public Text valueTextComponent;

	private List<Vector3> points = new List<Vector3>();

	private float spacing = 0.6f;

	public float trailResolution = 0.1f;

	public float AutoFireSpeed = 0.2f;

	private bool autoFire;

	/// <summary>
	/// Ball count forced for auto-fire; -1, or any value up to 0, means fireBalls uses BallCount
	/// instead.
	/// </summary>
	private int forcedAutoFireNb = -1;

	/// <summary>
	/// Must match the fireBalls method name, because InvokeRepeating and CancelInvoke look the
	/// method up by this string.
	/// </summary>
	private static string fireBallsTag = "fireBalls";

	/// <summary>
	/// fireBalls does nothing while this is above zero; Hit sets it to 15, and startNewSnake and
	/// stopAutoFire reset it to -1.
	/// </summary>
	public static int pauseAutoFire = -1;

	public static int maxBallFired = 25;

	private static Paddle instance;

	public Vector3 lastPositionForRevive = Vector3.zero;

	public float MainBallSpacing;

	public float DefaultBallSpacing;

	public int BallCount => balls.Count;

	public int CappedBallCount
	{
		get
		{
			int count = balls.Count;
			// Example: 40 balls with maxBallFired at 25 gives 25.
			return (count < maxBallFired) ? count : maxBallFired;
		}
	}

	public static Paddle Instance => instance;

	public Ball MainBall => mainBall;

	private void Start()
	{
		startNewSnake();
	}

	public void startNewSnake()
	{
		autoFire = false;
		pauseAutoFire = -1;
		forcedAutoFireNb = -1;
		LaunchSnake(transform.position);
	}

	public bool CanHit(Ball ball)
	{
		if (ball != mainBall)
		{
			return false;
		}
		return true;
	}

	private void CreateBalls()
	{
		// oneBallAtStart is checked last, so with both flags set the snake starts with one ball.
		if (MainLoop.Instance.gameConfig.lotsOfBallsAtStart)
		{
			startBallCount = 100;
		}
		if (MainLoop.Instance.gameConfig.oneBallAtStart)
		{
			startBallCount = 1;
		}
		CreateBalls(startBallCount);
	}

	private void CreateBalls(int ballCount)
	{
		for (int i = 0; i < ballCount; i++)
		{
			Ball ball = BallFactory.Instance.CreateBall();
			ball.Paddle = this;
			ball.movementController.Active = false;
			// Only the last ball of this batch is marked as tail.
			ball.isTail = (i == ballCount - 1);
			ball.setAsDefaultBall();
			ball.transform.SetSiblingIndex(0);
			if (MainLoop.Instance.invincible)
			{
				ball.doInvinsibleAnim(i);
			}
			balls.Add(ball);
		}
	}

	public void startAutoFire(int forceNb = -1)
	{
		if (!autoFire)
		{
			// The autoFire guard keeps a second call from starting another repeating invoke.
			forcedAutoFireNb = forceNb;
			InvokeRepeating(fireBallsTag, 0f, AutoFireSpeed);
			autoFire = true;
		}
	}

	public void stopAutoFire()
	{
		if (autoFire)
		{
			CancelInvoke(fireBallsTag);
			autoFire = false;
			pauseAutoFire = -1;
		}
	}

	public void fireBalls()
	{
		if (pauseAutoFire <= 0)
		{
			// Example: forcedAutoFireNb -1 with 30 balls gives 30, which is capped to 25. Fired
			// balls are new factory balls; the snake's own balls are untouched.
			int count = (forcedAutoFireNb > 0) ? forcedAutoFireNb : BallCount;
			if (count > maxBallFired)
			{
				count = maxBallFired;
			}
			for (int i = 0; i < count; i++)
			{
				Ball ball = BallFactory.Instance.CreateBall();
				ball.GetComponent<Collider>().material = ball.BouncyBall;
				ball.movementController.Active = false;
				ball.Paddle = this;
				ball.showNow(false);
				ball.transform.position = transform.position;
				ball.setAsFireBall(i);
				ball.fire(i, transform);
			}
		}
	}

	public void Give(int ballCount)
	{
		// When more than one ball exists, the current last ball loses its tail flag so the new
		// batch's last ball takes over as tail.
		if (BallCount > 1)
		{
			Ball ball = balls[BallCount - 1];
			ball.isTail = false;
			ball.setAsDefaultBall();
		}
		CreateBalls(ballCount);
	}

	public bool Hit(Ball ball = null, Block block = null)
	{
		// Only the main ball can hit; a null ball is accepted as a hit from elsewhere.
		if (ball != null && !CanHit(ball))
		{
			return false;
		}
		pauseAutoFire = 15;
		// Refreshes points[0] to the old head's position while it is still the main ball, before
		// it is removed.
		UpdateSnake();
		Vector3 oldHeadPosition = Vector3.zero;
		if (balls.Count > 0)
		{
			oldHeadPosition = balls[0].movementController.Position_Visual;
			balls.RemoveAt(0);
		}
		if (balls.Count <= 0)
		{
			// In the Level state, losing the last ball continues the game; otherwise the run ends
			// with score saving and the game-over screen.
			if (MainLoop.Instance.GetGameState() == GameState.Level)
			{
				MainLoop.Instance.ContinueGame();
			}
			else
			{
				int bestScore = PlayerPrefs.GetInt("BestScore");
				if (ScoreManager.Instance.Score > bestScore)
				{
					PlayerPrefs.SetInt("BestScore", ScoreManager.Instance.Score);
					// The rate prompt opens only for a new best score after more than 14 games.
					if (PlayerDataManager.playerData.NumberOfGamesCounter > 14)
					{
						MainLoop.Instance.pageOptions.GetComponent<OptionsUI>().OnClickRateUs();
					}
					if (MainLoop.Instance.isSignedIn && PlayerDataManager.playerData.UpdateLeaderboard)
					{
						UM_GameService.LeaderboardsClient.SubmitScore(MainLoop.Instance.LeaderBoardID, ScoreManager.Instance.Score, 0, delegate(SA_Result result)
						{
							if (result.IsSucceeded)
							{
								Debug.Log("Score submitted successfully");
							}
							else
							{
								Debug.Log("Failed to submit score: " + result.Error.FullMessage);
							}
						});
					}
				}
				LanreTiaAnalyticsManager.Instance.TrackCurrency(GameAnalyticsEvents.Earn_currency, ScoreManager.Instance.Score);
				PlayerManager.Instance.updateMoney(ScoreManager.Instance.Score);
				// Remembers where the snake died so a revive can restart there.
				lastPositionForRevive = transform.position;
				MainLoop.Instance.StartGameOverScreen();
			}
		}
		else
		{
			Vector3 newHeadPosition = balls[0].movementController.Position_Visual;
			// backward points from the new head toward the old head, along the stretch of trail
			// the new head has not reached.
			Vector3 backward = (oldHeadPosition - newHeadPosition).normalized;
			int lastAhead = 0;
			// Finds trail points lying ahead of the new head toward the old head; for example,
			// with points 0, 1 and 2 ahead and 3 behind, lastAhead ends at 2, RemoveRange drops
			// points 0 and 1, and point 2 is overwritten by the new head below.
			for (int i = 0; i < points.Count && Vector3.Dot(newHeadPosition - points[i], backward) < 0f; i++)
			{
				lastAhead = i;
			}
			points.RemoveRange(0, lastAhead);
			// Keeps the new head on the old head's x so removing a ball does not shift it
			// sideways.
			newHeadPosition.x = oldHeadPosition.x;
			balls[0].movementController.Position_Visual = newHeadPosition;
			// RemoveRange always leaves points[lastAhead], so index 0 exists here.
			points[0] = newHeadPosition;
			UpdateSnake();
			SetMainBall();
		}
		return true;
	}

	private void UpdateText()
	{
		if (BallCount <= 0)
		{
			valueTextComponent.enabled = false;
		}
		else
		{
			valueTextComponent.enabled = true;
		}
		valueTextComponent.text = BallCount.ToString();
		if (MainBall != null)
		{
			transform.position = mainBall.transform.position;
		}
	}

	private void LateUpdate()
	{
		if (mainBall)
		{
			// Keeps the paddle, and with it the count text, on the main ball.
			transform.position = mainBall.transform.position;
		}
		UpdateText();
		UpdateSnake();
	}

	private void LaunchSnake(Vector3 position)
	{
		points.Clear();
		balls.Clear();
		CreateBalls();
		SetMainBall();
		if (MainLoop.currentSkin != null)
		{
			MainLoop.currentSkin.setUpPaddle();
		}
		// The trail starts from the main ball's visual position, added twice so UpdateSnake has a
		// first segment to grow from.
		mainBall.movementController.Position_Physical = position;
		points.Add(mainBall.movementController.Position_Visual);
		points.Add(points[0]);
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Debug.LogWarning("A singleton can only be instantiated once!");
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	private void SetMainBall()
	{
		// The first ball becomes the main ball and gets movement turned on, while CreateBalls
		// leaves the others off; Hit calls this after removing the old head.
		mainBall = balls[0];
		mainBall.setAsMainBall();
		BallManager.Instance.SetMainBall(mainBall);
		mainBall.movementController.Active = true;
	}

	private void UpdateSnake()
	{
		if (points.Count <= 0)
		{
			return;
		}
		if (mainBall.movementController != null)
		{
			points[0] = mainBall.movementController.Position_Visual;
		}
		if (points.Count == 1)
		{
			points.Add(points[0]);
		}
		else if ((points[0] - points[1]).sqrMagnitude >= trailResolution * trailResolution)
		{
			points.Insert(1, points[0]);
		}
		int ballIndex = 1;
		// The first gap uses the main ball's size plus MainBallSpacing; each later gap uses the
		// just-placed ball's size plus DefaultBallSpacing.
		float gap = spacing * mainBall.relativeSizeFactor + MainBallSpacing;
		int i;
		for (i = 0; i < points.Count - 1 && ballIndex < balls.Count; i++)
		{
			Vector3 segmentStart = points[i];
			Vector3 segment = points[i + 1] - segmentStart;
			float segmentLeft = segment.magnitude;
			if (segmentLeft > 0f)
			{
				Vector3 direction = segment.normalized;
				Vector3 placed = segmentStart;
				// Example: a gap of 0.8 on a 1.0 segment puts a ball at 0.8 and leaves 0.2; if the
				// next gap is 0.6, the remaining 0.4 carries over into the next segment.
				while (gap <= segmentLeft && ballIndex < balls.Count)
				{
					placed += direction * gap;
					segmentLeft -= gap;
					balls[ballIndex].transform.position = placed;
					gap = spacing * balls[ballIndex].relativeSizeFactor + DefaultBallSpacing;
					ballIndex++;
				}
				gap -= segmentLeft;
			}
		}
		Vector3 position = points[points.Count - 1];
		// Balls for which the trail is too short stack on its last point.
		for (int j = ballIndex; j < balls.Count; j++)
		{
			balls[j].transform.position = position;
		}
		// After the loop, i indexes the end of the last segment used; one more point is kept and
		// all later points are dropped, so the trail stays only as long as the snake needs.
		i++;
		if (i < points.Count)
		{
			points.RemoveRange(i, points.Count - i);
		}
	}

	public void doInvinsibleAnim()
	{
		mainBall.doInvinsibleAnim(0);
		for (int i = 0; i < balls.Count; i++)
		{
			balls[i].doInvinsibleAnim(i);
		}
	}

	public void stopInvinsibleAnim()
	{
		mainBall.stopInvinsibleAnim();
		for (int i = 0; i < balls.Count; i++)
		{
			balls[i].stopInvinsibleAnim();
		}
	}
}
