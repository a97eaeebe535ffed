/*
 * A singleton pool that hands out Bar instances. It parents each one under barsRoot and activates
 * it before returning it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarFactory : Pool<Bar>
{
    public Transform barsRoot;

    private static BarFactory instance;

    protected override void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Debug.LogWarning("A singleton can only be instantiated once!");
            Destroy(gameObject);
            // A duplicate returns before base.Awake, so its pool never initialises.
            return;
        }
        base.Awake();
    }

    public Bar CreateBar()
    {
        Bar bar = CreatePoolInstance();
        // Passing false keeps the bar's local position, rotation and scale relative to barsRoot.
        bar.transform.SetParent(barsRoot, false);
        bar.gameObject.SetActive(true);
        return bar;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static BarFactory Instance
    {
        get
        {
            return instance;
        }
    }
}
