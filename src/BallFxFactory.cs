/*
 * A singleton pool of hit particle effects. Each effect is parented under blockFxsRoot, keeping
 * its local values, and activated on creation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BallFxFactory : Pool<BallFx>
{
	public BallFx ballFxModel;
    public Transform blockFxsRoot;

    private static BallFxFactory instance;

	protected override void Awake ()
	{
		if (instance == null)
			instance = this;
		else {
			Debug.LogWarning("A singleton can only be instantiated once!");
			Destroy(gameObject);
			return;
		}
		// Only the first instance reaches this line. A duplicate destroys itself and returns
		// before initialising its pool.
		base.Awake ();
	}


    public BallFx CreateBallFx()
    {
        BallFx newBallFx = CreatePoolInstance();

        newBallFx.transform.SetParent(blockFxsRoot, false);
		newBallFx.gameObject.SetActive (true);

		return newBallFx;
    }

	void OnDestroy()
	{
		// Clears the shared instance only if it is this one.
		if (instance == this)
			instance = null;
	}

    public static BallFxFactory Instance
    {
        get { return instance; }
    }
}
