/*
 * Spawns a volley of number fire balls from the main ball's paddle every speed seconds, starting
 * immediately. Each ball is hidden, made a fire ball, placed at the paddle and launched after a
 * delay based on its index.
 */
using UnityEngine;

public class BallBlaster : MonoBehaviour
{
	public int number = 60;
	public float speed = 1;

	void Start ()
	{
		InvokeRepeating("fireNow", 0, speed);
	}

	public void fireNow()
	{
		for (int i = 0; i < number; i++) 
		{
			Ball newBall = BallFactory.Instance.CreateBall ();
			newBall.movementController.Active = false;
            newBall.showNow(false);
			Transform from = Paddle.Instance.MainBall.Paddle.transform;

			newBall.setAsFireBall(i);
        	newBall.transform.position =  from.position;

			newBall.fire(i, from);
            newBall.transform.name = "Fire-" + i;
		}
	}
}
