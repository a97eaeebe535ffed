/*
 * Singleton holding a prefab collection, whose null items it purges before the base Awake runs.
 */
using UnityEngine;

public class Config : GenericSingleton<Config>
{
	public PrefabCollection Prefabs;

	protected override void Awake()
	{
		Prefabs.PurgeNullItems();
		base.Awake();
	}
}
