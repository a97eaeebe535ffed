/*
 * A singleton pool that hands out Bonus instances under bonusesRoot. The type is set before
 * activation, so type-driven animations are running when the bonus appears.
 */
using UnityEngine;
using UnityEngine.UI;


public class BonusFactory : Pool<Bonus>
{
    public Transform bonusesRoot;

    private static BonusFactory instance;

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
            return;
        }
        base.Awake();
    }

    public Bonus CreateRandomBonus()
    {
        // Always creates a Star; there is no random choice here.
        return CreateBonus(Bonus.BonusType.Star);
    }

    public Bonus CreateBonus(Bonus.BonusType type)
    {
        Bonus bonus = CreatePoolInstance();
        bonus.transform.SetParent(bonusesRoot, false);
        // Setting the type before SetActive sets up the Star animations while the object is still
        // inactive.
        bonus.setType(type);
        bonus.gameObject.SetActive(true);
        return bonus;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static BonusFactory Instance
    {
        get
        {
            return instance;
        }
    }
}
