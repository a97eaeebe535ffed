/*
 * A singleton pool for Block instances. It parents each one under blocksRoot and activates it. The
 * first instance also finds the HelmController on the object tagged Audio.
 */
using UnityEngine;
using UnityEngine.UI;
using AudioHelm;

public class BlockFactory : Pool<Block>
{
    public Transform blocksRoot;

    private static BlockFactory instance;

    private HelmController helmController;

    protected override void Awake()
    {
        if (instance == null)
        {
            instance = this;
			// FindGameObjectWithTag returns null when nothing has the tag, and GetComponent would
			// then throw.
			helmController = GameObject.FindGameObjectWithTag("Audio").GetComponent<HelmController>();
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

    public Block CreateBlock()
    {
        Block block = CreatePoolInstance();
        // Passing false keeps the block's local transform relative to blocksRoot.
        block.transform.SetParent(blocksRoot, false);
        block.gameObject.SetActive(true);
        return block;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static BlockFactory Instance
    {
        get
        {
            return instance;
        }
    }
}
