/*
 * A singleton pool that hands out balls parented under ballsRoot and activated.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BallFactory : Pool<Ball>
{
	public Transform ballsRoot;
    public Transform headRoot;

    private static BallFactory instance;

	protected override void Awake ()
	{
		if (instance == null)
			instance = this;
		else {
			Debug.LogWarning("A singleton can only be instantiated once!");
			Destroy(gameObject);
			// Returning here skips base.Awake, so a duplicate never initialises its pool.
			return;
		}
		base.Awake ();
	}


    public Ball CreateBall()
	{
		Ball newBall = CreatePoolInstance();

		// Passing false keeps local position, rotation and scale relative to ballsRoot rather than
		// the world.
		newBall.transform.SetParent(ballsRoot, false);
		newBall.gameObject.SetActive (true);

		return newBall;
	}

    void OnDestroy()
    {
        // Only the registered instance clears the field, so a destroyed duplicate cannot wipe it.
        if (instance == this)
            instance = null;
    }

    public static BallFactory Instance
    {
        get { return instance; }
    }
}
