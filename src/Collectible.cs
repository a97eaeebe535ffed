using UnityEngine;

/// <summary>
/// A pickup the chain's head collects by touching it; it then goes back to its pool.
/// </summary>
public class Collectible : SpawnItem
{
	protected virtual void onCollectedByPlayer()
	{
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == Ball.BallTag)
		{
			Ball ball = other.GetComponent<Ball>();
			if (ball != null && ball.type == Ball.BallType.MainBall)
			{
				onCollectedByPlayer();
				DestroyPoolInstance();
			}
		}
	}
}
