/*
 * A singleton pool of value items, parented under ballItemsRoot and activated on creation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("SnakeBalls/BallItemFactory")]
public class BallItemFactory : Pool<BallItem>
{
	public Transform ballItemsRoot;

	private static BallItemFactory instance;

	protected override void Awake ()
	{
		if (instance == null)
			instance = this;
		else {
			Debug.LogWarning("A singleton can only be instantiated once!");
			Destroy(gameObject);
			return;
		}
		base.Awake ();
	}

    public BallItem CreateBallItem()
	{
		BallItem newBallItem = CreatePoolInstance();

		newBallItem.transform.SetParent(ballItemsRoot, false);
        // Pooled items keep state from their last use: Hit hid the text and the trigger set given.
        // Both are reset here before activation.
        newBallItem.valueTextComponent.enabled = true;
        newBallItem.given = false;
        newBallItem.gameObject.SetActive (true);

        // The skin is applied last so it replaces the pooled item's previous look.
        if (MainLoop.currentSkin != null)
            MainLoop.currentSkin.applySkinToBallItem(newBallItem);

        return newBallItem;
	}

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public static BallItemFactory Instance
    {
        get { return instance; }
    }
}
