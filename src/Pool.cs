using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes copies of model (a scene object that never runs itself, e.g. under an inactive parent) and
/// hands back returned copies before making new ones. A new copy wakes up under the pool, like a
/// prefab's copy; every instance comes out inactive and the factory activates it.
/// </summary>
public class Pool<T> : PoolBase where T : PoolInstance
{
	public T model;

	private readonly Stack<T> returned = new Stack<T>();

	protected virtual void Awake()
	{
	}

	protected T CreatePoolInstance()
	{
		T instance = null;
		while (instance == null && returned.Count > 0)
		{
			instance = returned.Pop();
		}
		if (instance == null)
		{
			instance = Instantiate(model, transform);
			instance.pool = this;
			instance.gameObject.SetActive(false);
		}
		// A reused instance comes back as new: a collected pickup was shrunk to zero before it returned.
		instance.transform.localScale = model.transform.localScale;
		instance.PoolInstanceIsDestroyed = false;
		return instance;
	}

	public override void DestroyPoolInstance(PoolInstance instance)
	{
		if (instance.CanDestroy)
		{
			base.DestroyPoolInstance(instance);
			returned.Push((T)instance);
		}
	}
}
